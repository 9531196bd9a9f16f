using System;
using ELTADEX.DravaRel.Text.Json;


namespace ELTADEX.Optics.LightField.Lytro.Metadata.Json
{
    /// <summary>
    ///   Represents the "picture" object of the package metadata with all its values.
    /// </summary>
    /// <remarks>
    ///   <see cref="ELTADEX.Optics.LightField.Lytro.Metadata.PictureMetadata"/> reads and changes the values.
    /// </remarks>
    public class Picture
    {
        /// <summary>
        ///   The "picture" object.
        /// </summary>
        private readonly JsonValue _json;


        /// <summary>
        ///   Gets the "picture" object.
        /// </summary>
        internal JsonValue Json
        {
            get
            {
                return _json;
            }
        }


        /// <summary>
        ///   Initializes a new <see cref="Picture"/> instance.
        /// </summary>
        /// <param name="json">
        ///   The "picture" object.
        /// </param>
        internal Picture(JsonValue json)
        {
            _json = json;
        }
    }
}
