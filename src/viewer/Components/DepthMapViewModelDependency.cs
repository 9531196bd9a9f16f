using ELTADEX.Optics.LightField.Lytro.IO;
using ELTADEX.Optics.LightField.Lytro.Metadata;
using LytroCompatibleViewer;

namespace BrameTix.TheViewer
{
    /// <summary>
    /// A dependency of <see cref="DepthMapViewModel"/> on the depth map described by the metadata of a package;
    /// it tells what changed when the metadata are invalidated.
    /// </summary>
    public class DepthMapViewModelDependency : PackageDependency
    {
        private DepthMapAcceleration _depthMap;
        private bool _dimensionsChanged;
        private bool _depthReferenceChanged;
        private bool _confidenceReferenceChanged;

        public DepthMapViewModelDependency(ComponentView owner, LightFieldPackage package)
            : base(owner, package)
        {
            _depthMap = ReadDepthMap();
        }

        #region Properties

        /// <summary>
        /// Gets the depth map as last read from the metadata (null when none).
        /// </summary>
        public DepthMapAcceleration DepthMap
        {
            get { return _depthMap; }
        }

        /// <summary>
        /// Gets whether the last refresh changed the dimensions of the map (or added or removed the map).
        /// </summary>
        public bool DimensionsChanged
        {
            get { return _dimensionsChanged; }
        }

        /// <summary>
        /// Gets whether the last refresh changed the reference of the depth map component.
        /// </summary>
        public bool DepthReferenceChanged
        {
            get { return _depthReferenceChanged; }
        }

        /// <summary>
        /// Gets whether the last refresh changed the reference of the confidence map component.
        /// </summary>
        public bool ConfidenceReferenceChanged
        {
            get { return _confidenceReferenceChanged; }
        }

        #endregion

        // Inherited.
        protected override void Refresh()
        {
            var previous = _depthMap;
            _depthMap = ReadDepthMap();

            if (previous == null || _depthMap == null)
            {
                _dimensionsChanged = (previous != _depthMap);
                _depthReferenceChanged = _dimensionsChanged;
                _confidenceReferenceChanged = _dimensionsChanged;
            }
            else
            {
                _dimensionsChanged = previous.Width != _depthMap.Width || previous.Height != _depthMap.Height;
                _depthReferenceChanged = previous.DepthMapReference != _depthMap.DepthMapReference;
                _confidenceReferenceChanged = previous.ConfidenceMapReference != _depthMap.ConfidenceMapReference;
            }
        }

        private DepthMapAcceleration ReadDepthMap()
        {
            var picture = ReadPicture();
            return picture != null ? picture.DepthMap : null;
        }
    }
}
