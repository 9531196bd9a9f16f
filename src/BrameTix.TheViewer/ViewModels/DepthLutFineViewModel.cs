/*
 * Loads a lookup table of one float per cell from a light field component, shows it as a grayscale
 * depth bitmap scaled between its minimum and maximum, and, when the package metadata describe a
 * refocus stack, decodes the stack images and builds a composite image in which each pixel comes
 * from the stack image whose depth key is nearest to the table value at that spot. Both Load
 * overloads set Columns and Rows and allocate the table, then pass Initialize to RunAsyncCatched.
 * Initialize reads the table and the images, registers component dependencies and renders both
 * bitmaps. Dependency properties are written only inside RunOnUI. Invalidated dependencies re-run
 * Initialize or re-decode one image. Save writes the table back in the order it was read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using BitmapEncoder = System.Windows.Media.Imaging.BitmapEncoder;

using Cuni.Mff.Ksvi.Cgg.Helpers;
using ELTADEX.Optics.LightField.Lytro.IO;
using ELTADEX.Optics.LightField.Lytro.Metadata;
using LytroCompatibleViewer;

namespace BrameTix.TheViewer
{
    /// <summary>
    /// Provides an access to a depth lookup table.
    /// </summary>
    public class DepthLutFineViewModel : ComponentViewModel
    {
        #region Dependency properties

        /// <summary>
        /// Minimum, maximum and both bitmaps are registered read-only, so only this class can set
        /// them, through these keys.
        /// </summary>
        public static readonly DependencyPropertyKey MinimumDepthPropertyKey = DependencyProperty.RegisterReadOnly("MinimumDepth", typeof(float), typeof(DepthLutFineViewModel), new PropertyMetadata());
        public static readonly DependencyPropertyKey MaximumDepthPropertyKey = DependencyProperty.RegisterReadOnly("MaximumDepth", typeof(float), typeof(DepthLutFineViewModel), new PropertyMetadata());
        public static readonly DependencyPropertyKey DepthBitmapKey = DependencyProperty.RegisterReadOnly("DepthBitmap", typeof(WriteableBitmap), typeof(DepthLutFineViewModel), new PropertyMetadata());
        public static readonly DependencyPropertyKey ImageBitmapKey = DependencyProperty.RegisterReadOnly("ImageBitmap", typeof(WriteableBitmap), typeof(DepthLutFineViewModel), new PropertyMetadata());
        /// <summary>
        /// Public identifiers taken from the read-only keys, which let bindings observe the values
        /// the private setters store.
        /// </summary>
        public static readonly DependencyProperty MinimumDepthProperty = MinimumDepthPropertyKey.DependencyProperty;
        public static readonly DependencyProperty MaximumDepthProperty = MaximumDepthPropertyKey.DependencyProperty;
        public static readonly DependencyProperty DepthBitmapProperty = DepthBitmapKey.DependencyProperty;
        public static readonly DependencyProperty ImageBitmapProperty = ImageBitmapKey.DependencyProperty;
        /// <summary>
        /// Columns and Rows are ordinary writable properties defaulting to 0; the Load methods set
        /// them before allocating the table, and rendering uses them as the table's size.
        /// </summary>
        public static readonly DependencyProperty ColumnsProperty = DependencyProperty.Register("Columns", typeof(int), typeof(DepthLutFineViewModel), new PropertyMetadata(0));
        public static readonly DependencyProperty RowsProperty = DependencyProperty.Register("Rows", typeof(int), typeof(DepthLutFineViewModel), new PropertyMetadata(0));

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets amount of maximum.
        /// </summary>
        public float MaximumDepth
        {
            get { return (float)GetValue(MaximumDepthProperty); }
            private set { SetValue(MaximumDepthPropertyKey, value); }
        }

        /// <summary>
        /// Gets or sets amount of minimum.
        /// </summary>
        public float MinimumDepth
        {
            get { return (float)GetValue(MinimumDepthProperty); }
            private set { SetValue(MinimumDepthPropertyKey, value); }
        }

        /// <summary>
        /// Gets the bitmap representing the depth.
        /// </summary>
        public WriteableBitmap DepthBitmap
        {
            get { return (WriteableBitmap)GetValue(DepthBitmapProperty); }
            private set { SetValue(DepthBitmapKey, value); }
        }

        /// <summary>
        /// Gets the bitmap representing the image.
        /// </summary>
        public WriteableBitmap ImageBitmap
        {
            get { return (WriteableBitmap)GetValue(ImageBitmapProperty); }
            private set { SetValue(ImageBitmapKey, value); }
        }

        /// <summary>
        /// Gets or sets number of rows.
        /// </summary>
        public int Rows
        {
            get { return (int)GetValue(RowsProperty); }
            set { SetValue(RowsProperty, value); }
        }

        /// <summary>
        /// Gets or sets number of columns.
        /// </summary>
        public int Columns
        {
            get { return (int)GetValue(ColumnsProperty); }
            set { SetValue(ColumnsProperty, value); }
        }

        #endregion

        #region Data

        /// <summary>
        /// Stack images keyed by their depth value; the composite render picks an image per pixel
        /// with GetNearestValue, and each loader replaces the whole collection.
        /// </summary>
        private StackedImageCollection _images;
        /// <summary>
        /// Indexed [column, row], i.e. [x, y], sized [Columns, Rows]; null until a Load call
        /// allocates it.
        /// </summary>
        private float[,] _depthValues;
        /// <summary>
        /// Tracks the table component so that its invalidation reloads only the table.
        /// </summary>
        private ComponentDependency _dataDependency;
        /// <summary>
        /// Recreated by each two-argument Load and added as a dependency whenever Initialize loads
        /// images; its invalidation reloads the images from its package and stack.
        /// </summary>
        private LookupTableDependency _tableDependency;
        private StackedFocusImagesDependency _stackDependency;
        /// <summary>
        /// Tracks the single component that holds an encoded block of stack images.
        /// </summary>
        private ComponentDependency _blockDependency;

        private bool _loading;
        /// <summary>
        /// Reported by IsSavePending; Initialize and Save reset it to false.
        /// </summary>
        private bool _wasChanged;

        #endregion

        #region Controller methods

        #region Data

        /// <summary>
        /// Scans the table for its range, publishes it on the UI thread and renders both bitmaps.
        /// Rows and Columns are read inside the RunOnUI call together with the writes because
        /// dependency properties may only be touched on their owner's thread; the local copies then
        /// feed both render steps. With no table, the range properties go back to their defaults
        /// and the bitmaps are left as they were.
        /// </summary>
        private void InvalidateData()
        {
            if (_depthValues != null)
            {
                // Starting from the opposite extremes makes the first value replace both bounds.
                float minimum = float.MaxValue;
                float maximum = float.MinValue;

                // iterate over all elements and compute minimum and maximum
                foreach (var value in _depthValues)
                {
                    if (value < minimum) minimum = value;
                    if (value > maximum) maximum = value;
                }

                int rows = 0, columns = 0;

                RunOnUI(() =>
                {
                    MinimumDepth = minimum;
                    MaximumDepth = maximum;
                    rows = Rows;
                    columns = Columns;
                });

                InvalidateDepthBitmap(rows, columns, maximum, minimum);
                InvalidateImageBitmap(rows, columns);
            }
            else
            {
                RunOnUI(() =>
                {
                    ClearValue(MinimumDepthPropertyKey);
                    ClearValue(MaximumDepthPropertyKey);
                });
            }
        }

        /// <summary>
        /// Maps each cell linearly to a gray level: level = 255 * (value - min) / (max - min),
        /// copied into blue, green and red with full alpha. Example with min 2, max 6 and value 4:
        /// 255 * 2 / 4 = 127.5, truncated to 127, giving 0xFF7F7F7F. The buffer is laid out row by
        /// row, index i * columns + j, so cell [j, i] lands at column j of row i.
        /// </summary>
        private void InvalidateDepthBitmap(int rows, int columns, float maximumDepth, float minimumDepth)
        {
            Progress.StartWork("Rendering depth bitmap...", rows);

            uint[] depthBitmapData = new uint[rows * columns];
            float delta = maximumDepth - minimumDepth;

            // When every value is equal the range is zero and the division is skipped; the buffer
            // stays all zero, which in Pbgra32 is fully transparent black.
            if (delta != 0)
            {
                // iterate over all data and convert them into the image representation
                for (int i = 0; i < rows; i++)
                {
                    // A row whose progress report returns false is skipped and stays zero in the
                    // buffer.
                    if (Progress.SetProgress(i))
                    {
                        for (int j = 0; j < columns; j++)
                        {
                            uint level = (uint)(0xff * (_depthValues[j, i] - minimumDepth) / delta);
                            depthBitmapData[i * columns + j] = level | (level << 8) | (level << 16) | 0xff000000;
                        }
                    }
                }
            }

            // The bitmap is built on the UI thread from the Columns and Rows properties and a
            // stride of four bytes per pixel.
            RunOnUI(() =>
            {
                // invalidate the depth bitmap and save it to be observed
                WriteableBitmap writableBitmap = new WriteableBitmap(Columns, Rows, 96, 96, PixelFormats.Pbgra32, null);
                writableBitmap.WritePixels(new Int32Rect(0, 0, Columns, Rows), depthBitmapData, Columns * 4, 0);
                DepthBitmap = writableBitmap;
            });
        }

        /// <summary>
        /// Produces an image at the size of the first stack image. Each output pixel (j, i) is
        /// scaled down to a table cell, the table value there selects the nearest stack image, and
        /// that image's pixel at the same position is copied into the buffer at index i * width +
        /// j. Without images the method does nothing, so ImageBitmap keeps its previous value.
        /// </summary>
        private void InvalidateImageBitmap(int rows, int columns)
        {
            if (_images != null && _images.Count > 0)
            {
                int width = _images.Values[0].PixelWidth;
                int height = _images.Values[0].PixelHeight;

                Progress.StartWork("Rendering image bitmap...", height);

                uint[] imageBitmapData = new uint[width * height];
                int stride = width * 4;

                // iterate over all pixels and copy colors to corresponding one based on depth lut
                for (int i = 0; i < height; i++)
                {
                    if (Progress.SetProgress(i))
                    {
                        for (int j = 0; j < width; j++)
                        {
                            // Integer scaling from image to table coordinates; with width 1080,
                            // 330 columns and j = 540 the cell column is 330 * 540 / 1080 = 165.
                            int column = (columns * j) / width;
                            int row = (rows * i) / height;
                            var nearest = _images.GetNearestValue(_depthValues[column, row]);
                            nearest.CopyPixels(new Int32Rect(j, i, 1, 1), imageBitmapData, stride, i * width + j);
                        }
                    }
                }

                RunOnUI(() =>
                {
                    // create the bitmap from copied pixels
                    WriteableBitmap writableBitmap = new WriteableBitmap(width, height, 96, 96, PixelFormats.Pbgra32, null);
                    writableBitmap.WritePixels(new Int32Rect(0, 0, width, height), imageBitmapData, stride, 0);
                    ImageBitmap = writableBitmap;
                });
            }
        }

        /// <summary>
        /// Raises the suggested value by any larger table value, giving the larger of the
        /// suggestion and the table maximum. Only when that differs from MaximumDepth is the depth
        /// bitmap re-rendered and the progress item it started closed with Done. MaximumDepth, Rows
        /// and Columns are read directly here, so a caller must be on the object's thread.
        /// </summary>
        private void InvalidateMaximum(float suggestedOne = float.MinValue)
        {
            foreach (var value in _depthValues)
            {
                if (value > suggestedOne) suggestedOne = value;
            }

            if (MaximumDepth != suggestedOne)
            {
                MaximumDepth = suggestedOne;
                InvalidateDepthBitmap(Rows, Columns, MaximumDepth, MinimumDepth);
                Progress.Done();
            }
        }

        /// <summary>
        /// Mirror of InvalidateMaximum: lowers the suggestion by any smaller table value and
        /// re-renders only when MinimumDepth changes, with the same need to run on the object's
        /// thread.
        /// </summary>
        private void InvalidateMinimum(float suggestedOne = float.MaxValue)
        {
            foreach (var value in _depthValues)
            {
                if (value < suggestedOne) suggestedOne = value;
            }

            if (MinimumDepth != suggestedOne)
            {
                MinimumDepth = suggestedOne;
                InvalidateDepthBitmap(Rows, Columns, MaximumDepth, MinimumDepth);
                Progress.Done();
            }
        }

        #endregion

        #region Load and Initialize

        /// <summary>
        /// Loads the data from the component.
        /// </summary>
        /// <param name="component">Component that contains a lookup table (or depth map).</param>
        public void Load(LightFieldComponent component)
        {
            // A null component throws at once, before any work is started; a bad guess is reported
            // through Progress instead of thrown.
            if (component == null) throw new ArgumentNullException("component");

            int width, height;
            if (!GuessWidthAndHeight(component, out width, out height))
            {
                Progress.DoneWithError(new ArgumentException("Metadata are not available and the lookup table dimensions could not be guessed."));
                return;
            }

            // set the lut dimensions
            Columns = width;
            Rows = height;

            // initialize the container
            _depthValues = new float[Columns, Rows];

            // load the data
            RunAsyncCatched(Initialize, new object[] { component, null, null });
        }

        /// <summary>
        /// Loads the data from the component and from the corresponding metadata.
        /// When the metadata do not describe the refocus stack, only the component is loaded.
        /// </summary>
        /// <param name="component">Component that containss the depth lut.</param>
        /// <param name="package">Package that owns the depth lut component.</param>
        public override void Load(LightFieldComponent component, LightFieldPackage package)
        {
            if (component == null) throw new ArgumentNullException("component");

            // Created before the metadata are checked, so it exists even when the method falls
            // back to loading the table alone.
            _tableDependency = new LookupTableDependency(this, package);

            var master = LoadMaster(package);

            if (master != null && master.Picture != null)
            {
                var metadata = new PictureMetadata(master.Picture);
                var stack = metadata.RefocusStack;

                if (stack != null)
                {
                    // we should have everything we need to load the lut and the image
                    Load(component, package, stack);
                    return;
                }
            }

            // we haven't got anything from metadata, so we have to just load the view
            Load(component);
        }

        /// <summary>
        /// Takes the table size from the stack metadata instead of guessing and accepts only the
        /// one-float-per-cell representation; a missing table or any other representation throws
        /// before Columns and Rows are used to allocate the table.
        /// </summary>
        private void Load(LightFieldComponent lutComponent, LightFieldPackage package, RefocusStackAcceleration stack)
        {
            // get the lut
            var lut = stack.LookupTable;
            if (lut == null) throw new ArgumentException("Provided metadata does not contain the lookup table.");

            Columns = lut.Width;
            Rows = lut.Height;

            var representation = lut.Representation;
            if (representation != RefocusStackLookupTableRepresentation.SingleFloatPerPixel)
            {
                throw new NotSupportedException("Unsupported representation of the lookup table.");
            }

            // initialize the container
            _depthValues = new float[Columns, Rows];

            // load layout from metadata
            RunAsyncCatched(Initialize, new object[] { lutComponent, package, stack });
        }

        #region Setup

        /// <summary>
        /// Shared by loading and by dependency invalidation. The argument array holds the table
        /// component, the package and the stack in that order, and any of them may be null: a null
        /// component skips the table read, and a null package or stack skips the images. Both
        /// bitmaps are rendered at the end in either case, after which the change flag and undo
        /// hints are reset so the freshly loaded state counts as unchanged.
        /// </summary>
        private void Initialize(object args)
        {
            // get LUT component and stack
            var lutComponent = Arg<LightFieldComponent>(args, 0);
            var package = Arg<LightFieldPackage>(args, 1);
            var stack = Arg<RefocusStackAcceleration>(args, 2);

            // A different table component replaces the tracked one, so the old dependency is
            // removed first and the new one added after reading.
            if (lutComponent != null && _dataDependency != null && _dataDependency.Component != lutComponent) _dataDependency = RemoveDependency(_dataDependency);

            if (lutComponent != null)
            {
                LoadLut(lutComponent);
                if (_dataDependency == null) _dataDependency = AddDependency(lutComponent);
            }

            // load the images
            if (package != null && stack != null)
            {
                LoadRefocusImages(package, stack);

                if (_tableDependency != null) AddDependency(_tableDependency);
                if (_stackDependency == null) _stackDependency = AddDependency(new StackedFocusImagesDependency(this, package));
            }

            // The render steps start their own progress items; this one gives the final Done a
            // work item to close.
            Progress.StartWork("Updating...", 0);

            InvalidateData();

            _wasChanged = false;

            ClearUndoHints();

            Progress.Done();
        }

        /// <summary>
        /// Images are loaded first and block images after; when both exist the block loader creates
        /// a new collection, so only the block images remain.
        /// </summary>
        private void LoadRefocusImages(LightFieldPackage package, RefocusStackAcceleration stack)
        {
            if (stack == null) return;

            if (stack.HasImages)
            {
                LoadRefocusImages(package, stack.Images);
            }

            if (stack.HasBlockImages)
            {
                LoadRefocusImages(package, stack.BlockImages);
            }
        }

        /// <summary>
        /// Clears the per-image dependencies of any earlier load, then, for each entry, looks up
        /// its component by reference, registers a dependency for it and decodes it on the UI
        /// thread to Pbgra32 under its depth key. Freezing lets the render step read the pixels
        /// from another thread. An entry whose component is missing, or whose progress report
        /// returns false, is skipped and leaves its key unset.
        /// </summary>
        private void LoadRefocusImages(LightFieldPackage package, RefocusStackAcceleration.ImageCollection images)
        {
            if (images == null || images.Count < 1) return;

            Progress.StartWork("Decoding images...", images.Count);
            this.ClearDependencies<StackedFocusImageDependency>();
            _images = new StackedImageCollection(images.Count);

            for (int i = 0; i < images.Count; ++i)
            {
                if (Progress.SetProgress(i + 1))
                {
                    // take the corresponding image
                    var image = images[i];
                    var imageComponent = package.GetComponent(image.Reference).FirstOrDefault();
                    if (imageComponent != null)
                    {
                        // add dependency to the component
                        AddDependency(new StackedFocusImageDependency(this, imageComponent, image.Lambda));

                        RunOnUI(() =>
                        {
                            // decode the bmp image
                            var decoder = BitmapDecoder.Create(new MemoryStream(imageComponent.Data), BitmapCreateOptions.DelayCreation, BitmapCacheOption.Default);
                            _images[image.Lambda] = new FormatConvertedBitmap(decoder.Frames.FirstOrDefault(), PixelFormats.Pbgra32, null, 0);
                            _images[image.Lambda].Freeze();
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Decodes a single component that encodes the whole stack; each decoded frame arrives
        /// through the callback in order and is stored under the depth key of the entry at the same
        /// position. Frames past the number of entries are dropped.
        /// </summary>
        private void LoadRefocusImages(LightFieldPackage package, RefocusStackAcceleration.BlockImageCollection images)
        {
            if (images == null || images.Count < 1) return;

            Progress.StartWork("Decoding block of images...", images.Count);

            var blockComponent = package.GetComponent(images.Reference).FirstOrDefault();
            if (blockComponent == null) return;

            // track the block component
            RemoveDependency(_blockDependency);
            AddDependency(_blockDependency = new ComponentDependency(this, blockComponent));

            _images = new StackedImageCollection(images.Count);

            int index = 0;
            var decoder = new BlockImageDecoder();
            decoder.BlockImageDecoded += (width, height, format, palette, data, stride) =>
            {
                RunOnUI(() =>
                {
                    // convert the decoded image and assign it to the corresponding lambda
                    BitmapSource decoded = BitmapSource.Create(width, height, 96, 96, format, palette, data, stride);
                    decoded = new FormatConvertedBitmap(decoded, PixelFormats.Pbgra32, null, 0);
                    decoded.Freeze();

                    if (index < images.Count)
                    {
                        _images[images[index].Lambda] = decoded;
                    }
                });

                // The progress result is handed back to the decoder from the callback, and the
                // counter advances once per decoded frame.
                return Progress.SetProgress(++index);
            };

            try
            {
                decoder.Decode(blockComponent.Data);
            }
            catch (Exception ex)
            {
                Progress.DoneWithError(
                    new NotSupportedException("The H.264 decoder is not available on this system or is not compatible with the viewer: " + ex.Message, ex));
            }
        }

        /// <summary>
        /// Reads floats in stored order and fills the table row by row, x running fastest. With 3
        /// columns, values 0, 1, 2 go to row 0 at x = 0, 1, 2 and the fourth starts row 1. Reading
        /// stops when fewer than 4 bytes remain, after the last row, or when a row-end progress
        /// report returns false; cells never reached keep their earlier values.
        /// </summary>
        private void LoadLut(LightFieldComponent component)
        {
            Progress.StartWork("Reading lookup table...", component.Length);

            // load the lut
            int x = 0, y = 0;
            int lastX = _depthValues.GetUpperBound(0);
            int lastY = _depthValues.GetUpperBound(1);

            // read the source and write it to the output
            using (var reader = new ComponentReader(component))
            {
                while (reader.Position <= reader.Length - 4)
                {
                    // extract the next value
                    _depthValues[x++, y] = reader.ReadSingle();

                    // change the position if the end of the row was reached
                    if (x > lastX)
                    {
                        // Progress is reported once per row, measured in bytes read against the
                        // component length.
                        if (!Progress.SetProgress(reader.Position)) break;

                        x = 0;
                        if (++y > lastY) break;
                    }
                }
            }
        }

        /// <summary>
        /// Treats the component as 4-byte floats and accepts only a square count. Example: 435,600
        /// bytes give 108,900 values, whose square root is 330, so the table is 330 by 330.
        /// Otherwise it returns false with the outputs set to one row of every value, which the
        /// caller does not use.
        /// </summary>
        private bool GuessWidthAndHeight(LightFieldComponent component, out int width, out int height)
        {
            int length = component.Length / 4;

            int guessedSquareSide = (int)Math.Sqrt(length);
            if (guessedSquareSide * guessedSquareSide == length)
            {
                width = height = guessedSquareSide;
                return true;
            }

            width = length;
            height = 1;
            return false;
        }

        #endregion

        #endregion

        #region Commands

        /// <summary>
        /// Each export command can run only once its bitmap has been rendered; other commands go to
        /// the base class.
        /// </summary>
        public override void OnCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e.Command == DepthLutFineViewModelCommands.ExportDepth)
            {
                e.CanExecute = DepthBitmap != null;
                e.Handled = true;
            }
            else if (e.Command == DepthLutFineViewModelCommands.ExportImage)
            {
                e.CanExecute = ImageBitmap != null;
                e.Handled = true;
            }
            else
            {
                base.OnCommandCanExecute(sender, e);
            }
        }

        /// <summary>
        /// Exports the depth or the composite bitmap through a save dialog, passing each command
        /// its own filter index and choosing the encoder from the chosen file name. A write failure
        /// is shown in a message box and the progress item is still closed. A cancelled dialog
        /// saves nothing but still marks the command handled; a missing bitmap returns before that.
        /// </summary>
        public override void OnCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == DepthLutFineViewModelCommands.ExportDepth || e.Command == DepthLutFineViewModelCommands.ExportImage)
            {
                BitmapSource source = e.Command == DepthLutFineViewModelCommands.ExportDepth ? DepthBitmap : ImageBitmap;
                int filterIndex = e.Command == DepthLutFineViewModelCommands.ExportDepth ? 4 : 3;

                if (source == null) return;

                var fileName = ImageFileDialogs.GetSaveFileName(filterIndex);

                if (fileName != null)
                {
                    var encoder = ImageFileDialogs.GetEncoder(fileName);
                    encoder.Frames.Add(BitmapFrame.Create(source));

                    Progress.StartWork("Saving...", 0);

                    try
                    {
                        using (var stream = File.Create(fileName))
                        {
                            encoder.Save(stream);
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "LYTRO™ Compatible Viewer", MessageBoxButton.OK, MessageBoxImage.Error);
                    }

                    Progress.Done();
                }

                e.Handled = true;
            }
            else
            {
                base.OnCommandExecuted(sender, e);
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Routes each invalidated dependency to the narrowest reload: the table component reloads
        /// only the table, the table and stack dependencies reload only the images, and a single
        /// stack image is decoded again on the UI thread before both bitmaps are rendered again.
        /// </summary>
        public override void OnDependencyInvalidated(ComponentDependency dependency)
        {
            if (dependency == _dataDependency)
            {
                // reload the data
                RunAsyncCatched(Initialize, new object[] { dependency.Component, null, null });
            }
            else if (dependency == _tableDependency)
            {
                // reload the data
                RunAsyncCatched(Initialize, new object[] { null, _tableDependency.Package, _tableDependency.Stack });
            }
            else if (dependency == _stackDependency)
            {
                // reload the data
                RunAsyncCatched(Initialize, new object[] { null, _stackDependency.Package, _stackDependency.Stack });
            }
            else if (dependency == _blockDependency)
            {
                // reload the data
                RunAsyncCatched(Initialize, new object[] { null, _stackDependency.Package, _stackDependency.Stack });
            }
            else if (dependency is StackedFocusImageDependency)
            {
                var iDependency = (StackedFocusImageDependency)dependency;

                // Replaces just the image under this dependency's depth key, frozen as in the
                // first load, so the render step can read it.
                RunOnUI(() =>
                {
                    var decoder = BitmapDecoder.Create(new MemoryStream(iDependency.Component.Data), BitmapCreateOptions.DelayCreation, BitmapCacheOption.Default);
                    _images[iDependency.Lambda] = new FormatConvertedBitmap(decoder.Frames.FirstOrDefault(), PixelFormats.Pbgra32, null, 0);
                    _images[iDependency.Lambda].Freeze();

                    // recompute the images
                    InvalidateData();
                });
            }
        }

        #endregion

        #region Persistence

        /// <summary>
        /// Gets flag whether there are unsaved changes.
        /// </summary>
        public override bool IsSavePending
        {
            get { return _wasChanged; }
        }

        /// <summary>
        /// Saves the component.
        /// </summary>
        /// <param name="component">Component.</param>
        /// <param name="package">Package.</param>
        public override void Save(LightFieldComponent component, LightFieldPackage package)
        {
            Progress.StartWork("Saving...", 0);

            // save the lut
            var memoryStream = new MemoryStream(_depthValues.Length * 4);
            using (var writer = new BinaryWriter(memoryStream))
            {
                for (int y = 0; y <= _depthValues.GetUpperBound(1); y++)
                {
                    for (int x = 0; x <= _depthValues.GetUpperBound(0); x++)
                    {
                        writer.Write(_depthValues[x, y]);
                    }
                }
            }

            // persist the data
            component.Data = memoryStream.ToArray();

            Progress.Done();

            // notify the dependents that the component has changed
            if (_wasChanged)
            {
                _wasChanged = false;
                InvalidateComponent(component);
            }
        }

        #endregion

        /// <summary>
        /// Accepts a hint of (x, y, value) and writes that value back into the table cell; hints of
        /// any other shape, or a missing table, are ignored. Neither bitmap is rendered again here.
        /// </summary>
        protected override void OnUndoRequested(object undoHint)
        {
            var tuple = undoHint as Tuple<int, int, float>;
            if (tuple != null && _depthValues != null)
            {
                _depthValues[tuple.Item1, tuple.Item2] = tuple.Item3;
            }
        }

        #endregion
    }

    /// <summary>
    /// ICommand list.
    /// </summary>
    public static class DepthLutFineViewModelCommands
    {
        /// <summary>
        /// Both commands are created once per process and owned by this class, so the view model
        /// compares incoming commands to these instances by reference.
        /// </summary>
        private static RoutedUICommand _exportDepth = new RoutedUICommand("ExportDepth", "ExportDepth", typeof(DepthLutFineViewModelCommands));
        private static RoutedUICommand _exportImage = new RoutedUICommand("ExportImage", "ExportImage", typeof(DepthLutFineViewModelCommands));

        /// <summary>
        /// Gets the ICommand for exporting depth.
        /// </summary>
        public static RoutedUICommand ExportDepth { get { return _exportDepth; } }

        /// <summary>
        /// Gets the ICommand for exporting image.
        /// </summary>
        public static RoutedUICommand ExportImage { get { return _exportImage; } }
    }
}
