using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace LytroCompatibleViewer
{
    /// <summary>
    /// The images of a focus stack sorted by their lambda.
    /// </summary>
    public class StackedImageCollection : SortedList<double, BitmapSource>
    {
        /// <summary>
        /// Initializes a new instance of the StackedImageCollection class.
        /// </summary>
        /// <param name="capacity">The number of images expected.</param>
        public StackedImageCollection(int capacity)
            : base(capacity)
        {
        }

        /// <summary>
        /// Gets the index of the image whose lambda is nearest to the given one.
        /// </summary>
        /// <param name="lambda">The lambda.</param>
        /// <returns>The index, or -1 when the collection is empty.</returns>
        public int GetNearestIndex(double lambda)
        {
            var keys = this.Keys;
            int lower = 0;
            int upper = keys.Count - 1;

            if (upper < 0)
                return -1;

            // find the first key not below the lambda
            while (lower < upper)
            {
                int middle = (lower + upper) / 2;
                if (keys[middle] < lambda) lower = middle + 1;
                else upper = middle;
            }

            // the key below it may be nearer
            if (lower > 0 && lambda - keys[lower - 1] <= keys[lower] - lambda)
                return lower - 1;

            return lower;
        }

        /// <summary>
        /// Gets the lambda of the image nearest to the given lambda.
        /// </summary>
        /// <param name="lambda">The lambda.</param>
        /// <returns>The nearest lambda, or NaN when the collection is empty.</returns>
        public double GetNearestKey(double lambda)
        {
            int index = GetNearestIndex(lambda);
            return index < 0 ? double.NaN : this.Keys[index];
        }

        /// <summary>
        /// Gets the image whose lambda is nearest to the given one.
        /// </summary>
        /// <param name="lambda">The lambda.</param>
        /// <returns>The image, or null when the collection is empty.</returns>
        public BitmapSource GetNearestValue(double lambda)
        {
            int index = GetNearestIndex(lambda);
            return index < 0 ? null : this.Values[index];
        }
    }
}
