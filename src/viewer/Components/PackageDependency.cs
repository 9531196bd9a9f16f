using System.Linq;
using ELTADEX.Optics.LightField.Lytro.IO;
using ELTADEX.Optics.LightField.Lytro.Metadata;
using ELTADEX.Optics.LightField.Lytro.Metadata.Json;
using LytroCompatibleViewer;

namespace BrameTix.TheViewer
{
    /// <summary>
    /// A dependency of a view on the metadata of a package; it reads the metadata again when they are invalidated.
    /// </summary>
    public abstract class PackageDependency : ComponentDependency
    {
        private readonly LightFieldPackage _package;

        /// <summary>
        /// Initializes a new instance of the PackageDependency class.
        /// </summary>
        /// <param name="owner">The view that depends on the package.</param>
        /// <param name="package">The package whose metadata the view depends on.</param>
        protected PackageDependency(ComponentView owner, LightFieldPackage package)
            : base(owner, package.GetMetadata().FirstOrDefault())
        {
            _package = package;
        }

        /// <summary>
        /// Gets the package.
        /// </summary>
        public LightFieldPackage Package
        {
            get { return _package; }
        }

        /// <summary>
        /// Reads the picture metadata from the metadata component.
        /// </summary>
        /// <returns>The picture metadata, or null when the package has none.</returns>
        protected PictureMetadata ReadPicture()
        {
            if (Component == null || Component.Length < 1)
                return null;

            var master = new Master();
            master.LoadFromJson(Component.GetDataAsString());

            return master.Picture != null ? new PictureMetadata(master.Picture) : null;
        }
    }
}
