using System;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using ELTADEX.Optics.LightField.Lytro.IO;

namespace BrameTix.TheViewer
{
    /// <summary>
    /// The view model for a single image (a JPEG component or a frame of a block of images).
    /// </summary>
    public class ImageViewModel : ComponentViewModel
    {
        #region Dependency properties

        public static readonly DependencyProperty ImageProperty = DependencyProperty.Register("Image", typeof(BitmapSource), typeof(ImageViewModel), new PropertyMetadata());

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the image.
        /// </summary>
        public BitmapSource Image
        {
            get { return (BitmapSource)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Loads the image from a given JPEG component.
        /// </summary>
        /// <param name="component">The component.</param>
        /// <param name="package">The package including the component.</param>
        /// <exception cref="ArgumentNullException"><paramref name="component"/> is null.</exception>
        public override void Load(LightFieldComponent component, LightFieldPackage package)
        {
            if (component == null) throw new ArgumentNullException("component");

            RunAsyncCatched(Initialize, component);
        }

        private void Initialize(object args)
        {
            LightFieldComponent component = Arg<LightFieldComponent>(args, 0);

            Progress.StartWork("Decoding image...", 0);

            BitmapDecoder decoder = BitmapDecoder.Create(new MemoryStream(component.Data), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            BitmapSource image = decoder.Frames[0];
            image.Freeze();

            RunOnUI(delegate
            {
                Image = image;
            });

            Progress.Done();
        }

        #endregion
    }
}
