using System;
using System.Threading;
using System.Windows;
using LytroCompatibleViewer;

namespace BrameTix.TheViewer
{
    /// <summary>
    /// The base view model of a component view.
    /// </summary>
    public abstract class ComponentViewModel : ComponentView
    {
        #region Dependency properties

        public static readonly DependencyPropertyKey HasContentPropertyKey = DependencyProperty.RegisterReadOnly("HasContent", typeof(bool), typeof(ComponentViewModel), new PropertyMetadata(false));
        public static readonly DependencyProperty HasContentProperty = HasContentPropertyKey.DependencyProperty;

        #endregion

        #region Properties

        /// <summary>
        /// Gets whether the view has (or was promised) some content to show.
        /// </summary>
        public bool HasContent
        {
            get { return (bool)GetValue(HasContentProperty); }
            private set { SetValue(HasContentPropertyKey, value); }
        }

        /// <summary>
        /// Gets the name of the view.
        /// </summary>
        public virtual string Name
        {
            get { return GetType().Name; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Tells the view that it has content to show, before the content is loaded.
        /// </summary>
        public void PromiseContent()
        {
            HasContent = true;
        }

        /// <summary>
        /// Makes the view report its work through the progress of another view.
        /// </summary>
        /// <param name="progress">The progress to share.</param>
        public void UseProgress(ViewProgress progress)
        {
            _progress = progress;
        }

        /// <summary>
        /// Runs the work on a background thread; an exception ends the work with an error in <see cref="ComponentView.Progress"/>.
        /// </summary>
        /// <param name="start">The work.</param>
        /// <param name="args">The arguments of the work (see <see cref="ComponentView.Arg{T}"/>).</param>
        protected void RunAsyncCatched(ParameterizedThreadStart start, params object[] args)
        {
            RunAsync(parameters =>
            {
                try
                {
                    start(parameters);
                }
                catch (Exception e)
                {
                    Progress.DoneWithError(e);
                }
            }, args);
        }

        #endregion

        #region Property callbacks

        /// <summary>
        /// Saves the old value of an undoable property as an undo hint.
        /// </summary>
        protected static void OnUndoablePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ComponentViewModel)d).SaveUndoHint(Tuple.Create(e.Property, e.OldValue));
        }

        /// <summary>
        /// Makes <see cref="HasContent"/> follow a property holding the content of the view.
        /// </summary>
        protected static void OnContentCriticalPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ComponentViewModel)d).HasContent = (e.NewValue != null);
        }

        // Inherited.
        protected override void OnUndoRequested(object undoHint)
        {
            var hint = undoHint as Tuple<DependencyProperty, object>;
            if (hint != null)
            {
                SetValue(hint.Item1, hint.Item2);
            }
        }

        #endregion
    }
}
