using System;
using System.Collections.Generic;


namespace ELTADEX.DravaRel.Text.Json
{
    /// <summary>
    ///   Splits a JavaScript Object Notation (JSON) string into tokens.
    /// </summary>
    public static class JsonTokenizer
    {
        /// <summary>
        ///   The characters that may follow a backslash in a string.
        /// </summary>
        private const string EscapedCharacters = "\"\\/bfnrtu";


        #region Public methods

        /// <summary>
        ///   Splits the specified string into JSON tokens.
        /// </summary>
        /// <param name="s">
        ///   The JSON string to split.
        /// </param>
        /// <returns>
        ///   The tokens of the string in their order; white space between them is skipped.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        ///   <paramref name="s"/> is <c>null</c>.
        /// </exception>
        /// <remarks>
        ///   An error does not stop the splitting: it is returned as a <see cref="JsonErrorToken"/>,
        ///   and the splitting goes on until the end of the string.
        /// </remarks>
        public static IEnumerable<JsonToken> Split(string s)
        {
            if (s == null)
            {
                throw new ArgumentNullException("s");
            }

            return SplitCore(s);
        }

        #endregion


        #region Private methods

        /// <summary>
        ///   Splits the specified string into JSON tokens, one at a time.
        /// </summary>
        /// <param name="s">
        ///   The JSON string to split.
        /// </param>
        private static IEnumerable<JsonToken> SplitCore(string s)
        {
            int index = 0;
            while (index < s.Length)
            {
                char c = s[index];
                int start = index;
                switch (c)
                {
                    case ' ':
                    case '\t':
                    case '\r':
                    case '\n':
                        index++;
                        break;

                    case '{':
                        yield return JsonToken.FromLength(index++, 1, JsonTokenType.BeginObject);
                        break;

                    case '}':
                        yield return JsonToken.FromLength(index++, 1, JsonTokenType.EndObject);
                        break;

                    case '[':
                        yield return JsonToken.FromLength(index++, 1, JsonTokenType.BeginArray);
                        break;

                    case ']':
                        yield return JsonToken.FromLength(index++, 1, JsonTokenType.EndArray);
                        break;

                    case ':':
                        yield return JsonToken.FromLength(index++, 1, JsonTokenType.NameSeparator);
                        break;

                    case ',':
                        yield return JsonToken.FromLength(index++, 1, JsonTokenType.ValueSeparator);
                        break;

                    case '"':
                        bool closed = false;
                        for (index++; index < s.Length && !closed; index++)
                        {
                            c = s[index];
                            if (c == '"')
                            {
                                closed = true;
                            }
                            else if (c == '\\' && index + 1 < s.Length)
                            {
                                if (!IsValidEscape(s, index))
                                {
                                    yield return JsonErrorToken.FromFormatError(index,
                                        "Invalid escape sequence in a string.");
                                }
                                index++;
                            }
                            else if (c < ' ')
                            {
                                yield return JsonErrorToken.FromFormatError(index,
                                    "Control character U+{0:X4} in a string.", (int)c);
                            }
                        }
                        if (closed)
                        {
                            yield return JsonToken.FromIndices(start, index, JsonTokenType.String);
                        }
                        else
                        {
                            index = s.Length;
                            yield return JsonErrorToken.FromUnexpectedEnd(index);
                        }
                        break;

                    default:
                        if (c == '-' || (c >= '0' && c <= '9'))
                        {
                            bool valid = ScanNumber(s, ref index);
                            if (valid)
                            {
                                yield return JsonToken.FromIndices(start, index, JsonTokenType.Number);
                            }
                            else
                            {
                                yield return JsonErrorToken.FromFormatError(start,
                                    "Invalid number '{0}'.", s.Substring(start, index - start));
                            }
                        }
                        else if (char.IsLetter(c))
                        {
                            while (index < s.Length && char.IsLetter(s[index]))
                            {
                                index++;
                            }
                            switch (s.Substring(start, index - start))
                            {
                                case "true":
                                    yield return JsonToken.FromIndices(start, index, JsonTokenType.True);
                                    break;
                                case "false":
                                    yield return JsonToken.FromIndices(start, index, JsonTokenType.False);
                                    break;
                                case "null":
                                    yield return JsonToken.FromIndices(start, index, JsonTokenType.Null);
                                    break;
                                default:
                                    yield return JsonErrorToken.FromFormatError(start,
                                        "Unexpected word '{0}'.", s.Substring(start, index - start));
                                    break;
                            }
                        }
                        else
                        {
                            index++;
                            yield return JsonErrorToken.FromFormatError(start, "Unexpected character '{0}'.", c);
                        }
                        break;
                }
            }
        }


        /// <summary>
        ///   Determines whether the escape sequence at the specified index is valid.
        /// </summary>
        /// <param name="s">
        ///   The JSON string.
        /// </param>
        /// <param name="index">
        ///   The index of the backslash; a character follows it.
        /// </param>
        private static bool IsValidEscape(string s, int index)
        {
            char c = s[index + 1];
            if (EscapedCharacters.IndexOf(c) < 0)
            {
                return false;
            }
            if (c == 'u')
            {
                if (index + 6 > s.Length)
                {
                    return false;
                }
                for (int i = index + 2; i < index + 6; i++)
                {
                    if (!Uri.IsHexDigit(s[i]))
                    {
                        return false;
                    }
                }
            }

            return true;
        }


        /// <summary>
        ///   Moves the specified index past the number that starts there, and tells whether the
        ///   number is well formed.
        /// </summary>
        /// <param name="s">
        ///   The JSON string.
        /// </param>
        /// <param name="index">
        ///   The index of the number’s first character, a minus sign or a digit; on return, the
        ///   index of the first character after it.
        /// </param>
        private static bool ScanNumber(string s, ref int index)
        {
            if (s[index] == '-')
            {
                index++;
            }
            int integerStart = index;
            int digits = ScanDigits(s, ref index);
            bool valid = digits > 0 && (digits == 1 || s[integerStart] != '0');

            if (index < s.Length && s[index] == '.')
            {
                index++;
                valid &= ScanDigits(s, ref index) > 0;
            }
            if (index < s.Length && (s[index] == 'e' || s[index] == 'E'))
            {
                index++;
                if (index < s.Length && (s[index] == '+' || s[index] == '-'))
                {
                    index++;
                }
                valid &= ScanDigits(s, ref index) > 0;
            }

            return valid;
        }


        /// <summary>
        ///   Moves the specified index past the decimal digits that start there.
        /// </summary>
        /// <param name="s">
        ///   The JSON string.
        /// </param>
        /// <param name="index">
        ///   The index where the digits start; on return, the index of the first other character.
        /// </param>
        /// <returns>
        ///   The number of digits.
        /// </returns>
        private static int ScanDigits(string s, ref int index)
        {
            int start = index;
            while (index < s.Length && s[index] >= '0' && s[index] <= '9')
            {
                index++;
            }

            return index - start;
        }

        #endregion
    }
}
