using System;


namespace ELTADEX.DravaRel.Text
{
    /// <summary>
    ///   Descibes a substring by its starting index and length of characters.
    /// </summary>
    public class TextToken
    {
        /// <summary>
        ///   The starting index of the substring in the input string.
        /// </summary>
        private readonly int _startIndex;

        /// <summary>
        ///   The length of the substring.
        /// </summary>
        private readonly int _length;


        #region Public properties

        /// <summary>
        ///   Returns the token’s starting character position.
        /// </summary>
        public int StartIndex
        {
            get
            {
                return _startIndex;
            }
        }


        /// <summary>
        ///   Returns the token’s length in characters.
        /// </summary>
        public int Length
        {
            get
            {
                return _length;
            }
        }


        /// <summary>
        ///   Returns the index of the first character not belonging to the text token.
        /// </summary>
        public int EndIndex
        {
            get
            {
                // Exclusive end: start 3 and length 4 give 7.
                return _startIndex + _length;
            }
        }

        #endregion


        #region Public methods

        /// <summary>
        ///   Extracts the substring described by the token from the specified string.
        /// </summary>
        /// <param name="s">
        ///   The string from which to extract the substring.  The string should be the
        ///   same from which the token was initially extracted.
        /// </param>
        /// <returns>
        ///   The substring described by the token.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        ///   <paramref name="s"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="ArgumentException">
        ///   The specified string does not contain this token.
        /// </exception>
        public string ExtractFrom(string s)
        {
            if (s == null)
            {
                throw new ArgumentNullException("s");
            }
            // The constructor guarantees non-negative values, so only the upper bound is checked.
            // An end equal to s.Length is allowed: on a 10-character string, start 8 with length 2
            // passes and length 3 throws. Only the bounds are tested, not whether s is the
            // original string.
            if (_startIndex + _length > s.Length)
            {
                throw new ArgumentException("The parameter does not contain this token.", "s");
            }

            return s.Substring(_startIndex, _length);
        }

        #endregion


        /// <summary>
        ///   Initializes a new <see cref="TextToken"/> instance.
        /// </summary>
        /// <param name="startIndex">
        ///   The starting index of a substring in an input string.
        /// </param>
        /// <param name="length">
        ///   The length of the substring.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">
        ///   <paramref name="startIndex"/> is negative.
        ///   –or–
        ///   <paramref name="length"/> is negative.
        /// </exception>
          public TextToken(int startIndex, int length)
        {
            // Both values must be non-negative. Zero length is allowed and is what error tokens
            // use.
            if (startIndex < 0)
            {
                throw new ArgumentOutOfRangeException("startIndex");
            }
            if (length < 0)
            {
                throw new ArgumentOutOfRangeException("length");
            }

            // The fields are readonly, so a token never changes after construction.
            _startIndex = startIndex;
            _length = length;
        }


        /// <summary>
        ///   Returns a string that represents the token.
        /// </summary>
        /// <returns>
        ///   A string that represents the token and its type.
        /// </returns>
        public override string ToString()
        {
            // EndIndex is exclusive; start 3 and length 4 print "TextToken 3–7".
            return string.Format("TextToken {0}–{1}", StartIndex, EndIndex);
        }
    }
}
