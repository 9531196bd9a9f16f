using ELTADEX.Optics.LightField.Lytro.IO;
using ELTADEX.Optics.LightField.Lytro.Metadata;
using LytroCompatibleViewer;

namespace BrameTix.TheViewer
{
    /// <summary>
    /// A dependency of a view on the refocus stack of a package.
    /// </summary>
    public abstract class RefocusStackDependency : PackageDependency
    {
        private RefocusStackAcceleration _stack;

        protected RefocusStackDependency(ComponentView owner, LightFieldPackage package)
            : base(owner, package)
        {
            Refresh();
        }

        /// <summary>
        /// Gets the refocus stack as last read from the metadata (null when none).
        /// </summary>
        public RefocusStackAcceleration Stack
        {
            get { return _stack; }
        }

        // Inherited.
        protected override void Refresh()
        {
            var picture = ReadPicture();
            _stack = picture != null ? picture.RefocusStack : null;
        }
    }

    /// <summary>
    /// A dependency of a view on the lookup table described by the refocus stack of a package.
    /// </summary>
    public class LookupTableDependency : RefocusStackDependency
    {
        public LookupTableDependency(ComponentView owner, LightFieldPackage package)
            : base(owner, package)
        {
        }
    }

    /// <summary>
    /// A dependency of a view on the images described by the refocus stack of a package.
    /// </summary>
    public class StackedFocusImagesDependency : RefocusStackDependency
    {
        public StackedFocusImagesDependency(ComponentView owner, LightFieldPackage package)
            : base(owner, package)
        {
        }
    }

    /// <summary>
    /// A dependency of a view on one image of a refocus stack.
    /// </summary>
    public class StackedFocusImageDependency : ComponentDependency
    {
        private readonly double _lambda;

        public StackedFocusImageDependency(ComponentView owner, LightFieldComponent component, double lambda)
            : base(owner, component)
        {
            _lambda = lambda;
        }

        /// <summary>
        /// Gets the lambda the image is focused at.
        /// </summary>
        public double Lambda
        {
            get { return _lambda; }
        }
    }
}
