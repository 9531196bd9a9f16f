/*
 * Turns a component of raw sensor data into a grey bitmap. Load settles the image size, from the
 * frame metadata or else by guessing a square, then runs Initialize in the background with the
 * component and both dimensions. Initialize unpacks the pixels, freezes the bitmap and hands it to
 * the UI thread through the read-only Image property, reporting through Progress.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ELTADEX.DravaRel.Text.Json;
using ELTADEX.Optics.LightField.Lytro.IO;
using ELTADEX.Optics.LightField.Lytro.Metadata;
using ELTADEX.Optics.LightField.Lytro.Metadata.Json;


namespace LytroCompatibleViewer
{
	public class RawView : ComponentView
	{
        /// <summary>
        /// The key lets only this class set Image; ImageProperty is the public read-only handle for
        /// bindings.
        /// </summary>
        public static readonly DependencyPropertyKey ImagePropertyKey = DependencyProperty.RegisterReadOnly("Image", typeof(BitmapSource), typeof(RawView), new PropertyMetadata());
        public static readonly DependencyProperty ImageProperty = ImagePropertyKey.DependencyProperty;

        /// <summary>
        /// Gets the raw sensor data as a grey image.
        /// </summary>
        public BitmapSource Image
        {
            get { return (BitmapSource)GetValue(ImageProperty); }
            private set { SetValue(ImagePropertyKey, value); }
        }

        public override void Load(LightFieldComponent component, LightFieldPackage package)
        {
            if (component == null) throw new ArgumentNullException("component");

            int width, height;
            // The && makes the guess run only when GetFrameSize fails. If both fail, the error is
            // reported and no work starts.
            if (!GetFrameSize(component, package, out width, out height) && !GuessWidthAndHeight(component, out width, out height))
            {
                Progress.DoneWithError(new ArgumentException("Metadata are not available and the raw image dimensions could not be guessed."));
                return;
            }

            RunAsync(Initialize, component, width, height);
        }

        private void Initialize(object args)
        {
            LightFieldComponent component = Arg<LightFieldComponent>(args, 0);
            int width = Arg<int>(args, 1);
            int height = Arg<int>(args, 2);

            try
            {
                Progress.StartWork("Decoding raw sensor data...", height);

                // 12 bits per pixel, big-endian, two pixels in three bytes: AB CD EF are the pixels ABC and DEF;
                // the grey image keeps the upper 8 bits of each
                byte[] data = component.Data;
                // One byte per pixel and no row padding, so the stride is the width.
                byte[] pixels = new byte[width * height];
                for (int y = 0; y < height; y++)
                {
                    // A false result stops decoding early, so Image is never set and Done is not
                    // called.
                    if (!Progress.SetProgress(y))
                        return;

                    for (int x = 0; x < width; x++)
                    {
                        int i = y * width + x;
                        // The pixel index i counts across rows, so each pair of pixels shares one
                        // 3-byte group. For bytes 0x12 0x34 0x56, the even pixel is 0x12 and the
                        // odd one is (0x340 | 0x5) = 0x345 cast to a byte, 0x45.
                        int offset = i / 2 * 3;
                        pixels[i] = (i % 2 == 0) ? data[offset] : (byte)((data[offset + 1] << 4) | (data[offset + 2] >> 4));
                    }
                }

                BitmapSource image = BitmapSource.Create(width, height, 96, 96, PixelFormats.Gray8, null, pixels, width);
                image.Freeze();

                RunOnUI(() => Image = image);

                Progress.Done();
            }
            catch (Exception e)
            {
                Progress.DoneWithError(e);
            }
        }

        // the image size from the metadata of the frame whose raw sensor data the component is
        private static bool GetFrameSize(LightFieldComponent component, LightFieldPackage package, out int width, out int height)
        {
            width = 0;
            height = 0;

            Master master = LoadMaster(package);
            if (master == null || master.Picture == null)
                return false;

            var frame = new PictureMetadata(master.Picture).Frame;
            // The size applies only when the picture's frame names this component as its image.
            if (frame == null || frame.ImageReference != component.Reference)
                return false;

            LightFieldComponent metadata = package.GetComponent(frame.MetadataReference).FirstOrDefault();
            if (metadata == null)
                return false;

            JsonValue json = JsonValue.Parse(metadata.GetDataAsString());
            width = json.GetInt32("image", "width");
            height = json.GetInt32("image", "height");

            // Width and height come from the image section of the frame metadata JSON; both must
            // be positive.
            return width > 0 && height > 0;
        }

        // without metadata, a square sensor of the data length (3280 x 3280 for the first camera)
        private static bool GuessWidthAndHeight(LightFieldComponent component, out int width, out int height)
        {
            int pixels = component.Length / 3 * 2;
            width = height = (int)Math.Sqrt(pixels);

            // E.g. length 150 gives 100 pixels and side 10, and 10 * 10 / 2 * 3 = 150 passes;
            // length 300 gives side 14 and 294, so it fails.
            return width > 0 && width * height / 2 * 3 == component.Length;
        }
	}
}
