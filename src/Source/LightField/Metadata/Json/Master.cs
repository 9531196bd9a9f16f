using System;
using ELTADEX.DravaRel.Text.Json;


namespace ELTADEX.Optics.LightField.Lytro.Metadata.Json
{
    /// <summary>
    ///   Represents the package metadata of a light field package, the JSON text of its first
    ///   metadata section.
    /// </summary>
    /// <remarks>
    ///   Every value is kept, also those that no property reads, so that <see cref="ToStringJson"/>
    ///   changes only what was set.
    /// </remarks>
    public class Master
    {
        /// <summary>
        ///   The root object of the metadata.
        /// </summary>
        private JsonValue _json;


        #region Public properties

        /// <summary>
        ///   Gets or sets the picture of the package, the "picture" object.
        /// </summary>
        /// <value>
        ///   The picture, or <c>null</c> when the package holds none.
        /// </value>
        public Picture Picture
        {
            get
            {
                JsonValue picture = _json["picture"];
                return picture != null && picture.Type == JsonTokenType.BeginObject ? new Picture(picture) : null;
            }
            set
            {
                _json["picture"] = value.Json;
            }
        }


        /// <summary>
        ///   Gets the files of a files package (a camera backup), the "files" array whose items
        ///   carry "name" and "dataRef".
        /// </summary>
        /// <value>
        ///   The array, or <c>null</c> when this is not a files package.
        /// </value>
        public JsonValue Files
        {
            get
            {
                JsonValue files = _json["files"];
                return files != null && files.Type == JsonTokenType.BeginArray ? files : null;
            }
        }

        #endregion


        #region Public methods

        /// <summary>
        ///   Loads the metadata from the specified JSON text.
        /// </summary>
        /// <param name="json">
        ///   The JSON text of the package metadata.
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


        /// <summary>
        ///   Returns the metadata as JSON text.
        /// </summary>
        /// <returns>
        ///   The JSON text of every value loaded, with the changes made since.
        /// </returns>
        public string ToStringJson()
        {
            return _json.ToString();
        }

        #endregion
    }
}
