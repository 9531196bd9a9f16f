/*
 * Reads the camera's make, model and serial number and the three component references of the
 * picture's frame from a package's metadata. Load finds the master, takes the frame from its
 * picture entry and stores the frame's references. It then loads the referenced frame metadata and
 * private metadata through LoadFrameMetadata. The fields are filled only by Load; the properties
 * just expose them.
 */
using System;
using System.Linq;
using ELTADEX.Optics.LightField.Lytro.IO;
using ELTADEX.Optics.LightField.Lytro.Metadata;
using ELTADEX.Optics.LightField.Lytro.Metadata.Json;


namespace LytroCompatibleViewer
{
	public class FieldView : ComponentView
	{
        // the camera
        private string _make;
        private string _model;
        private string _serialNumber;

        // the frame's components
        private string _imageReference;
        private string _metadataReference;
        private string _privateMetadataReference;

        public string Make { get { return _make; } }
        public string Model { get { return _model; } }
        public string SerialNumber { get { return _serialNumber; } }

        public string ImageReference { get { return _imageReference; } }
        public string MetadataReference { get { return _metadataReference; } }
        public string PrivateMetadataReference { get { return _privateMetadataReference; } }

        /// <summary>
        /// Only the package is used. A missing master, picture or frame ends Load early and leaves
        /// all six fields unchanged.
        /// </summary>
        public override void Load(LightFieldComponent component, LightFieldPackage package)
        {
            if (package == null) throw new ArgumentNullException("package");

            Master master = LoadMaster(package);
            if (master == null || master.Picture == null)
                return;

            var frame = new PictureMetadata(master.Picture).Frame;
            if (frame == null)
                return;

            _imageReference = frame.ImageReference;
            _metadataReference = frame.MetadataReference;
            _privateMetadataReference = frame.PrivateMetadataReference;

            // make and model from the frame metadata, serial number from the private metadata
            FrameMetadata metadata = LoadFrameMetadata(package, _metadataReference);
            // Make and model are set only when this metadata has a camera section; otherwise they
            // keep their earlier values.
            if (metadata != null && metadata.Camera != null)
            {
                _make = metadata.Camera.Make;
                _model = metadata.Camera.Model;
            }

            metadata = LoadFrameMetadata(package, _privateMetadataReference);
            if (metadata != null && metadata.Camera != null)
            {
                _serialNumber = metadata.Camera.SerialNumber;
            }
        }

        /// <summary>
        /// Returns null when no component has the reference; otherwise parses the first matching
        /// component's text as JSON into a new FrameMetadata.
        /// </summary>
        private static FrameMetadata LoadFrameMetadata(LightFieldPackage package, string reference)
        {
            LightFieldComponent component = package.GetComponent(reference).FirstOrDefault();
            if (component == null)
                return null;

            var metadata = new FrameMetadata();
            metadata.LoadFromJson(component.GetDataAsString());

            return metadata;
        }
	}
}
