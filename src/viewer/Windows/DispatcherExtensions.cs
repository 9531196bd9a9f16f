using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Threading;

namespace ELTADEX.DravaRel.Windows.Threading
{
    /// <summary>
    /// Extends <see cref="Dispatcher"/>.
    /// </summary>
    public static class DispatcherExtensions
    {
        /// <summary>
        /// Makes a method run on the dispatcher's thread. Call it first in the method:
        /// <c>if (!Dispatcher.InvokeSafely(MethodInfo.GetCurrentMethod(), this, args)) return;</c>
        /// </summary>
        /// <param name="dispatcher">The dispatcher.</param>
        /// <param name="method">The calling method.</param>
        /// <param name="target">The instance the method runs on (null for a static method).</param>
        /// <param name="args">The arguments of the method.</param>
        /// <returns>
        /// true on the dispatcher's thread (the method goes on); otherwise the method was invoked on the
        /// dispatcher's thread with the arguments, and false is returned.
        /// </returns>
        public static bool InvokeSafely(this Dispatcher dispatcher, MethodBase method, object target, params object[] args)
        {
            if (dispatcher.CheckAccess())
                return true;

            dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    method.Invoke(target, args);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }));

            return false;
        }
    }
}
