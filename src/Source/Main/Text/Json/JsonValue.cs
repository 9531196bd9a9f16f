using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;


namespace ELTADEX.DravaRel.Text.Json
{
    /// <summary>
    ///   Represents a JavaScript Object Notation (JSON) value: an object, an array, a string,
    ///   a number or a literal.
    /// </summary>
    /// <remarks>
    ///   An object keeps its members in their order, and a number keeps its original text, so that
    ///   a value read and written again is changed only where it was set.
    /// </remarks>
    public class JsonValue
    {
        /// <summary>
        ///   The characters written for one level of indentation.
        /// </summary>
        private const string Indentation = "   ";

        /// <summary>
        ///   The type of the token that begins the value.
        /// </summary>
        private readonly JsonTokenType _type;

        /// <summary>
        ///   The characters of a string, or the original text of a number or a literal.
        /// </summary>
        private readonly string _text;

        /// <summary>
        ///   The member names of an object.
        /// </summary>
        private readonly List<string> _names;

        /// <summary>
        ///   The member values of an object, or the items of an array.
        /// </summary>
        private readonly List<JsonValue> _values;


        #region Public properties

        /// <summary>
        ///   Gets the type of the token that begins the value: <see cref="JsonTokenType.BeginObject"/>
        ///   for an object, <see cref="JsonTokenType.BeginArray"/> for an array, or the type of
        ///   the string, number or literal.
        /// </summary>
        public JsonTokenType Type
        {
            get
            {
                return _type;
            }
        }


        /// <summary>
        ///   Gets the characters of a string, or the text of a number or a literal; <c>null</c>
        ///   for an object or an array.
        /// </summary>
        public string Text
        {
            get
            {
                return _text;
            }
        }


        /// <summary>
        ///   Gets the number of members of an object or items of an array.
        /// </summary>
        public int Count
        {
            get
            {
                return _values != null ? _values.Count : 0;
            }
        }


        /// <summary>
        ///   Gets the item of an array at the specified index.
        /// </summary>
        /// <param name="index">
        ///   The index of the item.
        /// </param>
        public JsonValue this[int index]
        {
            get
            {
                return _values[index];
            }
        }


        /// <summary>
        ///   Gets or sets the value of an object’s member.
        /// </summary>
        /// <param name="name">
        ///   The name of the member.
        /// </param>
        /// <value>
        ///   The value of the first member of that name, or <c>null</c> when there is none or
        ///   this is not an object.  Setting replaces the value of the first member of that name,
        ///   or adds a member at the end.
        /// </value>
        public JsonValue this[string name]
        {
            get
            {
                int index = _names != null ? _names.IndexOf(name) : -1;
                return index >= 0 ? _values[index] : null;
            }
            set
            {
                int index = _names.IndexOf(name);
                if (index >= 0)
                {
                    _values[index] = value;
                }
                else
                {
                    _names.Add(name);
                    _values.Add(value);
                }
            }
        }

        #endregion


        #region Public methods

        /// <summary>
        ///   Parses the specified JSON string.
        /// </summary>
        /// <param name="s">
        ///   The JSON string, holding one value.
        /// </param>
        /// <returns>
        ///   The value.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        ///   <paramref name="s"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="FormatException">
        ///   <paramref name="s"/> is not well formed; the message gives the index of the error.
        /// </exception>
        public static JsonValue Parse(string s)
        {
            if (s == null)
            {
                throw new ArgumentNullException("s");
            }

            using (IEnumerator<JsonToken> tokens = JsonTokenizer.Split(s).GetEnumerator())
            {
                JsonValue value = Read(s, tokens, Next(s, tokens));
                if (tokens.MoveNext())
                {
                    throw Unexpected(s, tokens.Current);
                }

                return value;
            }
        }


        /// <summary>
        ///   Returns a new, empty object.
        /// </summary>
        public static JsonValue CreateObject()
        {
            return new JsonValue(JsonTokenType.BeginObject, null);
        }


        /// <summary>
        ///   Returns a new, empty array.
        /// </summary>
        public static JsonValue CreateArray()
        {
            return new JsonValue(JsonTokenType.BeginArray, null);
        }


        /// <summary>
        ///   Returns a string value.
        /// </summary>
        /// <param name="s">
        ///   The characters of the string.
        /// </param>
        public static JsonValue FromString(string s)
        {
            return new JsonValue(JsonTokenType.String, s);
        }


        /// <summary>
        ///   Returns a number value.
        /// </summary>
        /// <param name="number">
        ///   The number.
        /// </param>
        public static JsonValue FromNumber(double number)
        {
            return new JsonValue(JsonTokenType.Number, number.ToString("R", CultureInfo.InvariantCulture));
        }


        /// <summary>
        ///   Returns the literal <c>true</c> or <c>false</c>.
        /// </summary>
        /// <param name="value">
        ///   The Boolean value.
        /// </param>
        public static JsonValue FromBoolean(bool value)
        {
            return value ? new JsonValue(JsonTokenType.True, "true") : new JsonValue(JsonTokenType.False, "false");
        }


        /// <summary>
        ///   Adds an item at the end of an array.
        /// </summary>
        /// <param name="item">
        ///   The item to add.
        /// </param>
        public void Add(JsonValue item)
        {
            _values.Add(item);
        }


        /// <summary>
        ///   Returns the value found by following the specified member names from this value.
        /// </summary>
        /// <param name="names">
        ///   The names of the members, from the outermost one.
        /// </param>
        /// <returns>
        ///   The value, or <c>null</c> when a member is missing.
        /// </returns>
        public JsonValue Select(params string[] names)
        {
            JsonValue value = this;
            for (int i = 0; i < names.Length && value != null; i++)
            {
                value = value[names[i]];
            }

            return value;
        }


        /// <summary>
        ///   Returns the characters of the string, or the text of the number or the literal,
        ///   found by following the specified member names.
        /// </summary>
        /// <param name="names">
        ///   The names of the members, from the outermost one.
        /// </param>
        /// <returns>
        ///   The text, or <c>null</c> when a member is missing.
        /// </returns>
        public string GetString(params string[] names)
        {
            JsonValue value = Select(names);
            return value != null ? value._text : null;
        }


        /// <summary>
        ///   Returns the number found by following the specified member names.
        /// </summary>
        /// <param name="names">
        ///   The names of the members, from the outermost one.
        /// </param>
        /// <returns>
        ///   The number, or 0 when a member is missing.
        /// </returns>
        public double GetDouble(params string[] names)
        {
            string text = GetString(names);
            return text != null ? double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture) : 0;
        }


        /// <summary>
        ///   Returns the number found by following the specified member names, as an integer.
        /// </summary>
        /// <param name="names">
        ///   The names of the members, from the outermost one.
        /// </param>
        /// <returns>
        ///   The integral part of the number, or 0 when a member is missing.
        /// </returns>
        public int GetInt32(params string[] names)
        {
            return (int)GetDouble(names);
        }


        /// <summary>
        ///   Returns whether the value found by following the specified member names is <c>true</c>.
        /// </summary>
        /// <param name="names">
        ///   The names of the members, from the outermost one.
        /// </param>
        public bool GetBoolean(params string[] names)
        {
            JsonValue value = Select(names);
            return value != null && value._type == JsonTokenType.True;
        }


        /// <summary>
        ///   Returns the value as indented JSON text.
        /// </summary>
        /// <returns>
        ///   The JSON text of the value.
        /// </returns>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            Write(builder, 0);

            return builder.ToString();
        }

        #endregion


        #region Private methods

        /// <summary>
        ///   Moves to the next token.
        /// </summary>
        /// <param name="s">
        ///   The JSON string.
        /// </param>
        /// <param name="tokens">
        ///   The tokens of the string.
        /// </param>
        /// <returns>
        ///   The next token.
        /// </returns>
        /// <exception cref="FormatException">
        ///   There are no more tokens.
        /// </exception>
        private static JsonToken Next(string s, IEnumerator<JsonToken> tokens)
        {
            if (!tokens.MoveNext())
            {
                throw Unexpected(s, JsonErrorToken.FromUnexpectedEnd(s.Length));
            }

            return tokens.Current;
        }


        /// <summary>
        ///   Throws an exception when the specified token is not of the specified type.
        /// </summary>
        /// <param name="s">
        ///   The JSON string.
        /// </param>
        /// <param name="token">
        ///   The token.
        /// </param>
        /// <param name="type">
        ///   The expected type of the token.
        /// </param>
        private static void Expect(string s, JsonToken token, JsonTokenType type)
        {
            if (token.Type != type)
            {
                throw Unexpected(s, token);
            }
        }


        /// <summary>
        ///   Returns the exception for a token that is not expected where it is.
        /// </summary>
        /// <param name="s">
        ///   The JSON string.
        /// </param>
        /// <param name="token">
        ///   The token, perhaps an error token.
        /// </param>
        private static FormatException Unexpected(string s, JsonToken token)
        {
            JsonErrorToken error = token as JsonErrorToken ??
                JsonErrorToken.FromFormatError(token.StartIndex, "Unexpected '{0}'.", token.ExtractFrom(s));

            return new FormatException(string.Format("Invalid JSON at index {0}: {1}",
                error.StartIndex, error.Exception.Message), error.Exception);
        }


        /// <summary>
        ///   Reads the value that begins with the specified token.
        /// </summary>
        /// <param name="s">
        ///   The JSON string.
        /// </param>
        /// <param name="tokens">
        ///   The tokens of the string, positioned at <paramref name="token"/>.
        /// </param>
        /// <param name="token">
        ///   The first token of the value.
        /// </param>
        private static JsonValue Read(string s, IEnumerator<JsonToken> tokens, JsonToken token)
        {
            JsonValue value;
            bool more;
            switch (token.Type)
            {
                case JsonTokenType.BeginObject:
                    value = CreateObject();
                    token = Next(s, tokens);
                    more = token.Type != JsonTokenType.EndObject;
                    while (more)
                    {
                        Expect(s, token, JsonTokenType.String);
                        value._names.Add(Unescape(s, token));
                        Expect(s, Next(s, tokens), JsonTokenType.NameSeparator);
                        value._values.Add(Read(s, tokens, Next(s, tokens)));

                        token = Next(s, tokens);
                        more = token.Type == JsonTokenType.ValueSeparator;
                        token = more ? Next(s, tokens) : token;
                    }
                    Expect(s, token, JsonTokenType.EndObject);
                    return value;

                case JsonTokenType.BeginArray:
                    value = CreateArray();
                    token = Next(s, tokens);
                    more = token.Type != JsonTokenType.EndArray;
                    while (more)
                    {
                        value._values.Add(Read(s, tokens, token));

                        token = Next(s, tokens);
                        more = token.Type == JsonTokenType.ValueSeparator;
                        token = more ? Next(s, tokens) : token;
                    }
                    Expect(s, token, JsonTokenType.EndArray);
                    return value;

                case JsonTokenType.String:
                    return FromString(Unescape(s, token));

                case JsonTokenType.Number:
                case JsonTokenType.True:
                case JsonTokenType.False:
                case JsonTokenType.Null:
                    return new JsonValue(token.Type, token.ExtractFrom(s));

                default:
                    throw Unexpected(s, token);
            }
        }


        /// <summary>
        ///   Returns the characters of the specified string token.
        /// </summary>
        /// <param name="s">
        ///   The JSON string.
        /// </param>
        /// <param name="token">
        ///   A string token, whose escape sequences are valid.
        /// </param>
        private static string Unescape(string s, JsonToken token)
        {
            StringBuilder builder = new StringBuilder(token.Length);
            for (int i = token.StartIndex + 1; i < token.EndIndex - 1; i++)
            {
                char c = s[i];
                if (c == '\\')
                {
                    c = s[++i];
                    switch (c)
                    {
                        case 'b':
                            c = '\b';
                            break;
                        case 'f':
                            c = '\f';
                            break;
                        case 'n':
                            c = '\n';
                            break;
                        case 'r':
                            c = '\r';
                            break;
                        case 't':
                            c = '\t';
                            break;
                        case 'u':
                            c = (char)int.Parse(s.Substring(i + 1, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture);
                            i += 4;
                            break;
                    }
                }
                builder.Append(c);
            }

            return builder.ToString();
        }


        /// <summary>
        ///   Writes the value as indented JSON text.
        /// </summary>
        /// <param name="builder">
        ///   The builder to which the text is appended.
        /// </param>
        /// <param name="depth">
        ///   The indentation level of the value.
        /// </param>
        private void Write(StringBuilder builder, int depth)
        {
            switch (_type)
            {
                case JsonTokenType.BeginObject:
                case JsonTokenType.BeginArray:
                    bool isObject = _type == JsonTokenType.BeginObject;
                    builder.Append(isObject ? '{' : '[');
                    for (int i = 0; i < _values.Count; i++)
                    {
                        builder.Append(i > 0 ? ",\n" : "\n");
                        for (int level = 0; level <= depth; level++)
                        {
                            builder.Append(Indentation);
                        }
                        if (isObject)
                        {
                            WriteString(builder, _names[i]);
                            builder.Append(" : ");
                        }
                        _values[i].Write(builder, depth + 1);
                    }
                    if (_values.Count > 0)
                    {
                        builder.Append('\n');
                        for (int level = 0; level < depth; level++)
                        {
                            builder.Append(Indentation);
                        }
                    }
                    builder.Append(isObject ? '}' : ']');
                    break;

                case JsonTokenType.String:
                    WriteString(builder, _text);
                    break;

                default:
                    builder.Append(_text);
                    break;
            }
        }


        /// <summary>
        ///   Writes the specified characters as a JSON string.
        /// </summary>
        /// <param name="builder">
        ///   The builder to which the string is appended.
        /// </param>
        /// <param name="s">
        ///   The characters of the string.
        /// </param>
        private static void WriteString(StringBuilder builder, string s)
        {
            builder.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"':
                        builder.Append("\\\"");
                        break;
                    case '\\':
                        builder.Append("\\\\");
                        break;
                    case '\b':
                        builder.Append("\\b");
                        break;
                    case '\f':
                        builder.Append("\\f");
                        break;
                    case '\n':
                        builder.Append("\\n");
                        break;
                    case '\r':
                        builder.Append("\\r");
                        break;
                    case '\t':
                        builder.Append("\\t");
                        break;
                    default:
                        if (c < ' ')
                        {
                            builder.AppendFormat("\\u{0:x4}", (int)c);
                        }
                        else
                        {
                            builder.Append(c);
                        }
                        break;
                }
            }
            builder.Append('"');
        }

        #endregion


        /// <summary>
        ///   Initializes a new <see cref="JsonValue"/> instance.
        /// </summary>
        /// <param name="type">
        ///   The type of the token that begins the value.
        /// </param>
        /// <param name="text">
        ///   The characters of a string, or the text of a number or a literal; <c>null</c> for
        ///   an object or an array.
        /// </param>
        private JsonValue(JsonTokenType type, string text)
        {
            _type = type;
            _text = text;
            if (type == JsonTokenType.BeginObject)
            {
                _names = new List<string>();
            }
            if (type == JsonTokenType.BeginObject || type == JsonTokenType.BeginArray)
            {
                _values = new List<JsonValue>();
            }
        }
    }
}
