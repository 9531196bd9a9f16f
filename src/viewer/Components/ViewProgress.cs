using System;
using System.ComponentModel;

namespace LytroCompatibleViewer
{
    /// <summary>
    /// The progress of the work a view does (mostly on a background thread); bindable from the view templates.
    /// </summary>
    public class ViewProgress : INotifyPropertyChanged
    {
        private bool _isWorking;
        private string _message;
        private int _value;
        private int _total;
        private string _error;

        public event PropertyChangedEventHandler PropertyChanged;

        #region Properties

        /// <summary>
        /// Gets whether a work is going on.
        /// </summary>
        public bool IsWorking
        {
            get { return _isWorking; }
            private set { _isWorking = value; OnPropertyChanged("IsWorking"); }
        }

        /// <summary>
        /// Gets the description of the current work.
        /// </summary>
        public string Message
        {
            get { return _message; }
            private set { _message = value; OnPropertyChanged("Message"); }
        }

        /// <summary>
        /// Gets how much of the current work is done.
        /// </summary>
        public int Value
        {
            get { return _value; }
            private set { _value = value; OnPropertyChanged("Value"); }
        }

        /// <summary>
        /// Gets the total amount of the current work (0 when not known).
        /// </summary>
        public int Total
        {
            get { return _total; }
            private set { _total = value; OnPropertyChanged("Total"); }
        }

        /// <summary>
        /// Gets the message of the error the work ended with (null when none).
        /// </summary>
        public string Error
        {
            get { return _error; }
            private set { _error = value; OnPropertyChanged("Error"); }
        }

        #endregion

        #region Work

        /// <summary>
        /// Starts a new work.
        /// </summary>
        /// <param name="message">The description of the work.</param>
        /// <param name="total">The total amount of the work (0 when not known).</param>
        public void StartWork(string message, int total)
        {
            this.Message = message;
            this.Total = total;
            this.Value = 0;
            this.IsWorking = true;
        }

        /// <summary>
        /// Reports how much of the work is done.
        /// </summary>
        /// <param name="value">The amount of the work done.</param>
        /// <returns>false once the work has ended (the caller should stop), otherwise true.</returns>
        public bool SetProgress(int value)
        {
            if (!_isWorking)
                return false;

            this.Value = value;
            return true;
        }

        /// <summary>
        /// Ends the work.
        /// </summary>
        public void Done()
        {
            this.IsWorking = false;
        }

        /// <summary>
        /// Ends the work with an error; the error stays reported.
        /// </summary>
        /// <param name="error">The error.</param>
        public void DoneWithError(Exception error)
        {
            this.Error = error.Message;
            this.IsWorking = false;
        }

        #endregion

        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
