using System;
using ELTADEX.DravaRel.Text.Json;


namespace ELTADEX.Optics.LightField.Lytro.Metadata.Json
{
    /// <summary>
    ///   Represents the metadata of a frame, or the private metadata of a frame, the JSON text of
    ///   the components that the frame refers to.
    /// </summary>
    public class FrameMetadata
    {
        /// <summary>
        ///   The root object of the metadata.
        /// </summary>
        private JsonValue _json;


        /// <summary>
        ///   Gets the camera that took the frame.
        /// </summary>
        /// <value>
        ///   The "camera" object, or <c>null</c> when there is none.
        /// </value>
        public Camera Camera
        {
            get
            {
                JsonValue camera = _json["camera"];
                return camera != null ? new Camera(camera) : null;
            }
        }


        /// <summary>
        ///   Loads the metadata from the specified JSON text.
        /// </summary>
        /// <param name="json">
        ///   The JSON text of the frame metadata or of the private metadata.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///   <paramref name="json"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="FormatException">
        ///   <paramref name="json"/> is not well formed; the message gives the index of the error.
        /// </exception>
        public void LoadFromJson(string json)
        {
            _json = JsonValue.Parse(json);
        }
    }
}
