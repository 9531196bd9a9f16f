/*
 * Turns a package's depth-map metadata into a rendered greyscale image. Load reads the master
 * picture metadata and hands the package and its depth-map acceleration data to Initialize.
 * Initialize stores that metadata, reads the depth and confidence maps from the components it
 * references into float arrays, and calls InvalidateCombinedImage. InvalidateCombinedImage takes
 * the size and lambda range from GetBounds, encodes each pixel with Visualize, and publishes the
 * bitmap and range on the UI thread. Dependencies registered while loading send later changes to
 * OnDependencyInvalidated, which reloads only what changed and renders again. The ExportCombined
 * command saves the current image.
 */
using System;
using System.Linq;
using System.Windows;
using ELTADEX.Optics.LightField.Lytro.IO;
using ELTADEX.Optics.LightField.Lytro.Metadata;
using ELTADEX.Optics.LightField.Lytro.Metadata.Json;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using Cuni.Mff.Ksvi.Cgg.Helpers;
using System.IO;
using LytroCompatibleViewer;

namespace BrameTix.TheViewer
{
    /// <summary>
    /// The view model for depth maps.
    /// </summary>
    public class DepthMapViewModel : ComponentViewModel
    {
        #region Fields & properties

        /// <summary>
        /// These are read-only dependency properties. The keys are what the private setters write
        /// through, and the public DependencyProperty fields derived from them are what bindings
        /// read.
        /// </summary>
        public static readonly DependencyPropertyKey CombinedImagePropertyKey = DependencyProperty.RegisterReadOnly(
            "CombinedImage", typeof(BitmapSource), typeof(DepthMapViewModel), new PropertyMetadata());

        public static readonly DependencyPropertyKey MinimumLambdaPropertyKey = DependencyProperty.RegisterReadOnly(
            "MinimumLambda", typeof(double), typeof(DepthMapViewModel), new PropertyMetadata());

        public static readonly DependencyPropertyKey MaximumLambdaPropertyKey = DependencyProperty.RegisterReadOnly(
             "MaximumLambda", typeof(double), typeof(DepthMapViewModel), new PropertyMetadata());

        public static readonly DependencyProperty CombinedImageProperty = CombinedImagePropertyKey.DependencyProperty;
        public static readonly DependencyProperty MinimumLambdaProperty = MinimumLambdaPropertyKey.DependencyProperty;
        public static readonly DependencyProperty MaximumLambdaProperty = MaximumLambdaPropertyKey.DependencyProperty;

        /// <summary>
        /// Dependencies on the components each map was read from. OnDependencyInvalidated compares
        /// against them by reference to decide which map to reload.
        /// </summary>
        private ComponentDependency _depthDependency;
        private ComponentDependency _confidenceDependency;
        /// <summary>
        /// Dependency on the package's depth-map metadata, replaced on each successful Load.
        /// </summary>
        private DepthMapViewModelDependency _viewDependency;
        /// <summary>
        /// Metadata from the last Initialize. While it is set, GetBounds takes the size and lambda
        /// range from it instead of scanning the maps.
        /// </summary>
        private DepthMapAcceleration _metadata;

        /// <summary>
        /// Maps indexed [x, y], sized width by height. A map is null when its referenced component
        /// is missing, and rendering then treats depth as 0 and confidence as 1.
        /// </summary>
        private float[,] _depth;
        private float[,] _confidence;

        /// <summary>
        /// Gets the image with combined detph map.
        /// </summary>
        public System.Windows.Media.Imaging.BitmapSource CombinedImage { get { return (System.Windows.Media.Imaging.BitmapSource)GetValue(CombinedImageProperty); } private set { SetValue(CombinedImagePropertyKey, value); } }

        /// <summary>
        /// Gets the minimum depth.
        /// </summary>
        public double MinimumLambda { get { return (double)GetValue(MinimumLambdaProperty); } private set { SetValue(MinimumLambdaPropertyKey, value); } }

        /// <summary>
        /// Gets the maximum depth
        /// </summary>
        public double MaximumLambda { get { return (double)GetValue(MaximumLambdaProperty); } private set { SetValue(MaximumLambdaPropertyKey, value); } }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of DepthMapViewModel class.
        /// </summary>
        public DepthMapViewModel()
        {
        }

        /// <summary>
        /// Passes the package as both component and package, so the overload below reads the master
        /// metadata of the package itself.
        /// </summary>
        public DepthMapViewModel(LightFieldPackage package) : this()
        {
            Load(package, package);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Loads the depth mapo from given component and package
        /// </summary>
        /// <param name="component">The depth map component.</param>
        /// <param name="package">The package including the component.</param>
        /// <exception cref="ArgumentNullException"><paramref name="package"/> is null.</exception>
        public override void Load(LightFieldComponent component, LightFieldPackage package)
        {
            // The component argument is not used; everything is resolved from the package's master
            // metadata.
            if (package == null) throw new ArgumentNullException("package");

            var master = LoadMaster(package);
            if (master != null && master.Picture != null)
            {
                var picture = new PictureMetadata(master.Picture);
                Load(package, picture);

                // The previous view dependency is removed before the new one is added, so repeated
                // loads keep one view dependency for this model.
                RemoveDependency(_viewDependency);
                AddDependency(_viewDependency = new DepthMapViewModelDependency(this, package));
            }
        }

        public void Load(LightFieldPackage package, PictureMetadata pictureMetadata)
        {
            if (pictureMetadata != null)
            {
                // Initialize receives the package at argument 0 and the depth-map acceleration
                // data at argument 1. If that data is null, Initialize returns without touching
                // progress.
                RunAsyncCatched(Initialize, package, pictureMetadata.DepthMap);
            }
        }

        private void Initialize(object args)
        {
            LightFieldPackage package = Arg<LightFieldPackage>(args, 0);
            DepthMapAcceleration metadata = Arg<DepthMapAcceleration>(args, 1);
            if (metadata == null) return;

            _metadata = metadata;

            // FirstOrDefault yields null for a reference with no component, and LoadMap then
            // leaves that map null.
            LightFieldComponent depthComponent = package.GetComponent(metadata.DepthMapReference).FirstOrDefault();
            LightFieldComponent confComponent = package.GetComponent(metadata.ConfidenceMapReference).FirstOrDefault();

            int width = metadata.Width;
            int height = metadata.Height;

            // A zero or negative dimension skips loading and falls through to the error below. So
            // does a false result from InvalidateCombinedImage.
            if (width > 0 && height > 0)
            {
                LoadDepth(depthComponent, width, height);
                LoadConfidence(confComponent, width, height);

                if (InvalidateCombinedImage())
                {
                    Progress.Done();
                    return;
                }
            }

            Progress.DoneWithError(new ArgumentException("Invalid map dimensions."));
        }

        private void LoadDepth(LightFieldComponent depthComponent, int width, int height)
        {
            // The progress total is the row count, with one step per decoded row.
            Progress.StartWork("Decoding depth map...", height);
            LoadMap(depthComponent, width, height, ref _depth, ref _depthDependency);
        }

        private void LoadConfidence(LightFieldComponent confidenceComponent, int width, int height)
        {
            Progress.StartWork("Decodign confidence map...", height);
            LoadMap(confidenceComponent, width, height, ref _confidence, ref _confidenceDependency);
        }

        /// <summary>
        /// Swaps the dependency for one map: the old one is always removed, and a new one is added
        /// only when the component exists. The reader yields singles row by row, so width 3 and
        /// height 2 fill (0,0),(1,0),(2,0),(0,1),(1,1),(2,1).
        /// </summary>
        private void LoadMap(LightFieldComponent component, int width, int height, ref float[,] map, ref ComponentDependency dependency)
        {
            RemoveDependency(dependency);
            if (component == null)
            {
                map = null;
                return;
            }

            AddDependency(dependency = new ComponentDependency(this, component));

            // A fresh array is allocated on every load, and the ref parameter writes it back into
            // the caller's field.
            map = new float[width, height];
            using (ComponentReader reader = new ComponentReader(component))
            {
                for (int y = 0; y < height; y++)
                {
                    if (!Progress.SetProgress(y)) continue;

                    for (int x = 0; x < width; x++)
                    {
                        map[x, y] = reader.ReadSingle();
                    }
                }
            }
        }
            /// <summary>
            /// Returns false only when GetBounds finds no size. Otherwise it builds one packed
            /// Bgra32 pixel per map cell and publishes the result.
            /// </summary>
            private bool InvalidateCombinedImage()
            {
                int width;
                int height;
                float minLambda, maxLambda;

                Progress.StartWork("Rendering...", 0);

                if (!GetBounds(out width, out height, out minLambda, out maxLambda)) return false;

                // Pixels are stored row-major at y * width + x, so in a width-4 image pixel (1, 2)
                // lands at index 9.
                int[] imageData = new int[width * height];
                for (int y = 0; y < height; y++)
                {
                    if (!Progress.SetProgress(y)) continue;

                    for (int x = 0; x < width; x++)
                    {
                        // A missing depth map renders as depth 0, and a missing confidence map as
                        // full confidence.
                        float depth = (_depth == null) ? 0f : _depth[x, y];
                        float confidence = (_confidence == null) ? 1f : _confidence[x, y];

                        imageData[y * width + x] = Visualize(depth, minLambda, maxLambda, confidence);
                    }
                }

                // Dependency properties can only be set on the thread that owns the object, so the
                // bitmap and range are assigned through RunOnUI.
                RunOnUI(delegate
                {
                    // The stride is width * 4 because each Bgra32 pixel occupies the four bytes of
                    // one int.
                    CombinedImage = BitmapSource.Create(width, height, 96d, 96d, System.Windows.Media.PixelFormats.Bgra32, null, imageData, width * 4);
                    MinimumLambda = minLambda;
                    MaximumLambda = maxLambda;
                });

                return true;
            }

        /// <summary>
        /// Maps depth linearly onto a grey level and confidence onto alpha. For depth 2, min 0, max
        /// 4 and confidence 0.5, v = (byte)(510 / 4) = 127 and alpha = (byte)127.5 = 127, giving
        /// 0x7F7F7F7F.
        /// </summary>
        private static int Visualize(float depth, float min, float max, float confidence)
        {
            float range = max - min;
            byte alpha = (byte)(255f * confidence);

            byte blue = 0;
            byte green = 0;
            byte red = 0;
            // When max equals min there is no range to scale into, so the colour stays black and
            // only alpha varies.
            if (range != 0f)
            {
                byte v = (byte)(255f * (depth - min) / range);
                red = v;
                green = v;
                blue = v;
            }

            // Alpha goes in bits 24–31, then red, green and blue. In little-endian memory this int
            // lays out as B, G, R, A, the byte order Bgra32 expects.
            return alpha << 24 | red << 16 | green << 8 | blue;
        }

        /// <summary>
        /// Uses the stored metadata when present. Otherwise the size is the intersection of the
        /// loaded maps and the lambda range is scanned from the depth values.
        /// </summary>
        private bool GetBounds(out int width, out int height, out float minLambda, out float maxLambda)
        {
            if (_metadata != null)
            {
                width = _metadata.Width;
                height = _metadata.Height;
                minLambda = (float)_metadata.MinimumLambda;
                maxLambda = (float)_metadata.MaximumLambda;
                return true;
            }

            // int.MaxValue acts as a sentinel, so Math.Min narrows it to the smaller map. For
            // example, depth 4x3 and confidence 5x2 give 4x2. If neither map exists, the sentinel
            // survives.
            width = int.MaxValue;
            height = int.MaxValue;
            if (_depth != null)
            {
                width = _depth.GetLength(0);
                height = _depth.GetLength(1);
            }

            if (_confidence != null)
            {
                width = Math.Min(width, _confidence.GetLength(0));
                height = Math.Min(height, _confidence.GetLength(1));
            }

            // Starting min at float.MaxValue and max at float.MinValue lets the first depth value
            // set both.
            minLambda = float.MaxValue;
            maxLambda = float.MinValue;

            // The width stays int.MaxValue only when no map was loaded, which leaves nothing to
            // render.
            if (width == int.MaxValue) return false;
            else
            {
                for (int y = 0; y < height; ++y)
                {
                    for (int x = 0; x < width; ++x)
                    {
                        if (_depth[x, y] < minLambda) minLambda = _depth[x, y];
                        if (_depth[x, y] > maxLambda) maxLambda = _depth[x, y];
                    }
                }

                return true;
            }
        }

        #endregion

        #region ComponentViewModel Members

        // Inherited.
        public override void OnDependencyInvalidated(ComponentDependency dependency)
        {
            if (dependency == _depthDependency)
            {
                // Re-reads the depth component at the current map size, then renders again with
                // the stored confidence map.
                LoadDepth(dependency.Component, _depth.GetLength(0), _depth.GetLength(1));

                InvalidateCombinedImage();
                Progress.Done();
            }
            else if (dependency == _confidenceDependency)
            {
                // Re-reads the confidence component at the current map size, then renders again
                // with the stored depth map.
                LoadConfidence(dependency.Component, _confidence.GetLength(0), _confidence.GetLength(1));

                InvalidateCombinedImage();
                Progress.Done();
            }
            else if (dependency is DepthMapViewModelDependency)
            {
                var d = (DepthMapViewModelDependency)dependency;
                // A change in dimensions needs a full reload through Load, which replaces both
                // maps and the view dependency.
                if (d.DimensionsChanged)
                {
                    Load(d.Package, d.Package);
                }
                else
                {
                    if (d.DepthMap != null)
                    {
                        // Without a dimension change, only the metadata is swapped, and only maps
                        // whose reference changed are re-read. The other map is kept as loaded.
                        _metadata = d.DepthMap;

                        if (d.DepthReferenceChanged)
                        {
                            LoadDepth(d.Package.GetComponent(d.DepthMap.DepthMapReference).FirstOrDefault(), d.DepthMap.Width, d.DepthMap.Height);
                        }

                        if (d.ConfidenceReferenceChanged)
                        {
                            LoadConfidence(d.Package.GetComponent(d.DepthMap.ConfidenceMapReference).FirstOrDefault(), d.DepthMap.Width, d.DepthMap.Height);
                        }

                        InvalidateCombinedImage();
                        Progress.Done();
                    }
                }
            }
        }

        public override void OnCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == DepthMapViewModelCommands.ExportCombined)
            {
                // With no image, the command is neither handled here nor passed to the base class.
                if (CombinedImage != null)
                {
                    string fileName = ImageFileDialogs.GetSaveFileName(4);
                    if (fileName != null)
                    {
                        BitmapEncoder encoder = ImageFileDialogs.GetEncoder(fileName);
                        encoder.Frames.Add(BitmapFrame.Create(CombinedImage));
                        Progress.StartWork("Saving...", 0);
                        // A failed save is reported in a message box, and progress is completed
                        // either way.
                        try
                        {
                            using (FileStream fs = File.Create(fileName))
                            {
                                encoder.Save(fs);
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message, "LYTRO™ Compatible Viewer", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                        Progress.Done();
                    }

                    e.Handled = true;
                    return;
                }
            }
            else base.OnCommandExecuted(sender, e);
        }

        public override void OnCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e.Command == DepthMapViewModelCommands.ExportCombined)
            {
                // The export command is enabled exactly while a combined image exists.
                e.CanExecute = CombinedImage != null;
                e.Handled = true;
                return;
            }
            base.OnCommandCanExecute(sender, e);
        }

        #endregion
    }
}
