using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using Microsoft.Win32;

namespace Cuni.Mff.Ksvi.Cgg.Helpers
{
    /// <summary>
    /// The dialogs for saving images.
    /// </summary>
    public static class ImageFileDialogs
    {
        /// <summary>
        /// The image formats a bitmap can be saved in; the filter indices are 1-based:
        /// 1 BMP, 2 GIF, 3 JPEG, 4 PNG, 5 TIFF.
        /// </summary>
        private const string Filter = "BMP image (*.bmp)|*.bmp|GIF image (*.gif)|*.gif|JPEG image (*.jpg)|*.jpg;*.jpeg|PNG image (*.png)|*.png|TIFF image (*.tif)|*.tif;*.tiff";

        /// <summary>
        /// Asks for the name of an image file to save.
        /// </summary>
        /// <param name="filterIndex">The 1-based index of the format offered first (see <see cref="Filter"/>).</param>
        /// <returns>The file name, or null when the user cancelled the dialog.</returns>
        public static string GetSaveFileName(int filterIndex)
        {
            var dialog = new SaveFileDialog();
            dialog.Filter = Filter;
            dialog.FilterIndex = filterIndex;
            dialog.AddExtension = true;

            if (dialog.ShowDialog(Application.Current.MainWindow) == true)
                return dialog.FileName;

            return null;
        }

        /// <summary>
        /// Gets the encoder for an image file by its extension.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <returns>The encoder; PNG for an extension of no known format.</returns>
        public static BitmapEncoder GetEncoder(string fileName)
        {
            switch (Path.GetExtension(fileName).ToLowerInvariant())
            {
                case ".bmp":
                    return new BmpBitmapEncoder();
                case ".gif":
                    return new GifBitmapEncoder();
                case ".jpg":
                case ".jpeg":
                    return new JpegBitmapEncoder();
                case ".tif":
                case ".tiff":
                    return new TiffBitmapEncoder();
                default:
                    return new PngBitmapEncoder();
            }
        }
    }
}
