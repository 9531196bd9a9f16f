using System;
using ELTADEX.DravaRel.Text.Json;


namespace ELTADEX.Optics.LightField.Lytro.Metadata.Json
{
    /// <summary>
    ///   Represents the "camera" object of frame metadata or of private metadata.
    /// </summary>
    public class Camera
    {
        /// <summary>
        ///   The "camera" object.
        /// </summary>
        private readonly JsonValue _json;


        #region Public properties

        /// <summary>
        ///   Gets the maker of the camera, or <c>null</c>; frame metadata holds it.
        /// </summary>
        public string Make
        {
            get
            {
                return _json.GetString("make");
            }
        }


        /// <summary>
        ///   Gets the model of the camera, or <c>null</c>; frame metadata holds it.
        /// </summary>
        public string Model
        {
            get
            {
                return _json.GetString("model");
            }
        }


        /// <summary>
        ///   Gets the serial number of the camera, or <c>null</c>; private metadata holds it.
        /// </summary>
        public string SerialNumber
        {
            get
            {
                return _json.GetString("serialNumber");
            }
        }

        #endregion


        /// <summary>
        ///   Initializes a new <see cref="Camera"/> instance.
        /// </summary>
        /// <param name="json">
        ///   The "camera" object.
        /// </param>
        internal Camera(JsonValue json)
        {
            _json = json;
        }
    }
}
