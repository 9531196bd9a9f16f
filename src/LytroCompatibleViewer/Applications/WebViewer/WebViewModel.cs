using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using ELTADEX.DravaRel.Text.Json;
using ELTADEX.Optics.LightField.Lytro.IO;
using ELTADEX.Optics.LightField.Lytro.Metadata;
using LytroCompatibleViewer;

namespace BrameTix.TheViewer
{
    /// <summary>
    /// Container of the refocus, parallax and cross-eye panels for one picture. The panels load
    /// their data only when selected.
    /// </summary>
    public class WebViewModel : ComponentMultipleViewModel
    {
        #region ----- M E M B E R S  F I E L D S -----
        /// <summary>
        /// The <see cref="LightFieldPackage" /> that is backing this view model.
        /// </summary>
        private LightFieldPackage _package = null;

        /// <summary>
        /// The <see cref="PictureMetadata" /> that is backing this view model.
        /// </summary>
        private PictureMetadata _pictureMetadata = null;

        private RefocusWebViewModel _refocusView = null;

        /// <summary>
        /// The <see cref="ParallaxWebViewModel" /> used to display the parallax shift
        /// for a <see cref="WebViewModel" />.
        /// </summary>
        private ParallaxWebViewModel _parallaxView = null;

        /// <summary>
        /// The <see cref="CrossEyeWebViewModel" /> used to display the cross eye view
        /// for a <see cref="WebViewModel" />.
        /// </summary>
        private CrossEyeWebViewModel _crossEyeView = null;

        private WebViewModelDependency _viewDependency = null;
        #endregion

        #region ----- D E P E N D E N C Y   P R O P E R T I E S -----
        /// <summary>
        /// Dependency property for <see cref="WebViewModel.IsFavorite" />.
        /// </summary>
        public static readonly DependencyProperty IsFavoriteProperty =
            DependencyProperty.Register(
                "IsFavorite",
                typeof(bool),
                typeof(WebViewModel),
                new UIPropertyMetadata(false, OnUndoablePropertyChanged));
        #endregion

        #region ----- P R O P E R T I E S -----
        /// <summary>
        /// Gets or sets if this image is a favorite.
        /// </summary>
        public bool IsFavorite {
            get { return (bool)GetValue(IsFavoriteProperty); }
            set { SetValue(IsFavoriteProperty, value); }
        }

        /// <summary>
        /// Gets a view model for working with this image as a refocus panel.
        /// </summary>
        public RefocusWebViewModel RefocusView {
            get { return _refocusView; }
        }

        /// <summary>
        /// Gets a view model for working with this image as a parallax panel.
        /// </summary>
        public ParallaxWebViewModel ParallaxView {
            get { return _parallaxView; }
        }

        /// <summary>
        /// Gets a view model for working with this image as a cross eye panel.
        /// </summary>
        public CrossEyeWebViewModel CrossEyeView {
            get { return _crossEyeView; }
        }
        #endregion

        #region ----- C / T O R -----
        /// <summary>
        /// Initializes a new instance of the <see cref="WebViewModel" /> class.
        /// </summary>
        public WebViewModel()
        {
            SubViewModelsInternal.Add(_refocusView = new RefocusWebViewModel());
            SubViewModelsInternal.Add(_parallaxView = new ParallaxWebViewModel());
            SubViewModelsInternal.Add(_crossEyeView = new CrossEyeWebViewModel());

            // The cross-eye view shares the parallax progress. Its images are bound to the
            // parallax extreme shift images, so it has nothing of its own to load.
            _crossEyeView.UseProgress(_parallaxView.Progress);

            BindingOperations.SetBinding(_crossEyeView, CrossEyeWebViewModel.LeftImageProperty, new Binding("LeftMostShiftImage") { Source = _parallaxView });
            BindingOperations.SetBinding(_crossEyeView, CrossEyeWebViewModel.RightImageProperty, new Binding("RightMostShiftImage") { Source = _parallaxView });
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WebViewModel" /> class
        /// with a given <see cref="LightFieldPackage" />.
        /// </summary>
        /// <param name="package">the <see cref="LightFieldPackage" /> to do work with</param>
        public WebViewModel(LightFieldPackage package) : this()
        {
            // Load does not read the component argument, so the package is passed for both.
            Load(package, package);
        }
        #endregion

        #region ----- M E T H O D S -----
        /// <summary>
        /// Loads light field image web metadata from a given <see cref="LightFieldComponent" />
        /// and <see cref="LightFieldPackage" />.
        /// </summary>
        /// <param name="component">the <see cref="LightFieldComponent" /> to load</param>
        /// <param name="package">the <see cref="LightFieldPackage" /> to do work with</param>
        public override void Load(LightFieldComponent component, LightFieldPackage package)
        {
            if (package == null)
            {
                throw new ArgumentNullException("package");
            }

            _package = package;

            var master = LoadMaster(package);
            if ((master != null) && (master.Picture != null))
            {
                _pictureMetadata = new PictureMetadata(master.Picture);

                // This only sets the favourite flag and promises content. The panels decode when
                // they are selected.
                Load(_package, _pictureMetadata);

                RemoveDependency(_viewDependency);

                // The dependency keeps the starred flag and default lambda as read from the file.
                // The default lambda is null when there is no refocus stack.
                AddDependency<WebViewModelDependency>(
                    _viewDependency = new WebViewModelDependency(
                        this, package, _pictureMetadata.IsStarred,
                        (_pictureMetadata.RefocusStack != null ? (double?)_pictureMetadata.RefocusStack.DefaultLambda : null)));
            }
        }

        /// <summary>
        /// Loads light field image web metadata from a given <see cref="PictureMetadata" />
        /// and <see cref="LightFieldPackage" />.
        /// </summary>
        /// <param name="package">the <see cref="LightFieldPackage" /> to do work with</param>
        /// <param name="pictureMetadata">the <see cref="PictureMetadata" /> to load</param>
        public void Load(LightFieldPackage package, PictureMetadata pictureMetadata)
        {
            if (pictureMetadata != null)
            {
                _pictureMetadata = pictureMetadata;

                IsFavorite = pictureMetadata.IsStarred;
                ClearUndoHints();

                if (pictureMetadata.RefocusStack != null)
                {
                    if (pictureMetadata.RefocusStack.HasImages || pictureMetadata.RefocusStack.HasBlockImages)
                    {
                        // Content is promised only when the stack actually lists images.
                        _refocusView.PromiseContent();
                    }
                }
                if (pictureMetadata.ParallaxStack != null)
                {
                    if (pictureMetadata.ParallaxStack.HasImages || pictureMetadata.ParallaxStack.HasBlockImages)
                    {
                        _parallaxView.PromiseContent();

                        // Promised together with parallax, because its images come from the
                        // parallax view.
                        _crossEyeView.PromiseContent();
                    }
                }
            }
        }

        protected override void OnSelectedSubViewModelChanged()
        {
            if (_pictureMetadata != null)
            {
                if (SelectedSubViewModel == _refocusView)
                {
                    // Selecting the panel repeatedly is cheap, because the refocus Load returns
                    // early for the same package and metadata.
                    _refocusView.Load(_package, _pictureMetadata);
                }
                else if ((SelectedSubViewModel == _parallaxView) || (SelectedSubViewModel == _crossEyeView))
                {
                    // The cross-eye panel is filled by loading the parallax panel.
                    _parallaxView.Load(_package, _pictureMetadata);
                }
            }
        }

        /// <summary>
        /// Saves the changed light field image web metadata to a given <see cref="LightFieldComponent" />
        /// and <see cref="LightFieldPackage" />.
        /// </summary>
        /// <param name="component">the <see cref="LightFieldComponent" /> to load</param>
        /// <param name="package">the <see cref="LightFieldPackage" /> to do work with</param>
        public override void Save(LightFieldComponent component, LightFieldPackage package)
        {
            if ((package != null) && (_pictureMetadata != null))
            {
                // Nothing is written unless the default lambda or the favourite flag differs from
                // the metadata. The doubles are compared exactly.
                if (((_pictureMetadata.RefocusStack != null) && (_pictureMetadata.RefocusStack.DefaultLambda != _refocusView.DefaultLambda)) ||
                    (_pictureMetadata.IsStarred != IsFavorite))
                {
                    Progress.StartWork("Saving...", 0);

                    _pictureMetadata.IsStarred =
                        IsFavorite;
                    if (_pictureMetadata.RefocusStack != null)
                    {
                        _pictureMetadata.RefocusStack.DefaultLambda =
                            _refocusView.DefaultLambda;
                    }

                    var metadataComponent =
                        package.GetMetadata().FirstOrDefault();

                    // The existing metadata JSON is parsed and only its Picture part is replaced,
                    // so other fields are written back as they were.
                    var master = new ELTADEX.Optics.LightField.Lytro.Metadata.Json.Master();
                    master.LoadFromJson(
                        metadataComponent.GetDataAsString());

                    master.Picture =
                        _pictureMetadata.JsonPicture;

                    metadataComponent.Data =
                        metadataComponent.Encoding.GetBytes(master.ToStringJson());

                    InvalidateComponent(metadataComponent);

                    Progress.Done();
                }
            }
        }

        /// <summary>
        /// Is called when a dependency was invalidated.
        /// </summary>
        /// <param name="dependency">the <see cref="ComponentDependency" /> that was invalidated</param>
        public override void OnDependencyInvalidated(ComponentDependency dependency)
        {
            if (dependency == _viewDependency)
            {
                // A null value means the dependency does not carry that setting, and the current
                // value stays.
                if (_viewDependency.DefaultLambda != null)
                {
                    _refocusView.DefaultLambda = _viewDependency.DefaultLambda.Value;
                }
                if (_viewDependency.IsStarred != null)
                {
                    IsFavorite = _viewDependency.IsStarred.Value;
                }
            }
        }
        #endregion
    }
}
