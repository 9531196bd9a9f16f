using System;


namespace ELTADEX.DravaRel.Text.Json
{
    /// <summary>
    ///   Describes an error found while splitting a JavaScript Object Notation (JSON) string
    ///   into tokens.
    /// </summary>
    public class JsonErrorToken : JsonToken
    {
        /// <summary>
        ///   The error the token represents.
        /// </summary>
        private readonly Exception _exception;


        /// <summary>
        ///   Returns the exception the error token represents.
        /// </summary>
        public Exception Exception
        {
            get
            {
                return _exception;
            }
        }


        /// <summary>
        ///   Returns a JSON error token representing the specified exception.
        /// </summary>
        /// <param name="index">
        ///   The index of the error token in the input string.
        /// </param>
        /// <param name="e">
        ///   The exception to encapsulate.
        /// </param>
        /// <remarks>
        ///   While the specified <paramref name="index"/> is interpreted as <see cref="TextToken.StartIndex"/>,
        ///   the length of the error is always 0.  Error tokens are used to encapsulate error information,
        ///   while splitting of an input string into tokens can proceed until the end of the string, even if
        ///   an error occurs.
        /// </remarks>
        public static JsonErrorToken FromException(int index, Exception e)
        {
            // Length 0 means the token covers no characters, so EndIndex equals StartIndex and
            // tokenizing can continue past the error.
            return new JsonErrorToken(index, 0, e);
        }


        /// <summary>
        ///   Creates and returns a JSON error token representing a formatting error.
        /// </summary>
        /// <param name="index">
        ///   The index of the error token in the input string.
        /// </param>
        /// <param name="message">
        ///   A string in the format of <see cref="string.Format(string,object[])"/>.
        /// </param>
        /// <param name="args">
        ///   Format arguments to be used in the string specified by <paramref name="message"/>.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///   <paramref name="message"/> is <c>null</c>.
        /// </exception>
        public static JsonErrorToken FromFormatError(int index, string message, params object[] args)
        {
            // The message is formatted here, when the token is created. string.Format throws
            // ArgumentNullException for a null message and FormatException when a placeholder
            // index exceeds the arguments.
            return FromException(index, new FormatException(
                string.Format(message, args)));
        }


        /// <summary>
        ///   Creates and returns a JSON error token representing an unexpected end of input.
        /// </summary>
        /// <param name="endIndex">
        ///   The index of the end of the input string.
        /// </param>
        /// <remarks>
        ///   The specified <paramref name="endIndex"/> is used as the <see cref="TextToken.StartIndex"/>
        ///   of the error, and its <see cref="TextToken.Length"/> is always 0.  Error tokens are used to
        ///   encapsulate error information, while splitting of an input string into tokens can
        ///   proceed until the end of the string, even if an error occurs.
        /// </remarks>
        public static JsonErrorToken FromUnexpectedEnd(int endIndex)
        {
            // endIndex may equal the input length. With length 0, ExtractFrom on a 10-character
            // string at index 10 returns an empty string instead of throwing.
            return FromException(endIndex, new IndexOutOfRangeException(
                "Unexpected end of input string."));
        }


        /// <summary>
        ///   Initializes a new <see cref="JsonErrorToken"/> instance.
        /// </summary>
        /// <param name="startIndex">
        ///   The index of the token in its original string.
        /// </param>
        /// <param name="length">
        ///   The substring length of the token, equal to 0.
        /// </param>
        /// <param name="e">
        ///   The exception that the error token represents.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">
        ///   <paramref name="startIndex"/> is negative.
        ///   –or–
        ///   <paramref name="length"/> is negative.
        /// </exception>
        internal JsonErrorToken(int startIndex, int length, Exception e)
            : base(startIndex, length, JsonTokenType.Error)
        {
            // The exception is stored as given; null is not rejected here.
            _exception = e;
        }
    }
}
