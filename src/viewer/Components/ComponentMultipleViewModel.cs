using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace BrameTix.TheViewer
{
    /// <summary>
    /// The base view model of a component view made of several sub views, one of them selected.
    /// </summary>
    public abstract class ComponentMultipleViewModel : ComponentViewModel
    {
        #region Dependency properties

        public static readonly DependencyProperty SelectedSubViewModelProperty = DependencyProperty.Register("SelectedSubViewModel", typeof(ComponentViewModel), typeof(ComponentMultipleViewModel), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedSubViewModelPropertyChanged));

        #endregion

        #region Member variables

        private ObservableCollection<ComponentViewModel> _subViewModels;
        private ReadOnlyObservableCollection<ComponentViewModel> _readOnlySubViewModels;

        #endregion

        #region Constructors

        protected ComponentMultipleViewModel()
        {
            _subViewModels = new ObservableCollection<ComponentViewModel>();
            _readOnlySubViewModels = new ReadOnlyObservableCollection<ComponentViewModel>(_subViewModels);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the sub views.
        /// </summary>
        public ReadOnlyObservableCollection<ComponentViewModel> SubViewModels
        {
            get { return _readOnlySubViewModels; }
        }

        /// <summary>
        /// Gets or sets the selected sub view.
        /// </summary>
        public ComponentViewModel SelectedSubViewModel
        {
            get { return (ComponentViewModel)GetValue(SelectedSubViewModelProperty); }
            set { SetValue(SelectedSubViewModelProperty, value); }
        }

        /// <summary>
        /// Gets the sub views for the derived view to fill.
        /// </summary>
        protected ObservableCollection<ComponentViewModel> SubViewModelsInternal
        {
            get { return _subViewModels; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Is called when another sub view was selected.
        /// </summary>
        protected virtual void OnSelectedSubViewModelChanged()
        {
            // nothing to load by default
        }

        private static void OnSelectedSubViewModelPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ComponentMultipleViewModel)d).OnSelectedSubViewModelChanged();
        }

        #endregion

        #region ComponentView members

        /// <summary>
        /// Gets whether the view or one of its sub views has unsaved changes.
        /// </summary>
        public override bool IsSavePending
        {
            get { return base.IsSavePending || _subViewModels.Any(s => s.IsSavePending); }
        }

        /// <summary>
        /// Executes a command of the view, otherwise of the selected sub view.
        /// </summary>
        public override void OnCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            base.OnCommandExecuted(sender, e);
            if (!e.Handled && SelectedSubViewModel != null)
            {
                SelectedSubViewModel.OnCommandExecuted(sender, e);
            }
        }

        /// <summary>
        /// Tells whether a command of the view, otherwise of the selected sub view, can execute.
        /// </summary>
        public override void OnCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            base.OnCommandCanExecute(sender, e);
            if (!e.CanExecute && SelectedSubViewModel != null)
            {
                SelectedSubViewModel.OnCommandCanExecute(sender, e);
            }
        }

        #endregion
    }
}
