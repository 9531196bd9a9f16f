using System;
using System.Windows;


namespace BrameTix.TheViewer
{
    public partial class FullScreenView : Window
    {
        #region Private data

        private Boolean _isDialog;  // Whether we are using ShowDialog or plain Show.
        private Boolean _closing;   // Dialog re-entrancy guard.

        #endregion

        #region Construction

        public FullScreenView()
            => InitializeComponent();

        #endregion

        #region Event handling

        /// <summary>Hides the base method to keep track of whether we are a dialog.</summary>
        public new Boolean? ShowDialog()
        {
            // This hides rather than overrides, so a call through a Window reference skips it and
            // leaves _isDialog false.
            _isDialog = true;
            return base.ShowDialog();
        }

        /// <summary>Common event handler to destroy ourself.</summary>
        private void Close(Object sender, EventArgs e)
        {
            if (_closing) return;
            _closing = true;
            // Setting DialogResult on a window not opened with ShowDialog throws in WPF, so
            // modeless windows call Close instead.
            if (_isDialog) DialogResult = false;
            else Close();
        }

        #endregion
    }
}
