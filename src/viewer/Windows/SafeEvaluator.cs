/*
 * Applies a chain of functions to a value and returns default as soon as the input or any
 * intermediate result is null. The typed overloads for two to four steps pass their functions on
 * to the params Delegate[] overload.
 */
using System;

namespace LytroCompatibleViewer
{
    public static class SafeEvaluator
    {
        public static T DefaultOr<T0, T>(T0 input, Func<T0, T> e0)
        {
            if (input == null)
                return default(T);

            return e0(input);
        }

        public static T DefaultOr<T0, T1, T>(T0 input, Func<T0, T1> e0, Func<T1, T> e1)
        {
            return DefaultOr<T0, T>(input, e0, e1);
        }

        public static T DefaultOr<T0, T1, T2, T>(T0 input, Func<T0, T1> e0, Func<T1, T2> e1, Func<T2, T> e2)
        {
            return DefaultOr<T0, T>(input, e0, e1, e2);
        }

        public static T DefaultOr<T0, T1, T2, T3, T>(T0 input, Func<T0, T1> e0, Func<T1, T2> e1, Func<T2, T3> e2, Func<T3, T> e3)
        {
            return DefaultOr<T0, T>(input, e0, e1, e2, e3);
        }

        public static TOut DefaultOr<TIn, TOut>(TIn input, params Delegate[] e)
        {
            object value = input;
            int i = 0;

            // Each step receives the previous result through DynamicInvoke. Example: input "ab"
            // with steps s => null then x => x stops after the first step with i at 1 of 2, so
            // default is returned.
            while (value != null && i < e.Length)
                value = e[i++].DynamicInvoke(value);

            if (i < e.Length)
                return default(TOut);

            return (TOut)value;
        }
    }
}
