using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace LytroCompatibleViewer
{
    /// <summary>
    /// Crops a bitmap to a rectangle given relatively to the bitmap's size.
    /// </summary>
    public class CroppingBitmapConverter : IValueConverter
    {
        private Rect _scalingRect = new Rect(0, 0, 1, 1);

        /// <summary>
        /// Gets or sets the rectangle to crop to, relative to the bitmap (0..1 on both axes).
        /// </summary>
        public Rect ScalingRect
        {
            get { return _scalingRect; }
            set { _scalingRect = value; }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var bitmap = value as BitmapSource;
            if (bitmap == null)
                return null;

            var rect = new Int32Rect(
                (int)(_scalingRect.X * bitmap.PixelWidth),
                (int)(_scalingRect.Y * bitmap.PixelHeight),
                (int)(_scalingRect.Width * bitmap.PixelWidth),
                (int)(_scalingRect.Height * bitmap.PixelHeight));

            return new CroppedBitmap(bitmap, rect);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
