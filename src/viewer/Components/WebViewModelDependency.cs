using ELTADEX.Optics.LightField.Lytro.IO;
using LytroCompatibleViewer;

namespace BrameTix.TheViewer
{
    /// <summary>
    /// A dependency of <see cref="WebViewModel"/> on the favourite flag and the default lambda in the metadata
    /// of a package; it tells the new values when the metadata are invalidated.
    /// </summary>
    public class WebViewModelDependency : PackageDependency
    {
        /// <summary>
        /// The last values seen; each refresh compares the metadata against these.
        /// </summary>
        private bool _starred;
        private double? _defaultLambda;

        private bool? _changedStarred;
        private double? _changedDefaultLambda;

        /// <summary>
        /// Initializes a new instance of the WebViewModelDependency class.
        /// </summary>
        /// <param name="owner">The view that depends on the package.</param>
        /// <param name="package">The package.</param>
        /// <param name="starred">The favourite flag the view shows.</param>
        /// <param name="defaultLambda">The default lambda the view shows (null when the package has no refocus stack).</param>
        public WebViewModelDependency(ComponentView owner, LightFieldPackage package, bool starred, double? defaultLambda)
            : base(owner, package)
        {
            _starred = starred;
            _defaultLambda = defaultLambda;
        }

        #region Properties

        /// <summary>
        /// Gets the new favourite flag when the last refresh changed it, otherwise null.
        /// </summary>
        public bool? IsStarred
        {
            get { return _changedStarred; }
        }

        /// <summary>
        /// Gets the new default lambda when the last refresh changed it, otherwise null.
        /// </summary>
        public double? DefaultLambda
        {
            get { return _changedDefaultLambda; }
        }

        #endregion

        // Inherited.
        protected override void Refresh()
        {
            // A change is reported for one refresh only; a refresh that finds nothing new leaves
            // both null.
            _changedStarred = null;
            _changedDefaultLambda = null;

            var picture = ReadPicture();
            // When the picture can't be read, nothing is reported and the stored values stay, so
            // the next readable refresh compares against them.
            if (picture == null)
                return;

            var starred = picture.IsStarred;
            if (starred != _starred)
            {
                _changedStarred = starred;
                _starred = starred;
            }

            // A package without a refocus stack counts as a null default lambda.
            var defaultLambda = picture.RefocusStack != null ? (double?)picture.RefocusStack.DefaultLambda : null;
            if (defaultLambda != _defaultLambda)
            {
                _changedDefaultLambda = defaultLambda;
                _defaultLambda = defaultLambda;
            }
        }
    }
}
