using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using ELTADEX.Optics.LightField.Lytro.IO;
using ELTADEX.Optics.LightField.Lytro.Metadata;
using LytroCompatibleViewer;

namespace BrameTix.TheViewer
{
    /// <summary>
    /// Refocus panel. It shows the stacked image whose lambda is nearest to CurrentLambda, and a
    /// click picks that pixel's lambda from the lookup table.
    /// </summary>
    public class RefocusWebViewModel : ComponentViewModel
    {
        #region ----- M E M B E R   F I E L D S -----
        private static readonly DependencyPropertyKey CurrentLambdaImageKey =
             DependencyProperty.RegisterReadOnly(
                "CurrentLambdaImage",
                typeof(BitmapSource),
                typeof(RefocusWebViewModel),
                new PropertyMetadata(OnContentCriticalPropertyChanged));

        private static readonly DependencyPropertyKey MinimumLambdaKey =
             DependencyProperty.RegisterReadOnly(
                "MinimumLambda",
                typeof(double),
                typeof(RefocusWebViewModel),
                new PropertyMetadata());

        private static readonly DependencyPropertyKey MaximumLambdaKey =
             DependencyProperty.RegisterReadOnly(
                "MaximumLambda",
                typeof(double),
                typeof(RefocusWebViewModel),
                new PropertyMetadata());

        public static readonly DependencyProperty CurrentLambdaImageProperty =
            CurrentLambdaImageKey.DependencyProperty;

        public static readonly DependencyProperty MinimumLambdaProperty =
            MinimumLambdaKey.DependencyProperty;

        public static readonly DependencyProperty MaximumLambdaProperty =
            MaximumLambdaKey.DependencyProperty;

        public static readonly DependencyProperty CurrentLambdaProperty =
            DependencyProperty.Register(
                "CurrentLambda",
                typeof(double),
                typeof(RefocusWebViewModel),
                new UIPropertyMetadata(0.0, OnCurrentLambdaPropertyChanged, OnLambdaPropertyCoerce));

        public static readonly DependencyProperty DefaultLambdaProperty =
            DependencyProperty.Register(
                "DefaultLambda",
                typeof(double),
                typeof(RefocusWebViewModel),
                new UIPropertyMetadata(0.0, OnUndoablePropertyChanged));

        private StackedImageCollection _lambdaImages = null;

        private double[] _lambdaCenters = null;

        /// <summary>
        /// The lookup table for determine the lambda value from a focus stack.
        /// </summary>
        private double[,] _lookupTable = null;

        /// <summary>
        /// The dependency to the lookup table used for the focus stack image.
        /// </summary>
        private LookupTableDependency _tableDependency = null;

        /// <summary>
        /// The dependency to the lookup table data used for the focus stack image.
        /// </summary>
        private ComponentDependency _tableDataDependency = null;

        private StackedFocusImagesDependency _refocusStackDependency = null;

        private ComponentDependency _refocusBlockDependency = null;

        private LightFieldPackage _package = null;

        private PictureMetadata _pictureMetadata = null;
        #endregion

        #region ----- P R O P E R T I E S -----
        public override string Name {
            get { return "Focus Plane"; }
        }
        #region Current Image
        /// <summary>
        /// Gets or sets the <see cref="BitmapSource" /> to display on the focus panel.
        /// </summary>
        public BitmapSource CurrentLambdaImage {
            get { return (BitmapSource)GetValue(CurrentLambdaImageProperty); }
            private set { SetValue(CurrentLambdaImageKey, value); }
        }
        #endregion

        #region Lambda Range
        /// <summary>
        /// Gets or sets the minimum value of lambda.
        /// </summary>
        public double MinimumLambda {
            get { return (double)GetValue(MinimumLambdaProperty); }
            private set { SetValue(MinimumLambdaKey, value); }
        }

        /// <summary>
        /// Gets or sets the maximum value of lambda.
        /// </summary>
        public double MaximumLambda {
            get { return (double)GetValue(MaximumLambdaProperty); }
            private set { SetValue(MaximumLambdaKey, value); }
        }

        /// <summary>
        /// Gets or sets the current lambda used for refocus.
        /// </summary>
        public double CurrentLambda {
            get { return (double)GetValue(CurrentLambdaProperty); }
            set { SetValue(CurrentLambdaProperty, value); }
        }

        /// <summary>
        /// Gets or sets the default lambda used for refocus.
        /// </summary>
        public double DefaultLambda {
            get { return (double)GetValue(DefaultLambdaProperty); }
            set { SetValue(DefaultLambdaProperty, value); }
        }
        #endregion
        #endregion

        #region ----- E V E N T   H A N D L E R -----
        /// <summary>
        /// Is called when <see cref="CurrentLambdaProperty" /> is changed.
        /// </summary>
        /// <param name="d">the <see cref="DependencyObject" /> on which the value was chenged</param>
        /// <param name="e">the <see cref="DependencyPropertyChangedEventArgs" /> descripbing the change</param>
        private static void OnCurrentLambdaPropertyChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var refocus = (RefocusWebViewModel)d;
            var lambda = (double)e.NewValue;

            if (refocus._lambdaImages != null)
            {
                // The value has already been coerced onto a loaded key, so an exact key lookup is
                // enough. If no entry matches, the previous image stays.
                int index = refocus._lambdaImages.IndexOfKey(lambda);
                if (index >= 0)
                {
                    refocus.SetValue(CurrentLambdaImageKey, refocus._lambdaImages.Values[index]);
                }
            }
        }

        /// <summary>
        /// Coerces a lambda value to the lambda of the nearest loaded focus image.
        /// </summary>
        /// <param name="d">the <see cref="DependencyObject" /> on which the value is coerced</param>
        /// <param name="baseValue">the value to coerce</param>
        /// <returns>the coerced value</returns>
        private static Object OnLambdaPropertyCoerce(DependencyObject d, Object baseValue)
        {
            var refocus = (RefocusWebViewModel)d;

            if ((refocus._lambdaImages != null) && (refocus._lambdaImages.Count > 0))
            {
                var value = (double)baseValue;

                // _lambdaCenters holds the midpoints between neighbouring keys, so the number of
                // midpoints below the value is the index of the nearest key. With keys {-2, 0, 3}
                // the midpoints are {-1, 1.5}. Then 1.0 gives ~1 and thus key 0, 2.0 gives ~2 and
                // thus key 3, and -5 or 10 fall to the first or last key.
                int index = Array.BinarySearch(refocus._lambdaCenters, value);
                if (index < 0)
                {
                    index = ~index;
                }

                return refocus._lambdaImages.Keys[index];
            }
            else
            {
                return baseValue;
            }
        }
        #endregion

        #region ----- C / T O R -----
        /// <summary>
        /// Initializes static properties of <see cref="RefocusWebViewModel" />.
        /// </summary>
        static RefocusWebViewModel()
        {
            // Content defaults to false for this view model.
            HasContentPropertyKey.OverrideMetadata(typeof(RefocusWebViewModel), new PropertyMetadata(false));
        }
        #endregion

        #region ----- M E T H O D S -----
        /// <summary>
        /// Loads the web refocus panel with metadata from a given <see cref="LightFieldComponent" />
        /// and <see cref="LightFieldPackage" />.
        /// </summary>
        /// <param name="component">the <see cref="LightFieldComponent" /> to do work with</param>
        /// <param name="package">the <see cref="LightFieldPackage" /> to load</param>
        public override void Load(
            LightFieldComponent component, LightFieldPackage package)
        {
            // Only the overload taking PictureMetadata is supported for this view model.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Loads the refocus metadata from a given <see cref="LightFieldPackage" />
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

            // An unchanged package and metadata skip the reload, so selecting the panel again does
            // not decode the stack again.
            if ((_package != package) || (_pictureMetadata != pictureMetadata))
            {
                _package = package;
                _pictureMetadata = pictureMetadata;

                RemoveDependency(_tableDependency);
                AddDependency<LookupTableDependency>(
                    _tableDependency = new LookupTableDependency(this, package));

                RemoveDependency(_refocusStackDependency);
                AddDependency<StackedFocusImagesDependency>(
                    _refocusStackDependency = new StackedFocusImagesDependency(this, package));

                // The argument order must match the Arg indices read in Initialize.
                // pictureMetadata is dereferenced here, so it must not be null.
                RunAsyncCatched(Initialize,
                    package,
                    pictureMetadata.RefocusStack,
                    pictureMetadata.RefocusStack != null ? (double?)pictureMetadata.RefocusStack.DefaultLambda : null);
            }
        }

        /// <summary>
        /// Initializes the <see cref="RefocusWebViewModel" /> by given arguments.
        /// </summary>
        /// <param name="args">argument array: { LightFieldPackage[0], RefocusStackAcceleration[1], default lambda[2] }</param>
        private void Initialize(Object args)
        {
            LightFieldPackage package = Arg<LightFieldPackage>(args, 0);
            RefocusStackAcceleration stack = Arg<RefocusStackAcceleration>(args, 1);
            double? defaultLambda = Arg<double?>(args, 2);

            if (defaultLambda != null)
            {
                // Dependency properties may only be set on the thread that owns the object. For
                // that reason every property write in this worker method goes through RunOnUI.
                RunOnUI(() =>
                {
                    if (defaultLambda != null)
                    {
                        DefaultLambda = (double)defaultLambda;
                    }
                });
            }

            LoadRefocusImages(package, stack);

            if ((_lambdaImages != null) && (_lambdaImages.Count > 0))
            {
                // There is one midpoint per adjacent pair of keys, so Count - 1 entries. The
                // coercion relies on this length and on the keys being ascending, as Minimum and
                // Maximum below also assume.
                _lambdaCenters = new double[_lambdaImages.Count - 1];
                for (int i = 0; i < (_lambdaImages.Count - 1); i++)
                {
                    _lambdaCenters[i] = (_lambdaImages.Keys[i] + _lambdaImages.Keys[i + 1]) / 2;
                }

                RunOnUI(() =>
                {
                    MinimumLambda = _lambdaImages.Keys[0];
                    MaximumLambda = _lambdaImages.Keys[_lambdaImages.Keys.Count - 1];

                    // Assigning runs the coercion, so the default snaps to the nearest loaded
                    // image and the changed callback shows it.
                    CurrentLambda = DefaultLambda;
                });
            }
            else
            {
                _lambdaCenters = new double[0];
            }

            if (stack != null)
            {
                var table = stack.LookupTable;
                // Only the one-float-per-pixel table layout is read. Any other representation
                // leaves the current table unchanged.
                if ((table != null) && (table.Representation == RefocusStackLookupTableRepresentation.SingleFloatPerPixel))
                {
                    var component = package.GetComponent(table.Reference).FirstOrDefault();

                    // When the table now lives in a different component, the old data dependency
                    // is dropped and a new one is registered after loading.
                    if ((_tableDataDependency != null) && (_tableDataDependency.Component != component))
                    {
                        _tableDataDependency = RemoveDependency(_tableDataDependency);
                    }

                    if (component != null)
                    {
                        LoadLut(component, table.Width, table.Height);
                    }

                    if (_tableDataDependency == null)
                    {
                        _tableDataDependency = AddDependency(component);
                    }
                }
            }

            ClearUndoHints();

            Progress.Done();
        }

        /// <summary>
        /// Loads the refocus images provided by a <see cref="RefocusStackAcceleration" />.
        /// </summary>
        /// <param name="package">the <see cref="LightFieldPackage" /> the images are loaded from</param>
        /// <param name="stack">the <see cref="RefocusStackAcceleration" /> containg metadata for refocusing</param>
        private void LoadRefocusImages(LightFieldPackage package, RefocusStackAcceleration stack)
        {
            if (stack != null)
            {
                if (stack.HasImages)
                {
                    LoadRefocusImages(package, stack.Images);
                }
                // When both collections exist, the block images replace the individual ones. Each
                // loader starts a new collection, though the block loader does so only after its
                // component is found.
                if (stack.HasBlockImages)
                {
                    LoadRefocusImages(package, stack.BlockImages);
                }
            }
        }

        /// <summary>
        /// Loads the refocus images provided by a <see cref="RefocusStackAcceleration.ImageCollection" />.
        /// </summary>
        /// <param name="package">the <see cref="LightFieldPackage" /> the images are loaded from</param>
        /// <param name="images">the <see cref="RefocusStackAcceleration.ImageCollection" /> containg images for refocusing</param>
        private void LoadRefocusImages(
            LightFieldPackage package, RefocusStackAcceleration.ImageCollection images)
        {
            if ((images == null) || (images.Count < 1))
            {
                return;
            }

            Progress.StartWork("Decoding focused images...", images.Count);

            // Per-image dependencies from an earlier load are cleared before the new ones are
            // added.
            ClearDependencies<StackedFocusImageDependency>();

            _lambdaImages = new StackedImageCollection(images.Count);

            for (int index = 0; index < images.Count; index++)
            {
                // When SetProgress returns false the image is skipped. Images whose component is
                // missing are also left out, so the collection may hold fewer entries than the
                // metadata lists.
                if (Progress.SetProgress(index + 1))
                {
                    // Declared inside the loop so each queued UI closure captures its own image
                    // and component.
                    var image = images[index];

                    var imageComponent = package.GetComponent(image.Reference).FirstOrDefault();
                    if (imageComponent != null)
                    {
                        AddDependency<StackedFocusImageDependency>(
                            new StackedFocusImageDependency(this, imageComponent, image.Lambda));
                        RunOnUI(() =>
                        {
                            var decoder = BitmapDecoder.Create(
                                new MemoryStream(imageComponent.Data), BitmapCreateOptions.DelayCreation, BitmapCacheOption.Default);

                            _lambdaImages[image.Lambda] = decoder.Frames.FirstOrDefault();
                            // Freezing makes the bitmap read-only and usable from other threads.
                            _lambdaImages[image.Lambda].Freeze();
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Loads the refocus images provided by a <see cref="RefocusStackAcceleration.BlockImageCollection" />.
        /// </summary>
        /// <param name="package">the <see cref="LightFieldPackage" /> the images are loaded from</param>
        /// <param name="images">the <see cref="RefocusStackAcceleration.BlockImageCollection" /> containg images for refocusing</param>
        private void LoadRefocusImages(
            LightFieldPackage package, RefocusStackAcceleration.BlockImageCollection images)
        {
            if ((images == null) || (images.Count < 1))
            {
                return;
            }

            Progress.StartWork("Decoding block of focused images...", images.Count);

            var imageComponent = package.GetComponent(images.Reference).FirstOrDefault();
            if (imageComponent == null)
            {
                return;
            }
            RemoveDependency(_refocusBlockDependency);
            AddDependency<ComponentDependency>(
                _refocusBlockDependency = new ComponentDependency(this, imageComponent));

            _lambdaImages = new StackedImageCollection(images.Count);

            int index = 0;
            var decoder = new BlockImageDecoder();
            decoder.BlockImageDecoded +=
                (width, height, format, palette, data, stride) =>
                {
                    RunOnUI(() =>
                    {
                        var image = BitmapSource.Create(
                            width, height, 96.0f, 96.0f, format, palette, data, stride);
                        image.Freeze();

                        // Frames beyond the number of listed lambdas have no key and are dropped.
                        if (index < images.Count)
                        {
                            _lambdaImages[images[index].Lambda] = image;
                        }
                    });
                    return Progress.SetProgress(++index);
                };
            try
            {
                decoder.Decode(imageComponent.Data);
            }
            catch (Exception ex)
            {
                // A decoder failure is reported through progress instead of propagating. Entries
                // already stored stay in the new collection.
                Progress.DoneWithError(
                    new NotSupportedException("The H.264 decoder is not available on this system or is not compatible with the viewer: " + ex.Message, ex));
            }
        }

        /// <summary>
        /// Loads the refocus stack lookup table from a given component.
        /// </summary>
        /// <param name="component">the <see cref="LightFieldComponent" /> containg the lookup table data</param>
        /// <param name="width">the lookup table width</param>
        /// <param name="height">the lookup table height</param>
        private void LoadLut(LightFieldComponent component, int width, int height)
        {
            if ((width > 0) && (height > 0))
            {
                Progress.StartWork("Reading lookup table...", height);

                // Each entry is a 4-byte single, so a 330 x 330 table needs at least 435600 bytes.
                // A shorter component leaves the previous table in place.
                if ((component != null) && (component.Length >= 4 * (width * height)))
                {
                    _lookupTable = new double[width, height];
                    using (var reader = new ComponentReader(component))
                    {
                        for (int y = 0; y < height; y++)
                        {
                            for (int x = 0; x < width; x++)
                            {
                                // Entries are read row by row with x varying fastest and stored as
                                // [x, y], the indexing OnRefocusMouseLeftButtonDown uses.
                                _lookupTable[x, y] = reader.ReadSingle();
                            }
                            if (!Progress.SetProgress(y))
                            {
                                // Stopping here leaves the unread entries of the new table at 0.0.
                                break;
                            }
                        }
                    }
                }
            }
        }

        public override void OnCommandExecuted(Object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == WebViewCommands.ShowDefault)
            {
                CurrentLambda = DefaultLambda;
            }
            else if (e.Command == WebViewCommands.ShowMinimum)
            {
                CurrentLambda = MinimumLambda;
            }
            else if (e.Command == WebViewCommands.ShowMaximum)
            {
                CurrentLambda = MaximumLambda;
            }
            else if (e.Command == WebViewCommands.SetDefault)
            {
                DefaultLambda = CurrentLambda;
            }
            else
            {
                base.OnCommandExecuted(sender, e);
            }
        }

        public override void OnCommandCanExecute(Object sender, CanExecuteRoutedEventArgs e)
        {
            if (e.Command == WebViewCommands.SetDefault)
            {
                // Storing the current lambda as default is offered only when it differs from the
                // default.
                e.CanExecute = CurrentLambda != DefaultLambda;
            }
            else if ((e.Command == WebViewCommands.ShowDefault) ||
                     (e.Command == WebViewCommands.ShowMaximum) ||
                     (e.Command == WebViewCommands.ShowMinimum))
            {
                e.CanExecute = true;
            }
            else
            {
                base.OnCommandCanExecute(sender, e);
            }
        }

        /// <summary>
        /// Is called when a dependency was invalidated.
        /// </summary>
        /// <param name="dependency">the <see cref="ComponentDependency" /> that was invalidated</param>
        public override void OnDependencyInvalidated(ComponentDependency dependency)
        {
            if (dependency == _tableDependency)
            {
                // On reload only package and stack are passed; no default lambda argument is
                // given.
                RunAsyncCatched(Initialize, _tableDependency.Package, _tableDependency.Stack);
            }
            else if (dependency == _refocusStackDependency)
            {
                RunAsyncCatched(Initialize, _refocusStackDependency.Package, _refocusStackDependency.Stack);
            }
            else if (dependency == _tableDataDependency)
            {
                // The reload uses the dimensions of the table already in memory, so it needs an
                // earlier successful LoadLut.
                LoadLut(dependency.Component, _lookupTable.GetUpperBound(0) + 1, _lookupTable.GetUpperBound(1) + 1);

                Progress.Done();
            }
            else if (dependency == _refocusBlockDependency)
            {
                LoadRefocusImages(_tableDependency.Package, _refocusStackDependency.Stack);

                Progress.Done();
            }
            else if (dependency is StackedFocusImageDependency)
            {
                StackedFocusImageDependency fiDependency = (StackedFocusImageDependency)dependency;

                // Only the invalidated image is decoded again and stored under its lambda.
                RunOnUI(() =>
                {
                    var decoder = BitmapDecoder.Create(
                        new MemoryStream(fiDependency.Component.Data), BitmapCreateOptions.DelayCreation, BitmapCacheOption.Default);

                    _lambdaImages[fiDependency.Lambda] = decoder.Frames.FirstOrDefault();
                    _lambdaImages[fiDependency.Lambda].Freeze();
                });
            }
        }

        /// <summary>
        /// Is called when the user clicks with the left mouse button on the refocus panel;
        /// uses the provided refocus lookup table to set the refocus position lambda at the
        /// position where the user clicked.
        /// </summary>
        /// <param name="sender">the source of the event</param>
        /// <param name="e">the <see cref="MouseEventArgs" /> that describes the event</param>
        public void OnRefocusMouseLeftButtonDown(Object sender, MouseEventArgs e)
        {
            var element = e.OriginalSource as FrameworkElement;
            if (element != null)
            {
                if (_lookupTable != null)
                {
                    var pos = e.GetPosition(element);
                    // Normalising the click to 0..1 of the element maps the table onto whatever
                    // size the image is displayed at.
                    var pos_x = pos.X / element.ActualWidth;
                    var pos_y = pos.Y / element.ActualHeight;

                    if (pos_x < 0) { pos_x = 0; }
                    if (pos_y < 0) { pos_y = 0; }
                    if (pos_x > 1) { pos_x = 1; }
                    if (pos_y > 1) { pos_y = 1; }

                    // Math.Min catches the right and bottom edge. For a table width of 330, pos_x
                    // 1.0 gives 330 and is clamped to 329, while 0.5 gives 165.
                    int x = Math.Min((int)(pos_x * _lookupTable.GetLength(0)), _lookupTable.GetLength(0) - 1);
                    int y = Math.Min((int)(pos_y * _lookupTable.GetLength(1)), _lookupTable.GetLength(1) - 1);

                    // On assignment the table value is coerced to the nearest loaded image lambda.
                    CurrentLambda = _lookupTable[x, y];
                }
            }
        }
        #endregion
    }
}
