using System;


namespace ELTADEX.DravaRel.Text.Json
{
    /// <summary>
    ///   Specifies the type of a <see cref="JsonToken"/>.
    /// </summary>
    public enum JsonTokenType
    {
        /// <summary>
        ///   The left curly bracket, which begins an object.
        /// </summary>
        BeginObject,

        /// <summary>
        ///   The right curly bracket, which ends an object.
        /// </summary>
        EndObject,

        /// <summary>
        ///   The left square bracket, which begins an array.
        /// </summary>
        BeginArray,

        /// <summary>
        ///   The right square bracket, which ends an array.
        /// </summary>
        EndArray,

        /// <summary>
        ///   The colon, which separates a name from its value.
        /// </summary>
        NameSeparator,

        /// <summary>
        ///   The comma, which separates values.
        /// </summary>
        ValueSeparator,

        /// <summary>
        ///   A string including its quotation marks.
        /// </summary>
        String,

        /// <summary>
        ///   A number.
        /// </summary>
        Number,

        /// <summary>
        ///   The literal <c>true</c>.
        /// </summary>
        True,

        /// <summary>
        ///   The literal <c>false</c>.
        /// </summary>
        False,

        /// <summary>
        ///   The literal <c>null</c>.
        /// </summary>
        Null,

        /// <summary>
        ///   An error found in the input string; see <see cref="JsonErrorToken"/>.
        /// </summary>
        Error
    }
}
