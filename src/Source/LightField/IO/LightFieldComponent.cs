using System;
using System.Text;


namespace ELTADEX.Optics.LightField.Lytro.IO
{
    /// <summary>
    ///   Represents one section of a light field package: the package header, a metadata
    ///   section or a component.
    /// </summary>
    public class LightFieldComponent
    {
        /// <summary>
        ///   The type letter of the section.
        /// </summary>
        private readonly char _componentType;

        /// <summary>
        ///   The name of the section.
        /// </summary>
        private readonly string _reference;

        /// <summary>
        ///   The data of the section.
        /// </summary>
        private byte[] _data;


        #region Public properties

        /// <summary>
        ///   Gets the type letter of the section: 'P' for the package header, 'M' for metadata,
        ///   'C' for a component.
        /// </summary>
        public char ComponentType
        {
            get
            {
                return _componentType;
            }
        }


        /// <summary>
        ///   Gets the name by which the package refers to the section, "sha1-" and 40 hexadecimal
        ///   digits; an empty string for the package header.
        /// </summary>
        public string Reference
        {
            get
            {
                return _reference;
            }
        }


        /// <summary>
        ///   Gets or sets the data of the section.
        /// </summary>
        public byte[] Data
        {
            get
            {
                return _data;
            }
            set
            {
                _data = value;
            }
        }


        /// <summary>
        ///   Gets the length of the data in bytes.
        /// </summary>
        public int Length
        {
            get
            {
                return _data.Length;
            }
        }


        /// <summary>
        ///   Gets the encoding of the section’s text, UTF-8.
        /// </summary>
        public Encoding Encoding
        {
            get
            {
                return Encoding.UTF8;
            }
        }

        #endregion


        #region Public methods

        /// <summary>
        ///   Returns the data decoded as text.
        /// </summary>
        /// <returns>
        ///   The text of the section in its <see cref="Encoding"/>.
        /// </returns>
        public string GetDataAsString()
        {
            return Encoding.GetString(_data);
        }

        #endregion


        /// <summary>
        ///   Initializes a new <see cref="LightFieldComponent"/> instance.
        /// </summary>
        /// <param name="componentType">
        ///   The type letter of the section.
        /// </param>
        /// <param name="reference">
        ///   The name of the section.
        /// </param>
        /// <param name="data">
        ///   The data of the section.
        /// </param>
        internal LightFieldComponent(char componentType, string reference, byte[] data)
        {
            _componentType = componentType;
            _reference = reference;
            _data = data;
        }
    }
}
