using System;


namespace ELTADEX.DravaRel.Text.Json
{
    /// <summary>
    ///   Describes a substring of a JavaScript Object Notation (JSON) string.
    /// </summary>
    public class JsonToken : TextToken
    {
        /// <summary>
        ///   The type of the token.
        /// </summary>
        private readonly JsonTokenType _type;


        /// <summary>
        ///   Gets the token’s type.
        /// </summary>
        public JsonTokenType Type
        {
            get
            {
                return _type;
            }
        }


        /// <summary>
        ///   Returns a JSON token of the specified type, which describes the specified
        ///   substring.
        /// </summary>
        /// <param name="startIndex">
        ///   The starting index of a substring in an input string.
        /// </param>
        /// <param name="length">
        ///   The length of the substring, greater than or equal to 0.
        /// </param>
        /// <param name="type">
        ///   The type of the JSON token.
        /// </param>
        public static JsonToken FromLength(int startIndex, int length, JsonTokenType type)
        {
            // A negative length is rejected by the TextToken constructor with
            // ArgumentOutOfRangeException.
            return new JsonToken(startIndex, length, type);
        }


        /// <summary>
        ///   Returns a JSON token of the specified type, which describes the specified
        ///   substring.
        /// </summary>
        /// <param name="startIndex">
        ///   The starting index of a substring in an input string.
        /// </param>
        /// <param name="endIndex">
        ///   The index of the first character not in the substring; should be greater
        ///   than <paramref name="startIndex"/>.
        /// </param>
        /// <param name="type">
        ///   The type of the JSON token.
        /// </param>
        public static JsonToken FromIndices(int startIndex, int endIndex, JsonTokenType type)
        {
            // The end index is exclusive: start 3 and end 7 give length 4. An equal end gives an
            // empty token. An end below the start gives a negative length, which the base
            // constructor rejects.
            return new JsonToken(startIndex, endIndex - startIndex, type);
        }


        /// <summary>
        ///   Initializes a new <see cref="JsonToken"/> instance.
        /// </summary>
        /// <param name="startIndex">
        ///   The starting index of a substring in an input string.
        /// </param>
        /// <param name="length">
        ///   The length of the substring.
        /// </param>
        /// <param name="type">
        ///   The type of the JSON token.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">
        ///   <paramref name="startIndex"/> is negative.
        ///   –or–
        ///   <paramref name="length"/> is negative.
        /// </exception>
        internal JsonToken(int startIndex, int length, JsonTokenType type)
            : base(startIndex, length)
        {
            _type = type;
        }


        /// <summary>
        ///   Returns a string that represents the token.
        /// </summary>
        /// <returns>
        ///   A string that represents the token and its type.
        /// </returns>
        public override string ToString()
        {
            // The enum name is followed by the base text, for example "<type> TextToken 3–7" for
            // start 3 and length 4.
            return string.Format("{0} {1}", _type, base.ToString());
        }
    }
}
