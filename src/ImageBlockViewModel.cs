/*
 * Decodes a video-encoded component into a block of still frames and exposes them as the bindable
 * Frames collection. Initialize feeds the component's data to a BlockImageDecoder. For each
 * decoded image, it builds and freezes a bitmap on the UI thread, pairs it with the next metadata
 * entry when metadata is supplied, and appends a FrameItem. The parallax and refocus subclasses
 * find the block-image metadata in the package's master picture data that matches the component,
 * and pass it with a frame count for progress. They label frames with their own
 * GetMetadataDetails. Export commands save one frame with an encoder picked from the chosen file
 * name, or every frame as a JPEG into a chosen folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ELTADEX.Optics.LightField.Lytro.IO;
using ELTADEX.Optics.LightField.Lytro.Metadata;
using ELTADEX.Optics.LightField.Lytro.Metadata.Json;
using static Win32.MediaFoundation;
using System.Windows.Input;
using System.Windows.Controls;
using Microsoft.Win32;
using Cuni.Mff.Ksvi.Cgg.Helpers;
using System.IO;
using LytroCompatibleViewer;

namespace BrameTix.TheViewer
{
    /// <summary>
    /// The base view model for images in block images (parallax, refocus blocks, ..).
    /// </summary>
    public class ImageBlockViewModel : ComponentViewModel
    {
        #region Dependency properties

        /// <summary>
        /// Bindable index of the selected frame, defaulting to 0.
        /// </summary>
        public static readonly DependencyProperty SelectedFrameIndexProperty = DependencyProperty.Register("SelectedFrameIndex", typeof(int), typeof(ImageBlockViewModel), new PropertyMetadata(0));

        #endregion

        #region Member variables

        /// <summary>
        /// Appended to only through RunOnUI during decoding, and cleared when a dependency is
        /// invalidated. The export commands read from it.
        /// </summary>
        private ObservableCollection<FrameItem> _frames = new ObservableCollection<FrameItem>();

        #endregion

        #region Properties

        public int SelectedFrameIndex
        {
            get { return (int)GetValue(SelectedFrameIndexProperty); }
            set { SetValue(SelectedFrameIndexProperty, value); }
        }

        /// <summary>
        /// Gets the frames in image block.
        /// </summary>
        public ObservableCollection<FrameItem> Frames { get { return this._frames; } }

        #endregion

        #region Constructors

        public ImageBlockViewModel()
        { }

        #endregion

        #region Methods

        /// <summary>
        /// Loads the image block from a given video component.
        /// </summary>
        /// <param name="component">The component.</param>
        /// <exception cref="ArgumentNullException"><paramref name="component"/> is null.</exception>
        public void Load(LightFieldComponent component)
        {
            if (component == null) throw new ArgumentNullException("component");

            // The base load passes no metadata and a total of 0, so frames get the default "Frame
            // n" label.
            RunAsyncCatched(Initialize, component, null, 0);
        }

        // Inherited.
        public override void Load(LightFieldComponent component, LightFieldPackage package)
        {
            Load(component);
        }

        /// <summary>
        /// Arguments arrive in the order component, metadata enumerable, expected frame count.
        /// </summary>
        protected void Initialize(object args)
        {
            LightFieldComponent component = Arg<LightFieldComponent>(args, 0);
            IEnumerable metadata = Arg<IEnumerable>(args, 1);
            int total = Arg<int>(args, 2);

            // An empty component finishes at once with no frames.
            if (component == null || component.Length < 1)
            {
                Progress.Done();
                return;
            }

            Progress.StartWork("Decoding block of images...", total);
            // The enumerator advances once per decoded image, so the n-th metadata entry labels
            // the n-th frame. Frames beyond the end of the metadata fall back to the default
            // label.
            IEnumerator metadataEnumerator = null;
            if (metadata != null) metadataEnumerator = metadata.GetEnumerator();

            BlockImageDecoder decoder = new BlockImageDecoder();
            // Runs once per decoded image. Its return value, the result of SetProgress, is handed
            // back to the decoder.
            decoder.BlockImageDecoded += delegate (int width, int height, System.Windows.Media.PixelFormat format, System.Windows.Media.Imaging.BitmapPalette palette, byte[] data, int stride)
            {
                RunOnUI(delegate
                {
                    BitmapSource image = BitmapSource.Create(width, height, 96d, 96d, format, palette, data, stride);
                    // Freezing makes the bitmap read-only and usable from threads other than the
                    // one that created it.
                    image.Freeze();

                    string details = null;
                    if (metadataEnumerator != null)
                    {
                        details = (metadataEnumerator.MoveNext()) ? GetMetadataDetails(metadataEnumerator.Current) : null;
                    }

                    _frames.Add(new FrameItem(_frames.Count, image, details));
                });

                // Reports the number of frames collected so far as progress.
                return Progress.SetProgress(_frames.Count);
            };

            // Any decoding exception is reported as a NotSupportedException that carries the
            // original message and keeps the original as its inner exception.
            try
            {
                decoder.Decode(component.Data);
                Progress.Done();
            }
            catch (Exception e)
            {
                Progress.DoneWithError(new NotSupportedException("The H.264 decoder is not available on" +
                    " this system or is not compatible with the viewer: " + e.Message, e));
            }
        }

        /// <summary>
        /// The base version returns null, so FrameItem falls back to "Frame n".
        /// </summary>
        protected virtual string GetMetadataDetails(object metadata) { return null; }

        private void SetAvailableOutputType(IMFTransform decoder, Guid requiredVideoFormat, out int width, out int height)
        {
            width = 0;
            height = 0;

            for (int i = 0; i < int.MaxValue; i++)
            {
                IMFMediaType outputType = decoder.GetOutputAvailableType(0, i);

                if (outputType.GetGuid(AttributeKeys.MediaTransformSubtype) == VideoFormats.NV12)
                {
                    decoder.SetOutputType(0, outputType, TransformSetTypeFlags.None);
                    ulong mediaSize = outputType.GetUInt64(AttributeKeys.MediaTransformFrameSize);
                    width = (int)(mediaSize >> 32);
                    height = (int)mediaSize;

                    break;
                }
            }
        }

        #endregion

        #region Inherited

        /// <summary>
        /// Drops all dependencies and frames, then loads again through the virtual Load with no
        /// package.
        /// </summary>
        public override void OnDependencyInvalidated(ComponentDependency dependency)
        {
            ClearDependencies();
            _frames.Clear();
            Load(dependency.Component, null);
        }

        public override void OnCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The export commands act on the list item that raised them; that item's DataContext
            // is its FrameItem.
            ListBoxItem item = e.OriginalSource as ListBoxItem;

            if (e.Command == ImageBlockViewModelCommands.ExportFrame)
            {
                string fileName = ImageFileDialogs.GetSaveFileName(5);
                if (fileName != null)
                {
                    BitmapEncoder encoder = ImageFileDialogs.GetEncoder(fileName);
                    // Encodes the frame's frozen bitmap with the encoder chosen from the file
                    // name.
                    encoder.Frames.Add(BitmapFrame.Create(((FrameItem)item.DataContext).Image));
                    Progress.StartWork("Saving...", 0);
                    // A failed save is shown in a message box, and progress is completed either
                    // way.
                    try
                    {
                        using (FileStream fs = File.Create(fileName))
                        {
                            encoder.Save(fs);
                        }
                    }
                    catch(Exception ex)
                    {
                        MessageBox.Show(ex.Message, "LYTRO™ Compatible Viewer", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    Progress.Done();
                }
                e.Handled = true;
                return;
            }
            else if (e.Command == ImageBlockViewModelCommands.ExportAllFrames)
            {
                // Exports every frame as a JPEG into the chosen folder. A cancelled dialog leaves
                // the event unhandled.
                System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
                dialog.Description = "Choose a folder to export the frames to:";
                dialog.ShowNewFolderButton = true;

                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    Progress.StartWork("Exporting...", _frames.Count);

                    string folder = dialog.SelectedPath;
                    dialog.Dispose();
                    bool aborted = false;
                    for (int i = 0; i < _frames.Count; i++)
                    {
                        // A false result from SetProgress stops the export before the current
                        // frame.
                        if (!Progress.SetProgress(i)) break;

                        // Retry loop for one frame. Retry writes the same frame again, Abort ends
                        // the whole export, and Ignore moves on to the next frame.
                        while (true)
                        {
                            try
                            {
                                // The name combines index and details. For example, frame 3 of a
                                // refocus block becomes "Frame 3 (λ = 0.50).jpg".
                                string file = Path.Combine(folder, string.Format("Frame {0} ({1}).jpg", _frames[i].Index, _frames[i].Details));
                                string dir = Path.GetDirectoryName(file);
                                // Creates the target directory when it is missing, including any
                                // subfolder that the name implies.
                                if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);

                                JpegBitmapEncoder encoder = new JpegBitmapEncoder();
                                encoder.Frames.Add(BitmapFrame.Create(_frames[i].Image));
                                using (FileStream fs = File.Create(file))
                                {
                                    encoder.Save(fs);
                                }
                            }
                            catch (Exception exception)
                            {
                                System.Windows.Forms.DialogResult r = System.Windows.Forms.MessageBox.Show(exception.Message, "Export frame error", System.Windows.Forms.MessageBoxButtons.AbortRetryIgnore, System.Windows.Forms.MessageBoxIcon.Error);
                                if (r == System.Windows.Forms.DialogResult.Retry)
                                {
                                    continue;
                                }
                                else if (r == System.Windows.Forms.DialogResult.Abort)
                                {
                                    aborted = true;
                                    break;
                                }
                                else
                                {
                                    break;
                                }
                            }

                            // no error, break the cycle
                            break;

                        }

                        if (aborted) break;
                    }

                    Progress.Done();
                    return;
                }

                dialog.Dispose();
            }
            else base.OnCommandExecuted(sender, e);
        }

        public override void OnCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Both exports are enabled only when the command comes from a ListBoxItem.
            if (e.Command == ImageBlockViewModelCommands.ExportFrame || e.Command == ImageBlockViewModelCommands.ExportAllFrames)
            {
                e.CanExecute = (e.OriginalSource is ListBoxItem);
                e.Handled = true;

                return;
            }
            else base.OnCommandCanExecute(sender, e);
        }

        #endregion

        /// <summary>
        /// Holds item metadata in image block view model.
        /// </summary>
        public class FrameItem
        {
            /// <summary>
            /// Gets the position of the frame.
            /// </summary>
            public int Index { get; set; }
            
            /// <summary>
            /// Gets the image.
            /// </summary>
            public BitmapSource Image { get; set; }
            
            /// <summary>
            /// Gets the image viewmodel of the image.
            /// </summary>
            public ImageViewModel ImageViewModel { get; set; }
            
            /// <summary>
            /// Gets the description.
            /// </summary>
            public string Details { get; set; }

            /// <summary>
            /// Wraps the same bitmap in its own ImageViewModel. When details are null the label
            /// falls back to the index, so index 2 gives "Frame 2".
            /// </summary>
            public FrameItem(int index, BitmapSource image, string details)
            {
                this.Index = index;
                this.Image = image;
                this.ImageViewModel = new ImageViewModel() { Image = image };
                this.Details = details ?? "Frame " + index;
            }
        }
    }

   

    /// <summary>
    /// A view model for parallax images.
    /// </summary>
    public class ParallaxImageBlockViewModel : ImageBlockViewModel
    {
        #region ImageBlockViewModel members

        // Inherited.
        public override void Load(LightFieldComponent component, LightFieldPackage package)
        {
            // Metadata is used only when the parallax stack's block images reference this very
            // component. Otherwise frames decode without labels and with a progress total of 0.
            if (component == null) throw new ArgumentNullException("component");

            IEnumerable metadata = null;
            int total = 0;
            var master = LoadMaster(package);
            if (master != null && master.Picture != null)
            {
                PictureMetadata picture = new PictureMetadata(master.Picture);
                ParallaxStackAcceleration ps = picture.ParallaxStack;

                if (ps != null && ps.HasBlockImages && ps.BlockImages.Reference == component.Reference)
                {
                    metadata = ps.BlockImages;
                    total = ps.BlockImages.Count;
                }
            }

            // Registers the component so that changes to it reach OnDependencyInvalidated, which
            // reloads the block.
            AddDependency(component);

            RunAsyncCatched(Initialize, component, metadata, total);
        }

        protected override string GetMetadataDetails(object metadata)
        {
            var m = metadata as ParallaxStackAcceleration.BlockImage;
            if (m == null) return base.GetMetadataDetails(metadata);
            // Labels a frame with its two coordinates to two decimals, for example "X = 0.12, Y =
            // -0.50".
            return string.Format("X = {0:F2}, Y = {1:F2}", m.X, m.Y);
        }

        #endregion
    }

    /// <summary>
    /// A view model for refocus images.
    /// </summary>
    public class RefocusImageBlockViewModel : ImageBlockViewModel
    {
        #region ImageBlockViewModel members

        // Inherited.
        public override void Load(LightFieldComponent component, LightFieldPackage package)
        {
            // Mirrors the parallax load but reads the refocus stack. Metadata is used only when
            // its block images reference this component.
            if (component == null) throw new ArgumentNullException("component");

            IEnumerable metadata = null;
            int total = 0;
            var master = LoadMaster(package);
            if (master != null && master.Picture != null)
            {
                PictureMetadata picture = new PictureMetadata(master.Picture);
                RefocusStackAcceleration rs = picture.RefocusStack;

                if (rs != null && rs.HasBlockImages && rs.BlockImages.Reference == component.Reference)
                {
                    metadata = rs.BlockImages;
                    total = rs.BlockImages.Count;
                }
            }

            // Registers the component so that changes to it reload the block.
            AddDependency(component);
            RunAsyncCatched(Initialize, component, metadata, total);
        }

        protected override string GetMetadataDetails(object metadata)
        {
            var m = metadata as RefocusStackAcceleration.BlockImage;
            if (m == null) return base.GetMetadataDetails(metadata);
            // Labels a frame with its lambda to two decimals, for example "λ = 0.50".
            return string.Format("λ = {0:F2}", m.Lambda);
        }

        #endregion
    }
}
