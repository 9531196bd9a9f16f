using System.Windows.Input;

namespace BrameTix.TheViewer
{
    /// <summary>
    /// Items for handling ImageBlockViewModel commands.
    /// </summary>
    public static class ImageBlockViewModelCommands
    {
        /// <summary>
        /// The first argument is the text shown to the user, the second is the command name, and
        /// the owner type is this class.
        /// </summary>
        private static RoutedUICommand _exportAll = new RoutedUICommand("Export all frames", "ExportAllFrames", typeof(ImageBlockViewModelCommands));

        /// <summary>
        /// Handlers compare against this shared instance by reference.
        /// </summary>
        private static RoutedUICommand _export = new RoutedUICommand("Export frame", "ExportFrame", typeof(ImageBlockViewModelCommands));

        /// <summary>
        /// Gets the RoutedUICommand for exporting all frames.
        /// </summary>
        public static RoutedUICommand ExportAllFrames { get { return ImageBlockViewModelCommands._exportAll; } }

        /// <summary>
        /// Gets the RoutedUICommand for exporting frame.
        /// </summary>
        public static RoutedUICommand ExportFrame { get { return ImageBlockViewModelCommands._export; } }
    }
}
