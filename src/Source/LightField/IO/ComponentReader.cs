using System;
using System.IO;


namespace ELTADEX.Optics.LightField.Lytro.IO
{
    /// <summary>
    ///   Reads binary values from the data of a light field component.
    /// </summary>
    public class ComponentReader : IDisposable
    {
        /// <summary>
        ///   The reader of the component’s data.
        /// </summary>
        private readonly BinaryReader _reader;


        #region Public properties

        /// <summary>
        ///   Gets the position in the data, in bytes.
        /// </summary>
        public int Position
        {
            get
            {
                return (int)_reader.BaseStream.Position;
            }
        }


        /// <summary>
        ///   Gets the length of the data, in bytes.
        /// </summary>
        public int Length
        {
            get
            {
                return (int)_reader.BaseStream.Length;
            }
        }

        #endregion


        #region Public methods

        /// <summary>
        ///   Reads a 4-byte little-endian floating point value, as <see cref="BinaryWriter"/> writes
        ///   it, and advances the position by 4 bytes.
        /// </summary>
        /// <exception cref="EndOfStreamException">
        ///   The end of the data is reached.
        /// </exception>
        public float ReadSingle()
        {
            return _reader.ReadSingle();
        }


        /// <summary>
        ///   Releases the reader.
        /// </summary>
        public void Dispose()
        {
            _reader.Dispose();
        }

        #endregion


        /// <summary>
        ///   Initializes a new <see cref="ComponentReader"/> instance reading the data that the
        ///   specified component holds now.
        /// </summary>
        /// <param name="component">
        ///   The component to read.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///   <paramref name="component"/> is <c>null</c>.
        /// </exception>
        public ComponentReader(LightFieldComponent component)
        {
            if (component == null)
            {
                throw new ArgumentNullException("component");
            }

            _reader = new BinaryReader(new MemoryStream(component.Data, false));
        }
    }
}
