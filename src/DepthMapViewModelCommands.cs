using System.Windows.Input;

namespace BrameTix.TheViewer
{
    /// <summary>
    /// Items for handling DepthMapViewModel commands.
    /// </summary>
    public static class DepthMapViewModelCommands
    {
        #region Fields & properties

        /// <summary>
        /// Routed commands are matched by reference, so handlers compare against this single shared
        /// instance.
        /// </summary>
        private static RoutedUICommand _exportCombined = new RoutedUICommand("ExportCombined", "ExportCombined", typeof(DepthMapViewModelCommands));

        /// <summary>
        /// Gets the RoutedUICommand for exporting combined image.
        /// </summary>
        public static RoutedUICommand ExportCombined { get { return DepthMapViewModelCommands._exportCombined; } }

        #endregion
    }
}
