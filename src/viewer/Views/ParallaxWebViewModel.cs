using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using ELTADEX.Optics.LightField.Lytro.IO;
using ELTADEX.Optics.LightField.Lytro.Metadata;

namespace BrameTix.TheViewer
{
    /// <summary>
    /// Shows a parallax stack as the decoded image whose shift is nearest to CurrentX/CurrentY.
    /// Images are decoded on a worker thread, and the dependency properties are set on the UI
    /// thread through RunOnUI.
    /// </summary>
    public class ParallaxWebViewModel : ComponentViewModel
    {
        #region ----- M E M B E R   F I E L D S -----
        /// <summary>
        /// Read-only keys, so only this class can set these values. A new CurrentShiftImage also
        /// calls OnContentCriticalPropertyChanged.
        /// </summary>
        private static readonly DependencyPropertyKey CurrentShiftImageKey =
             DependencyProperty.RegisterReadOnly(
                "CurrentShiftImage",
                typeof(BitmapSource),
                typeof(ParallaxWebViewModel),
                new PropertyMetadata(OnContentCriticalPropertyChanged));

        private static readonly DependencyPropertyKey LeftMostShiftImageKey =
             DependencyProperty.RegisterReadOnly(
                "LeftMostShiftImage",
                typeof(BitmapSource),
                typeof(ParallaxWebViewModel),
                new PropertyMetadata());

        private static readonly DependencyPropertyKey RightMostShiftImageKey =
             DependencyProperty.RegisterReadOnly(
                "RightMostShiftImage",
                typeof(BitmapSource),
                typeof(ParallaxWebViewModel),
                new PropertyMetadata());

        private static readonly DependencyPropertyKey MinimumXKey =
             DependencyProperty.RegisterReadOnly(
                "MinimumX",
                typeof(double),
                typeof(ParallaxWebViewModel),
                new PropertyMetadata());

        private static readonly DependencyPropertyKey MaximumXKey =
             DependencyProperty.RegisterReadOnly(
                "MaximumX",
                typeof(double),
                typeof(ParallaxWebViewModel),
                new PropertyMetadata());

        private static readonly DependencyPropertyKey MinimumYKey =
             DependencyProperty.RegisterReadOnly(
                "MinimumY",
                typeof(double),
                typeof(ParallaxWebViewModel),
                new PropertyMetadata());

        private static readonly DependencyPropertyKey MaximumYKey =
             DependencyProperty.RegisterReadOnly(
                "MaximumY",
                typeof(double),
                typeof(ParallaxWebViewModel),
                new PropertyMetadata());

        public static readonly DependencyProperty CurrentShiftImageProperty =
            CurrentShiftImageKey.DependencyProperty;

        public static readonly DependencyProperty LeftMostShiftImageProperty =
            LeftMostShiftImageKey.DependencyProperty;

        public static readonly DependencyProperty RightMostShiftImageProperty =
            RightMostShiftImageKey.DependencyProperty;

        public static readonly DependencyProperty MinimumXProperty =
            MinimumXKey.DependencyProperty;

        public static readonly DependencyProperty MaximumXProperty =
            MaximumXKey.DependencyProperty;

        public static readonly DependencyProperty MinimumYProperty =
            MinimumYKey.DependencyProperty;

        public static readonly DependencyProperty MaximumYProperty =
            MaximumYKey.DependencyProperty;

        /// <summary>
        /// Both default to 0. A change picks a new image right away once images are loaded. A
        /// change made while loading is only stored, and Initialize applies it when it finishes.
        /// </summary>
        public static readonly DependencyProperty CurrentXProperty =
            DependencyProperty.Register(
                "CurrentX",
                typeof(double),
                typeof(ParallaxWebViewModel),
                new UIPropertyMetadata(0.0, OnCurrentShiftPropertyChanged));

        public static readonly DependencyProperty CurrentYProperty =
            DependencyProperty.Register(
                "CurrentY",
                typeof(double),
                typeof(ParallaxWebViewModel),
                new UIPropertyMetadata(0.0, OnCurrentShiftPropertyChanged));

        /// <summary>
        /// The images of the parallax stack, each with its shift X/Y.
        /// </summary>
        private List<KeyValuePair<Point, BitmapSource>> _shiftImages = null;

        private LightFieldPackage _package = null;

        private PictureMetadata _pictureMetadata = null;
        #endregion

        #region ----- P R O P E R T I E S -----
        public override string Name {
            get { return "Parallax"; }
        }

        #region Images
        /// <summary>
        /// Gets the <see cref="BitmapSource" /> nearest to the chosen shift.
        /// </summary>
        public BitmapSource CurrentShiftImage {
            get { return (BitmapSource)GetValue(CurrentShiftImageProperty); }
            private set { SetValue(CurrentShiftImageKey, value); }
        }

        /// <summary>
        /// Gets the <see cref="BitmapSource" /> of the smallest shift X (at the middle shift Y).
        /// </summary>
        public BitmapSource LeftMostShiftImage {
            get { return (BitmapSource)GetValue(LeftMostShiftImageProperty); }
            private set { SetValue(LeftMostShiftImageKey, value); }
        }

        /// <summary>
        /// Gets the <see cref="BitmapSource" /> of the largest shift X (at the middle shift Y).
        /// </summary>
        public BitmapSource RightMostShiftImage {
            get { return (BitmapSource)GetValue(RightMostShiftImageProperty); }
            private set { SetValue(RightMostShiftImageKey, value); }
        }
        #endregion

        #region Shift Range
        /// <summary>
        /// Gets the minimum shift X.
        /// </summary>
        public double MinimumX {
            get { return (double)GetValue(MinimumXProperty); }
            private set { SetValue(MinimumXKey, value); }
        }

        /// <summary>
        /// Gets the maximum shift X.
        /// </summary>
        public double MaximumX {
            get { return (double)GetValue(MaximumXProperty); }
            private set { SetValue(MaximumXKey, value); }
        }

        /// <summary>
        /// Gets the minimum shift Y.
        /// </summary>
        public double MinimumY {
            get { return (double)GetValue(MinimumYProperty); }
            private set { SetValue(MinimumYKey, value); }
        }

        /// <summary>
        /// Gets the maximum shift Y.
        /// </summary>
        public double MaximumY {
            get { return (double)GetValue(MaximumYProperty); }
            private set { SetValue(MaximumYKey, value); }
        }

        /// <summary>
        /// Gets or sets the chosen shift X.
        /// </summary>
        public double CurrentX {
            get { return (double)GetValue(CurrentXProperty); }
            set { SetValue(CurrentXProperty, value); }
        }

        /// <summary>
        /// Gets or sets the chosen shift Y.
        /// </summary>
        public double CurrentY {
            get { return (double)GetValue(CurrentYProperty); }
            set { SetValue(CurrentYProperty, value); }
        }
        #endregion
        #endregion

        #region ----- E V E N T   H A N D L E R -----
        /// <summary>
        /// Is called when <see cref="CurrentXProperty" /> or <see cref="CurrentYProperty" /> is changed.
        /// </summary>
        /// <param name="d">the <see cref="DependencyObject" /> on which the value was changed</param>
        /// <param name="e">the <see cref="DependencyPropertyChangedEventArgs" /> describing the change</param>
        private static void OnCurrentShiftPropertyChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var parallax = (ParallaxWebViewModel)d;

            // _shiftImages is null before loading and when the stack gave no images.
            // GetNearestShiftImage needs a non-empty list, because First throws on an empty one.
            if (parallax._shiftImages != null)
            {
                parallax.CurrentShiftImage = parallax.GetNearestShiftImage(parallax.CurrentX, parallax.CurrentY);
            }
        }
        #endregion

        #region ----- M E T H O D S -----
        /// <summary>
        /// Loads the web parallax panel with metadata from a given <see cref="LightFieldComponent" />
        /// and <see cref="LightFieldPackage" />.
        /// </summary>
        /// <param name="component">the <see cref="LightFieldComponent" /> to do work with</param>
        /// <param name="package">the <see cref="LightFieldPackage" /> to load</param>
        public override void Load(
            LightFieldComponent component, LightFieldPackage package)
        {
            // This view is loaded through Load(package, pictureMetadata); the component overload
            // always throws NotSupportedException.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Loads the parallax images from a given <see cref="LightFieldPackage" />
        /// and <see cref="PictureMetadata" />.
        /// </summary>
        /// <param name="package">the <see cref="LightFieldPackage" /> to do work with</param>
        /// <param name="pictureMetadata">the <see cref="PictureMetadata" /> to load</param>
        public void Load(LightFieldPackage package, PictureMetadata pictureMetadata)
        {
            if (package == null)
            {
                throw new ArgumentNullException("package");
            }

            // Reloads only when the package or the metadata object changes. Passing the same pair
            // again keeps the loaded images. pictureMetadata must not be null, since its
            // ParallaxStack is read here.
            if ((_package != package) || (_pictureMetadata != pictureMetadata))
            {
                _package = package;
                _pictureMetadata = pictureMetadata;

                RunAsyncCatched(Initialize,
                    package,
                    pictureMetadata.ParallaxStack);
            }
        }

        /// <summary>
        /// Initializes the <see cref="ParallaxWebViewModel" /> by given arguments.
        /// </summary>
        /// <param name="args">argument array: { LightFieldPackage[0], ParallaxStackAcceleration[1] }</param>
        private void Initialize(Object args)
        {
            // The argument order must match the RunAsyncCatched call in Load: package first, then
            // the stack.
            LightFieldPackage package = Arg<LightFieldPackage>(args, 0);
            ParallaxStackAcceleration stack = Arg<ParallaxStackAcceleration>(args, 1);

            // Images are gathered in a local list and published on the UI thread in one step, so
            // the view never sees a partly filled list.
            var shiftImages = new List<KeyValuePair<Point, BitmapSource>>();
            if (stack != null)
            {
                if (stack.HasImages)
                {
                    LoadShiftImages(package, stack.Images, shiftImages);
                }
                // Plain and block images go into the same list, and a stack may supply both.
                if (stack.HasBlockImages)
                {
                    LoadShiftImages(package, stack.BlockImages, shiftImages);
                }
            }

            if (shiftImages.Count > 0)
            {
                RunOnUI(() =>
                {
                    _shiftImages = shiftImages;

                    // For example, shifts (-1,0), (1,0), (0,-0.5) and (0,0.5) give X from -1 to 1
                    // and Y from -0.5 to 0.5.
                    MinimumX = shiftImages.Min(i => i.Key.X);
                    MaximumX = shiftImages.Max(i => i.Key.X);
                    MinimumY = shiftImages.Min(i => i.Key.Y);
                    MaximumY = shiftImages.Max(i => i.Key.Y);

                    // The edge images are taken at the middle Y. In that example, that means the
                    // nearest images to (-1,0) and to (1,0).
                    LeftMostShiftImage = GetNearestShiftImage(MinimumX, (MinimumY + MaximumY) / 2);
                    RightMostShiftImage = GetNearestShiftImage(MaximumX, (MinimumY + MaximumY) / 2);

                    // Applies any CurrentX/CurrentY set while decoding was still running.
                    CurrentShiftImage = GetNearestShiftImage(CurrentX, CurrentY);
                });
            }
            else
            {
                // Without images, every derived value returns to its default: 0 for the ranges and
                // null for the images.
                RunOnUI(() =>
                {
                    _shiftImages = null;

                    ClearValue(MinimumXKey);
                    ClearValue(MaximumXKey);
                    ClearValue(MinimumYKey);
                    ClearValue(MaximumYKey);

                    ClearValue(LeftMostShiftImageKey);
                    ClearValue(RightMostShiftImageKey);
                    ClearValue(CurrentShiftImageKey);
                });
            }

            Progress.Done();
        }

        /// <summary>
        /// Loads the parallax images provided by a <see cref="ParallaxStackAcceleration.ImageCollection" />.
        /// </summary>
        /// <param name="package">the <see cref="LightFieldPackage" /> the images are loaded from</param>
        /// <param name="images">the <see cref="ParallaxStackAcceleration.ImageCollection" /> containg the JPEG images</param>
        /// <param name="shiftImages">the list the decoded images are added to with their shift</param>
        private void LoadShiftImages(LightFieldPackage package,
            ParallaxStackAcceleration.ImageCollection images, List<KeyValuePair<Point, BitmapSource>> shiftImages)
        {
            if ((images == null) || (images.Count < 1))
            {
                return;
            }

            Progress.StartWork("Decoding parallax images...", images.Count);

            for (int index = 0; index < images.Count; index++)
            {
                // SetProgress returning false ends decoding early; images decoded so far are still
                // published.
                if (!Progress.SetProgress(index + 1))
                {
                    break;
                }

                var image = images[index];

                // A reference without a component is skipped, so the list can end up shorter than
                // images.Count.
                var imageComponent = package.GetComponent(image.Reference).FirstOrDefault();
                if (imageComponent != null)
                {
                    // OnLoad decodes now, so the MemoryStream is not needed afterwards. Freeze
                    // lets the bitmap be used on the UI thread although it was created on this
                    // worker thread.
                    var decoder = BitmapDecoder.Create(
                        new MemoryStream(imageComponent.Data), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);

                    BitmapSource bitmap = decoder.Frames[0];
                    bitmap.Freeze();

                    shiftImages.Add(new KeyValuePair<Point, BitmapSource>(new Point(image.X, image.Y), bitmap));
                }
            }
        }

        /// <summary>
        /// Loads the parallax images provided by a <see cref="ParallaxStackAcceleration.BlockImageCollection" />.
        /// </summary>
        /// <param name="package">the <see cref="LightFieldPackage" /> the images are loaded from</param>
        /// <param name="images">the <see cref="ParallaxStackAcceleration.BlockImageCollection" /> describing the block of images</param>
        /// <param name="shiftImages">the list the decoded images are added to with their shift</param>
        private void LoadShiftImages(LightFieldPackage package,
            ParallaxStackAcceleration.BlockImageCollection images, List<KeyValuePair<Point, BitmapSource>> shiftImages)
        {
            if ((images == null) || (images.Count < 1))
            {
                return;
            }

            Progress.StartWork("Decoding block of parallax images...", images.Count);

            // A missing block component adds no images, and the stack's plain images are still
            // used.
            var imageComponent = package.GetComponent(images.Reference).FirstOrDefault();
            if (imageComponent == null)
            {
                return;
            }

            int index = 0;
            var decoder = new BlockImageDecoder();
            decoder.BlockImageDecoded +=
                (width, height, format, palette, data, stride) =>
                {
                    // The i-th decoded frame gets the shift of the i-th described image. Frames
                    // beyond images.Count are decoded but not added, although they still advance
                    // the progress.
                    if (index < images.Count)
                    {
                        var bitmap = BitmapSource.Create(
                            width, height, 96.0f, 96.0f, format, palette, data, stride);
                        bitmap.Freeze();

                        shiftImages.Add(new KeyValuePair<Point, BitmapSource>(new Point(images[index].X, images[index].Y), bitmap));
                    }
                    // The handler hands Progress.SetProgress's result back to the decoder.
                    return Progress.SetProgress(++index);
                };
            try
            {
                decoder.Decode(imageComponent.Data);
            }
            catch (Exception ex)
            {
                // Any decoder exception is reported as a NotSupportedException that wraps it.
                // Frames added before the failure stay in the list.
                Progress.DoneWithError(
                    new NotSupportedException("The H.264 decoder is not available on this system or is not compatible with the viewer: " + ex.Message, ex));
            }
        }

        /// <summary>
        /// Returns the loaded image whose shift is the nearest to a given shift.
        /// </summary>
        /// <param name="x">the shift X</param>
        /// <param name="y">the shift Y</param>
        /// <returns>the nearest image</returns>
        private BitmapSource GetNearestShiftImage(double x, double y)
        {
            var shift = new Point(x, y);

            // Squared distance orders the images the same way as distance, without a square root;
            // ties keep list order. For example, a shift of (0.4,0) against images at (0,0) and
            // (1,0) gives 0.16 vs 0.36, so the image at (0,0) is chosen.
            return _shiftImages.OrderBy(i => (i.Key - shift).LengthSquared).First().Value;
        }
        #endregion
    }
}
