using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;


namespace ELTADEX.Optics.LightField.Lytro.IO
{
    /// <summary>
    ///   Represents a light field package (.lfp): its header, which is the package itself, and
    ///   the metadata sections and components that follow it.
    /// </summary>
    /// <remarks>
    ///   Every section begins with 12 bytes, "\x89LF", its type letter, "\r\n\x1a\n" and a version
    ///   (1 for the header, 0 for the others), and with the big-endian length of its data.  All
    ///   sections but the header then have an 80-byte name, "sha1-" and 40 hexadecimal digits
    ///   followed by NUL bytes.  The data follows, and NUL bytes up to the next multiple of 16 of
    ///   the file offset.
    /// </remarks>
    public class LightFieldPackage : LightFieldComponent
    {
        /// <summary>
        ///   The length of a section’s name in bytes.
        /// </summary>
        private const int NameLength = 80;

        /// <summary>
        ///   The sections are aligned to multiples of this number of bytes.
        /// </summary>
        private const int Alignment = 16;

        /// <summary>
        ///   The first bytes of a section; the type letter goes at index 3, the version at index 11.
        /// </summary>
        private static readonly byte[] Magic = { 0x89, 0x4C, 0x46, 0x00, 0x0D, 0x0A, 0x1A, 0x0A, 0x00, 0x00, 0x00, 0x00 };

        /// <summary>
        ///   The sections of the package, the package itself first.
        /// </summary>
        private readonly List<LightFieldComponent> _components = new List<LightFieldComponent>();


        #region Public properties

        /// <summary>
        ///   Gets the number of sections, the package header included.
        /// </summary>
        public int ComponentsCount
        {
            get
            {
                return _components.Count;
            }
        }

        #endregion


        #region Public methods

        /// <summary>
        ///   Returns the section at the specified index.
        /// </summary>
        /// <param name="index">
        ///   The index of the section; 0 is the package itself.
        /// </param>
        public LightFieldComponent GetComponent(int index)
        {
            return _components[index];
        }


        /// <summary>
        ///   Returns the sections of the specified name.
        /// </summary>
        /// <param name="reference">
        ///   The name of the sections.
        /// </param>
        public IEnumerable<LightFieldComponent> GetComponent(string reference)
        {
            return _components.Where(component => component.Reference == reference);
        }


        /// <summary>
        ///   Returns the indices of the sections of the specified name.
        /// </summary>
        /// <param name="reference">
        ///   The name of the sections.
        /// </param>
        public IEnumerable<int> GetComponentIndices(string reference)
        {
            return Enumerable.Range(0, _components.Count).Where(index => _components[index].Reference == reference);
        }


        /// <summary>
        ///   Returns the metadata sections; the first holds the package metadata.
        /// </summary>
        public IEnumerable<LightFieldComponent> GetMetadata()
        {
            return _components.Where(component => component.ComponentType == 'M');
        }


        /// <summary>
        ///   Returns the indices of the metadata sections.
        /// </summary>
        public IEnumerable<int> GetMetadataIndices()
        {
            return Enumerable.Range(0, _components.Count).Where(index => _components[index].ComponentType == 'M');
        }


        /// <summary>
        ///   Writes the package with the current data of its sections to the specified stream.
        /// </summary>
        /// <param name="stream">
        ///   The stream to write to; it is left open.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///   <paramref name="stream"/> is <c>null</c>.
        /// </exception>
        public void WriteTo(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            long offset = 0;
            for (int index = 0; index < _components.Count; index++)
            {
                LightFieldComponent component = _components[index];
                byte[] magic = (byte[])Magic.Clone();
                magic[3] = (byte)component.ComponentType;
                magic[11] = (byte)(index == 0 ? 1 : 0);
                Write(stream, magic, ref offset);

                int length = component.Length;
                Write(stream, new byte[] { (byte)(length >> 24), (byte)(length >> 16), (byte)(length >> 8), (byte)length }, ref offset);
                if (index > 0)
                {
                    byte[] name = new byte[NameLength];
                    Encoding.ASCII.GetBytes(component.Reference, 0, component.Reference.Length, name, 0);
                    Write(stream, name, ref offset);
                }

                Write(stream, component.Data, ref offset);
                Write(stream, new byte[(Alignment - offset % Alignment) % Alignment], ref offset);
            }
        }

        #endregion


        #region Private methods

        /// <summary>
        ///   Reads the first bytes of a section and returns its type letter.
        /// </summary>
        /// <param name="reader">
        ///   The reader of the package.
        /// </param>
        /// <param name="offset">
        ///   The offset in the package, moved past the bytes read.
        /// </param>
        /// <returns>
        ///   The type letter, or '\0' at the end of the stream.
        /// </returns>
        /// <exception cref="InvalidDataException">
        ///   No section begins at the offset.
        /// </exception>
        private static char ReadSectionType(BinaryReader reader, ref long offset)
        {
            byte[] magic = reader.ReadBytes(Magic.Length);
            if (magic.Length == 0)
            {
                return '\0';
            }
            for (int i = 0; i < 8; i++)
            {
                if (i != 3 && (magic.Length < Magic.Length || magic[i] != Magic[i]))
                {
                    throw new InvalidDataException(string.Format("No light field section begins at offset {0}.", offset));
                }
            }

            offset += magic.Length;
            return (char)magic[3];
        }


        /// <summary>
        ///   Reads the specified number of bytes.
        /// </summary>
        /// <param name="reader">
        ///   The reader of the package.
        /// </param>
        /// <param name="count">
        ///   The number of bytes to read.
        /// </param>
        /// <param name="offset">
        ///   The offset in the package, moved past the bytes read.
        /// </param>
        /// <exception cref="EndOfStreamException">
        ///   The stream ends before.
        /// </exception>
        private static byte[] ReadBytes(BinaryReader reader, int count, ref long offset)
        {
            byte[] bytes = reader.ReadBytes(count);
            if (bytes.Length < count)
            {
                throw new EndOfStreamException(string.Format("The light field package ends inside the section at offset {0}.", offset));
            }

            offset += count;
            return bytes;
        }


        /// <summary>
        ///   Reads the length and the data of a section, and skips its padding.
        /// </summary>
        /// <param name="reader">
        ///   The reader of the package.
        /// </param>
        /// <param name="hasName">
        ///   Whether the section has a name between its length and its data.
        /// </param>
        /// <param name="reference">
        ///   Receives the name of the section, or an empty string.
        /// </param>
        /// <param name="offset">
        ///   The offset in the package, moved past the section.
        /// </param>
        /// <returns>
        ///   The data of the section.
        /// </returns>
        private static byte[] ReadSection(BinaryReader reader, bool hasName, out string reference, ref long offset)
        {
            byte[] length = ReadBytes(reader, 4, ref offset);
            reference = string.Empty;
            if (hasName)
            {
                reference = Encoding.ASCII.GetString(ReadBytes(reader, NameLength, ref offset)).TrimEnd('\0');
            }

            byte[] data = ReadBytes(reader, (length[0] << 24) | (length[1] << 16) | (length[2] << 8) | length[3], ref offset);
            offset += reader.ReadBytes((int)((Alignment - offset % Alignment) % Alignment)).Length;

            return data;
        }


        /// <summary>
        ///   Writes the specified bytes to a stream.
        /// </summary>
        /// <param name="stream">
        ///   The stream to write to.
        /// </param>
        /// <param name="bytes">
        ///   The bytes to write.
        /// </param>
        /// <param name="offset">
        ///   The offset in the package, moved past the bytes written.
        /// </param>
        private static void Write(Stream stream, byte[] bytes, ref long offset)
        {
            stream.Write(bytes, 0, bytes.Length);
            offset += bytes.Length;
        }

        #endregion


        /// <summary>
        ///   Initializes a new <see cref="LightFieldPackage"/> instance by reading every section
        ///   of a package from the specified stream.
        /// </summary>
        /// <param name="stream">
        ///   The stream holding the package; it is read to its end and closed.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///   <paramref name="stream"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="InvalidDataException">
        ///   The stream does not hold a light field package.
        /// </exception>
        /// <exception cref="EndOfStreamException">
        ///   The stream ends inside a section.
        /// </exception>
        public LightFieldPackage(Stream stream)
            : base('P', string.Empty, new byte[0])
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            _components.Add(this);
            using (BinaryReader reader = new BinaryReader(stream))
            {
                long offset = 0;
                string reference;
                if (ReadSectionType(reader, ref offset) != 'P')
                {
                    throw new InvalidDataException("The stream does not begin with a light field package header.");
                }
                Data = ReadSection(reader, false, out reference, ref offset);

                for (char type = ReadSectionType(reader, ref offset); type != '\0'; type = ReadSectionType(reader, ref offset))
                {
                    byte[] data = ReadSection(reader, true, out reference, ref offset);
                    _components.Add(new LightFieldComponent(type, reference, data));
                }
            }
        }
    }
}
