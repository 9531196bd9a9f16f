#pragma warning disable 3009
namespace Win32
{
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using System.Text;

    /// <summary>
    /// Exposes the Media Foundation APIs in a managed interface.
    /// </summary>
    internal static class MediaFoundation
    {
        /// <summary>
        /// Creates an empty media type.
        /// </summary>
        /// <returns>
        /// A pointer to the <see cref="IMFMediaType"/> interface of the new object. Release
        /// the interface when you are done using it.
        /// </returns>
        [DllImport( "mfplat.dll", EntryPoint = "MFCreateMediaType", PreserveSig = false )]
        [return: MarshalAs( UnmanagedType.Interface )]
        public static extern IMFMediaType CreateMediaType();

        /// <summary>
        /// Creates the MF sample.
        /// </summary>
        /// <returns>A pointer to the <see cref="IMFSample"/> interface of the new object. Release
        /// the interface when you are done using it.</returns>
        [DllImport( "mfplat.dll", EntryPoint = "MFCreateSample", PreserveSig = false )]
        [return: MarshalAs( UnmanagedType.Interface )]
        public static extern IMFSample CreateSample();

        /// <summary>
        /// Allocates a block of memory and creates an <see cref="IMFMediaBuffer"/> object to manage it.
        /// </summary>
        /// <param name="length">Length of the memory buffer (specified in bytes).</param>
        /// <returns>
        /// A pointer to the <see cref="IMFMediaBuffer"/> interface of the new media buffer object. Release
        /// the interface when you are done using it.
        /// </returns>
        [DllImport( "mfplat.dll", EntryPoint = "MFCreateMemoryBuffer", PreserveSig = false )]
        [return: MarshalAs( UnmanagedType.Interface )]
        public static extern IMFMediaBuffer CreateMemoryBuffer( int length );

        /// <summary>
        /// Create a new media type.
        /// </summary>
        /// <param name="majorType">The major type.</param>
        /// <param name="subtype">The subtype.</param>
        /// <returns>The new media type.</returns>
        public static IMFMediaType CreateMediaType( Guid majorType, Guid subtype )
        {
            // The parameterless overload is the MFCreateMediaType import. With PreserveSig set to
            // false, a failing HRESULT surfaces as a COMException, so mediaType is never null by
            // the time the keys below are written. The caller owns the returned object and is
            // responsible for releasing it.
            IMFMediaType mediaType = CreateMediaType();
            // A new media type starts with no attributes. Both the major type and the subtype have
            // to be written before it can describe a stream. SetGuid replaces any value already
            // stored under the same key.
            mediaType.SetGuid( AttributeKeys.MediaTransformMajorType, majorType );
            // Worked example: CreateMediaType(MediaTypes.Video, VideoFormats.NV12) yields a type
            // whose major type is the Video Guid and whose subtype is FromFourCC("NV12"), whose
            // first field is 0x3231564E.
            mediaType.SetGuid( AttributeKeys.MediaTransformSubtype, subtype );

            // Only these two keys are set here. Any further attributes a consumer needs, such as
            // the frame size, are left for the caller to add before the type is handed on.
            return mediaType;
        }

        /// <summary>
        /// Create a new media buffer and fill it with the provided data.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>The new buffer.</returns>
        public static IMFMediaBuffer CreateMemoryBuffer( byte[] data )
        {
            // The check runs before anything native is allocated, so a null array never costs a
            // buffer.
            if ( data == null )
            {
                throw new ArgumentNullException( "data" );
            }

            // The buffer is requested with exactly data.Length bytes, so the copy below writes the
            // whole array and nothing more. An empty array asks the platform for a zero-length
            // buffer.
            IMFMediaBuffer buffer = CreateMemoryBuffer( data.Length );

            // The pointer filled in by Lock refers to the buffer's own memory and is only valid
            // between Lock and Unlock.
            IntPtr rawBuffer;
            // Lock reports both lengths. The copy below relies on the allocation being at least
            // data.Length bytes, which is the size requested above.
            int maxLength, currentLength;
            // The bytes must be written between this call and Unlock. Writing through rawBuffer
            // after Unlock would touch memory the buffer no longer exposes.
            buffer.Lock( out rawBuffer, out maxLength, out currentLength );
            // Marshal.Copy performs no bounds check on the native side. The source length must
            // therefore never exceed the length that was passed to CreateMemoryBuffer.
            Marshal.Copy( data, 0, rawBuffer, data.Length );

            // A freshly created buffer reports zero bytes of valid data. Without this call,
            // readers of the buffer would treat it as empty even though its memory holds the
            // copied bytes. For example, a 1,024-byte array leaves the current length at 1,024 and
            // the maximum length at no less than 1,024.
            buffer.SetCurrentLength( data.Length );
            // Every Lock needs a matching Unlock before the buffer is handed to a sample or a
            // transform.
            buffer.Unlock();

            // The caller owns the returned buffer and is responsible for releasing it.
            return buffer;
        }

        /// <summary>
        /// Systematic naming for a set of <see cref="Guid"/> objects used as media attribute keys within the
        /// Media Foundation.
        /// </summary>
        internal static class AttributeKeys
        {
            /// <summary>
            /// These are static readonly rather than const because a Guid cannot be a C# constant.
            /// Each key is passed by pointer through LPStruct marshaling and must match the
            /// platform's key bit for bit. If a key changes, SetGuid writes an attribute that no
            /// consumer looks for. This key is the first one written by CreateMediaType(Guid,
            /// Guid).
            /// </summary>
            public static readonly Guid MediaTransformMajorType = new Guid( 0x48EBA18E, 0xF8C9, 0x4687, 0xBF, 0x11, 0xA, 0x74, 0xC9, 0xF9, 0x6A, 0x8F );
            /// <summary>
            /// This is the second key written by CreateMediaType(Guid, Guid).
            /// </summary>
            public static readonly Guid MediaTransformSubtype = new Guid( 0xF7E34C9A, 0x42E8, 0x4714, 0xB7, 0x4B, 0xCB, 0x29, 0xD7, 0x2C, 0x35, 0xE5 );
            /// <summary>
            /// Field values such as 0xD6B2 do not fit in a short, so the compiler picks the Guid
            /// constructor that takes uint and ushort fields. Switching to the signed overload
            /// would need unchecked casts.
            /// </summary>
            public static readonly Guid MediaTransformFrameSize = new Guid( 0x1652C33D, 0xD6B2, 0x4012, 0xB8, 0x34, 0x72, 0x3, 0x8, 0x49, 0xA3, 0x7D );
        }

        /// <summary>
        /// Systematic naming for a set of <see cref="Guid"/> objects representing media types common to the Media Foundation.
        /// </summary>
        internal static class MediaTypes
        {
            /// <summary>
            /// Numeric and string constructors are mixed in this class. For the same hex digits,
            /// both forms yield equal Guids, so either form may be used when entries are added.
            /// </summary>
            public static readonly Guid Default = new Guid( 0x81A412E6, 0x8103, 0x4B06, 0x85, 0x7F, 0x18, 0x62, 0x78, 0x10, 0x24, 0xAC );
            /// <summary>
            /// The last three groups match the fixed tail that VideoFormats.FromFourCC appends.
            /// This places the value in the same family as the VideoFormats entries.
            /// </summary>
            public static readonly Guid Audio = new Guid( "73647561-0000-0010-8000-00AA00389B71" );
            /// <summary>
            /// This differs from Audio only in the first group. Guid equality compares all sixteen
            /// bytes, so the two never compare equal.
            /// </summary>
            public static readonly Guid Video = new Guid( "73646976-0000-0010-8000-00AA00389B71" );
            public static readonly Guid Protected = new Guid( 0x7B4B6FE6, 0x9D04, 0x4494, 0xBE, 0x14, 0x7E, 0xB, 0xD0, 0x76, 0xC8, 0xE4 );
            public static readonly Guid Sami = new Guid( 0xE69669A0, 0x3DCD, 0x40CB, 0x9E, 0x2E, 0x37, 0x8, 0x38, 0x7C, 0x6, 0x16 );
            /// <summary>
            /// Script, Image, Html, Binary and FileTransfer differ only in the last digit of the
            /// first group. A slip in that one digit would silently map one type onto another
            /// instead of failing.
            /// </summary>
            public static readonly Guid Script = new Guid( "72178C22-E45B-11D5-BC2A-00B0D0F3F4AB" );
            public static readonly Guid Image = new Guid( "72178C23-E45B-11D5-BC2A-00B0D0F3F4AB" );
            public static readonly Guid Html = new Guid( "72178C24-E45B-11D5-BC2A-00B0D0F3F4AB" );
            public static readonly Guid Binary = new Guid( "72178C25-E45B-11D5-BC2A-00B0D0F3F4AB" );
            public static readonly Guid FileTransfer = new Guid( "72178C26-E45B-11D5-BC2A-00B0D0F3F4AB" );
            /// <summary>
            /// This entry has a different tail from the other string-form entries, so it cannot
            /// collide with any of them.
            /// </summary>
            public static readonly Guid Stream = new Guid( "E436EB83-524F-11CE-9F53-0020AF0BA770" );
        }

        /// <summary>
        /// Systematic naming for a set of <see cref="Guid"/> objects representing known video format subtypes.
        /// </summary>
        internal static class VideoFormats
        {
            /// <summary>
            /// Gets a <see cref="Guid"/> from a FourCC video subtype string.
            /// </summary>
            /// <param name="fourcc">The FourCC video subtype string.</param>
            /// <returns>A <see cref="Guid"/> represented by the fourcc subtype.</returns>
            internal static Guid FromFourCC( string fourcc )
            {
                // Guard against null before the string is indexed below.
                if ( fourcc == null )
                {
                    throw new ArgumentNullException( "format" );
                }

                // Length counts UTF-16 code units, so exactly four characters are required. A
                // shorter code has to be padded to four, as "dvc " is below with a trailing space.
                if ( fourcc.Length != 4 )
                {
                    throw new ArgumentException( "The format must be a string of four characters.", "format" );
                }

                // The four characters are packed into the first Guid field with the first
                // character in the lowest byte, and each character is meant to occupy one byte.
                // For "YUY2": 0x59 | 0x55 << 8 | 0x59 << 16 | 0x32 << 24 = 0x32595559. The other
                // ten arguments are a constant tail shared by every result, so two codes differ
                // only in their first four bytes. A fourth character of 0x80 or above makes the
                // int negative, but the Guid keeps the same 32 bits.
                return new Guid(
                    ( int )fourcc[ 0 ] | ( ( int )fourcc[ 1 ] << 8 ) | ( ( int )fourcc[ 2 ] << 16 ) | ( ( int )fourcc[ 3 ] << 24 ),
                    0x0000, 0x0010, 0x80, 0x00, 0x00, 0xAA, 0x00, 0x38, 0x9B, 0x71 );
            }

            /// <summary>
            /// These fields are initialized in textual order the first time VideoFormats is
            /// touched. An entry whose string is not exactly four characters makes FromFourCC throw
            /// at that point. The exception surfaces as a TypeInitializationException, which leaves
            /// every member of the class unusable.
            /// </summary>
            internal static readonly Guid AI44 = FromFourCC( "AI44" );
            internal static readonly Guid AYUV = FromFourCC( "AYUV" );
            /// <summary>
            /// Lower-case strings are packed as written, so "dv25" and "DV25" give different Guids.
            /// The upper-case field name does not change what is stored.
            /// </summary>
            internal static readonly Guid DV25 = FromFourCC( "dv25" );
            internal static readonly Guid DV50 = FromFourCC( "dv50" );
            /// <summary>
            /// The trailing space is part of the code and fills the fourth byte with 0x20. Trimming
            /// it would fail the length check and throw during type initialization.
            /// </summary>
            internal static readonly Guid DVC = FromFourCC( "dvc " );
            internal static readonly Guid DVH1 = FromFourCC( "dvh1" );
            internal static readonly Guid DVHD = FromFourCC( "dvhd" );
            internal static readonly Guid DVSD = FromFourCC( "dvsd" );
            internal static readonly Guid DVSL = FromFourCC( "dvsl" );
            /// <summary>
            /// Worked example: "H264" packs to 0x48 | 0x32 &lt;&lt; 8 | 0x36 &lt;&lt; 16 | 0x34
            /// &lt;&lt; 24 = 0x34363248.
            /// </summary>
            internal static readonly Guid H264 = FromFourCC( "H264" );
            internal static readonly Guid HEVC = FromFourCC( "HEVC" );
            /// <summary>
            /// The packed string is "HEVS", not the field name. Code that compares subtypes has to
            /// use this Guid rather than any string built from the name.
            /// </summary>
            internal static readonly Guid HEVCElementaryStream = FromFourCC( "HEVS" );
            internal static readonly Guid I420 = FromFourCC( "I420" );
            internal static readonly Guid IYUV = FromFourCC( "IYUV" );
            internal static readonly Guid M4S2 = FromFourCC( "M4S2" );
            internal static readonly Guid MJPG = FromFourCC( "MJPG" );
            internal static readonly Guid MP43 = FromFourCC( "MP43" );
            internal static readonly Guid MP4S = FromFourCC( "MP4S" );
            internal static readonly Guid MP4V = FromFourCC( "MP4V" );
            internal static readonly Guid MPG1 = FromFourCC( "MPG1" );
            internal static readonly Guid MSS1 = FromFourCC( "MSS1" );
            internal static readonly Guid MSS2 = FromFourCC( "MSS2" );
            internal static readonly Guid NV11 = FromFourCC( "NV11" );
            internal static readonly Guid NV12 = FromFourCC( "NV12" );
            /// <summary>
            /// Digits are packed as their character codes, not their numeric values. "P010" gives
            /// 0x50 | 0x30 &lt;&lt; 8 | 0x31 &lt;&lt; 16 | 0x30 &lt;&lt; 24 = 0x30313050.
            /// </summary>
            internal static readonly Guid P010 = FromFourCC( "P010" );
            internal static readonly Guid P016 = FromFourCC( "P016" );
            internal static readonly Guid P210 = FromFourCC( "P210" );
            internal static readonly Guid P216 = FromFourCC( "P216" );
            internal static readonly Guid UYVY = FromFourCC( "UYVY" );
            /// <summary>
            /// As with the dv entries, the lower-case "v" is kept. "V210" would produce a different
            /// first byte, 0x56 instead of 0x76.
            /// </summary>
            internal static readonly Guid V210 = FromFourCC( "v210" );
            internal static readonly Guid V216 = FromFourCC( "v216" );
            internal static readonly Guid V410 = FromFourCC( "v410" );
            internal static readonly Guid WMV1 = FromFourCC( "WMV1" );
            internal static readonly Guid WMV2 = FromFourCC( "WMV2" );
            internal static readonly Guid WMV3 = FromFourCC( "WMV3" );
            internal static readonly Guid WVC1 = FromFourCC( "WVC1" );
            internal static readonly Guid Y210 = FromFourCC( "Y210" );
            internal static readonly Guid Y216 = FromFourCC( "Y216" );
            internal static readonly Guid Y410 = FromFourCC( "Y410" );
            internal static readonly Guid Y416 = FromFourCC( "Y416" );
            internal static readonly Guid Y41P = FromFourCC( "Y41P" );
            internal static readonly Guid Y41T = FromFourCC( "Y41T" );
            internal static readonly Guid Y42T = FromFourCC( "Y42T" );
            internal static readonly Guid YUY2 = FromFourCC( "YUY2" );
            internal static readonly Guid YV12 = FromFourCC( "YV12" );
            internal static readonly Guid YVU9 = FromFourCC( "YVU9" );
            internal static readonly Guid YVYU = FromFourCC( "YVYU" );
        }

        /// <summary>
        /// Specifies the data type of an attribute value.
        /// </summary>
        internal enum AttributeType
        {
            /// <summary>
            /// Attribute value is a <see cref="uint"/>.
            /// </summary>
            UInt32 = 19,
            /// <summary>
            /// Attribute value is a <see cref="ulong"/>.
            /// </summary>
            UInt64 = 21,
            /// <summary>
            /// Attribute is a <see cref="double"/>.
            /// </summary>
            Double = 5,
            /// <summary>
            /// Attribute is a <see cref="Guid"/>.
            /// </summary>
            Guid = 72,
            /// <summary>
            /// Attribute is a string.
            /// </summary>
            String = 31,
            /// <summary>
            /// Attribute is a byte array.
            /// </summary>
            Blob = 0x1011,
            /// <summary>
            /// Attribute is an <see cref="IUnknown"/> object.
            /// </summary>
            IUnknown = 13
        }

        /// <summary>
        /// Specifies how to compare two sets of attributes.
        /// </summary>
        internal enum AttributesMatchType
        {
            /// <summary>
            /// Compare our attributes to their attributes.
            /// </summary>
            OurItems,
            /// <summary>
            /// Compare their attributes to our attributes.
            /// </summary>
            TheirItems,
            /// <summary>
            /// Test all attributes for a match.
            /// </summary>
            AllItems,
            /// <summary>
            /// Test common attributes for a match.
            /// </summary>
            Intersection,
            /// <summary>
            /// Test if our attributes are a subset of their attributes.
            /// </summary>
            Smaller
        }

        /// <summary>
        /// Exposes methods that manage a set of CPropVariant attributes. This interface is
        /// the base interface for several Media Foundation interfaces and interface pointer
        /// types, including <see cref="IMFMediaType"/>.
        /// </summary>
        [ComImport]
        [InterfaceType( ComInterfaceType.InterfaceIsIUnknown )]
        [Guid( "2CD2D921-C447-44A7-A13C-4ADABFC247E3" )]
        public interface IMFAttributes
        {
            /// <summary>
            /// Retrieves the value associated with a key.
            /// </summary>
            /// <param name="key">The GUID key of the item to retrieve.</param>
            /// <param name="value">The address of a variable that receives the attribute value.</param>
            void GetItem( [MarshalAs( UnmanagedType.LPStruct )] Guid key, IntPtr value );

            /// <summary>
            /// Retrieves the data type of an attribute.
            /// </summary>
            /// <param name="key">The GUID key of the item to retrieve.</param>
            /// <returns>The attribute type.</returns>
            AttributeType GetItemType( [MarshalAs( UnmanagedType.LPStruct )] Guid key );

            /// <summary>
            /// Queries whether an item stored in this object has the specified property
            /// value.
            /// </summary>
            /// <param name="key">The GUID key of the attribute to check.</param>
            /// <param name="value">A value of the same type as the attribute, or <see cref="IntPtr.Zero" />.
            /// The method will compare this value to the stored attribute value. You can
            /// also pass the value <see cref="IntPtr.Zero" /> to test whether the attribute
            /// has been set..</param>
            /// <returns><c>true</c> if the search criteria is a match.</returns>
            bool CompareItem( [MarshalAs( UnmanagedType.LPStruct )] Guid key, IntPtr value );

            /// <summary>
            /// Compares the attributes on this object with the attributes on another object.
            /// </summary>
            /// <param name="theirs">A pointer to the <see cref="IMFAttributes"/> interface of the other object,
            /// or <c>null</c> to compare with an empty set of attributes.</param>
            /// <param name="matchType">The <see cref="AttributesMatchType"/> type to compare</param>
            /// <returns><c>true</c> if they match.</returns>
            bool Compare( [MarshalAs( UnmanagedType.Interface )] IMFAttributes theirs, AttributesMatchType matchType );

            /// <summary>
            /// Retrieves a UINT32 attribute that was stored using <see cref="SetUInt32"/>.
            /// </summary>
            /// <param name="key">The GUID key of the item to retrieve.</param>
            /// <returns>The attribute value</returns>
            uint GetUInt32( [MarshalAs( UnmanagedType.LPStruct )] Guid key );

            /// <summary>
            /// Retrieves a UINT64 attribute that was stored using <see cref="SetUInt64"/>.
            /// </summary>
            /// <param name="key">The GUID key of the item to retrieve.</param>
            /// <returns>The attribute value</returns>
            ulong GetUInt64( [MarshalAs( UnmanagedType.LPStruct )] Guid key );

            /// <summary>
            /// Retrieves a double attribute that was stored using <see cref="SetDouble"/>.
            /// </summary>
            /// <param name="key">The GUID key of the item to retrieve.</param>
            /// <returns>The attribute value</returns>
            double GetDouble( [MarshalAs( UnmanagedType.LPStruct )] Guid key );

            /// <summary>
            /// Retrieves a GUID attribute that was stored using <see cref="SetGuid"/>.
            /// </summary>
            /// <param name="key">The GUID key of the item to retrieve.</param>
            /// <returns>The attribute value</returns>
            Guid GetGuid( [MarshalAs( UnmanagedType.LPStruct )] Guid key );

            /// <summary>
            /// Retrieves the length of a wide string attribute that was stored using <see cref="SetString"/>.
            /// </summary>
            /// <param name="key">The GUID key of the item to retrieve.</param>
            /// <returns>The length of the string, in characters. The length does not include the terminating NULL character.</returns>
            uint GetStringLength( [MarshalAs( UnmanagedType.LPStruct )] Guid key );

            /// <summary>
            /// Retrieves a wide-character string attribute that was stored using <see cref="SetString"/>
            /// </summary>
            /// <param name="key">The GUID key of the item to retrieve.</param>
            /// <param name="buffer">A pointer to a buffer that receives the string.</param>
            /// <param name="bufferSize">
            /// The number of characters in the buffer. This number must be large enough to hold the string
            /// plus the terminating <c>NULL</c> character. Call <see cref="GetStringLength"/> to determine the required
            /// buffer size.</param>
            /// <returns>The number of characters copied into the buffer, not including the terminating
            /// <c>NULL</c> character.</returns>
            uint GetString( [MarshalAs( UnmanagedType.LPStruct )] Guid key, [MarshalAs( UnmanagedType.LPWStr )] StringBuilder buffer, uint bufferSize );

            /// <summary>
            /// Gets the string from attribute.
            /// </summary>
            /// <param name="key">The key.</param>
            /// <param name="value">The value.</param>
            /// <returns>
            /// The number of wide characters in the string, not including the terminating null character.
            /// </returns>
            uint GetAllocatedString(
                [MarshalAs( UnmanagedType.LPStruct )] Guid key,
                [MarshalAs( UnmanagedType.LPWStr )] out string value );

            /// <summary>
            /// Retrieves the size of a byte array attribute that was stored using <see cref="SetBlob"/>.
            /// </summary>
            /// <param name="key">The GUID key of the item to retrieve.</param>
            /// <returns>The size of the buffer required to hold the byte array.</returns>
            uint GetBlobSize( [MarshalAs( UnmanagedType.LPStruct )] Guid key );

            /// <summary>
            /// Retrieves a byte array attribute that was stored using <see cref="SetBlob"/>.
            /// </summary>
            /// <param name="key">The GUID key of the item to retrieve.</param>
            /// <param name="buffer">A pointer to a buffer that receives the array contents.</param>
            /// <param name="bufferSize">
            /// The size of the pBuf buffer, in bytes. This number must be at least as large as the size of
            /// the array. To get the required buffer size, call <see cref="GetBlobSize"/>.
            /// </param>
            /// <returns>
            /// The number of bytes copied into the pBuf buffer. This parameter receives the same value as the pcbBlobSize
            /// parameter returned by <see cref="GetBlobSize"/>.
            /// </returns>
            uint GetBlob(
                [MarshalAs( UnmanagedType.LPStruct )] Guid key,
                [Out, MarshalAs( UnmanagedType.LPArray )] byte[] buffer,
                uint bufferSize );

            /// <summary>
            /// Gets the allocated blob.
            /// </summary>
            /// <param name="key">The key.</param>
            /// <param name="ppBuf">The pp buf.</param>
            /// <returns></returns>
            uint GetAllocatedBlob( [MarshalAs( UnmanagedType.LPStruct )] Guid key, out IntPtr ppBuf );

            /// <summary>
            /// Retrieves an <see cref="IUnknown"/> pointer that was stored in the object's attribute store by using
            /// <see cref="SetUnknown"/>.
            /// </summary>
            /// <param name="key">The GUID key of the item to retrieve.</param>
            /// <param name="riid">The interface identifier (IID) of the requested interface.</param>
            /// <returns>The pointer to the interface</returns>
            [return:MarshalAs(UnmanagedType.IUnknown)]
            object GetUnknown(
                [MarshalAs( UnmanagedType.LPStruct )] Guid key,
                [MarshalAs( UnmanagedType.LPStruct )] Guid riid );

            /// <summary>
            /// Associates an attribute with a PROPVARIANT value.
            /// </summary>
            /// <param name="key">The GUID key of the item to set.</param>
            /// <param name="value">The value to set</param>
            void SetItem( [MarshalAs( UnmanagedType.LPStruct )] Guid key, IntPtr value );

            /// <summary>
            /// Removes an item from the attributes.
            /// </summary>
            /// <param name="key">The GUID key of the item to remove.</param>
            void DeleteItem( [MarshalAs( UnmanagedType.LPStruct )] Guid key );

            /// <summary>
            /// Removes all items from the attributes.
            /// </summary>
            void DeleteAllItems();

            /// <summary>
            /// Associates an attribute with an unsigned 32-bit integer.
            /// </summary>
            /// <param name="key">The GUID key of the item to set.</param>
            /// <param name="value">The value.</param>
            void SetUInt32( [MarshalAs( UnmanagedType.LPStruct )] Guid key, uint value );

            /// <summary>
            /// Associates an attribute with an unsigned 64-bit integer.
            /// </summary>
            /// <param name="key">The GUID key of the item to set.</param>
            /// <param name="value">The value.</param>
            void SetUInt64( [MarshalAs( UnmanagedType.LPStruct )] Guid key, ulong value );

            /// <summary>
            /// Associates an attribute with a <see cref="double"/> value.
            /// </summary>
            /// <param name="key">The GUID key of the item to set.</param>
            /// <param name="value">The value.</param>
            void SetDouble( [MarshalAs( UnmanagedType.LPStruct )] Guid key, double value );

            /// <summary>
            /// Associates an attribute with a <see cref="Guid">GUID</see> value.
            /// </summary>
            /// <param name="key">The GUID key of the item to set.</param>
            /// <param name="value">The value.</param>
            void SetGuid( [MarshalAs( UnmanagedType.LPStruct )] Guid key, [MarshalAs( UnmanagedType.LPStruct )] Guid value );

            /// <summary>
            /// Associates an attribute with a wide-character string.
            /// </summary>
            /// <param name="key">The GUID key of the item to set.</param>
            /// <param name="value">The value.</param>
            void SetString( [MarshalAs( UnmanagedType.LPStruct )] Guid key, [MarshalAs( UnmanagedType.LPWStr )] string value );

            /// <summary>
            /// Associates an attribute with a binary large object (BLOB), represented as a byte array.
            /// </summary>
            /// <param name="key">The GUID key of the item to set.</param>
            /// <param name="value">The value.</param>
            /// <param name="length">The length of the pBuf buffer, in bytes.</param>
            void SetBlob(
                [MarshalAs( UnmanagedType.LPStruct )] Guid key,
                [MarshalAs( UnmanagedType.LPArray, SizeParamIndex = 2 )] byte[] value,
                uint length );

            /// <summary>
            /// Associates an attribute with an <see cref="IUnknown"/> pointer.
            /// </summary>
            /// <param name="key">The GUID key of the item to set.</param>
            /// <param name="value">The value.</param>
            void SetUnknown( [MarshalAs( UnmanagedType.LPStruct )] Guid key, [MarshalAs( UnmanagedType.IUnknown)] object value);

            /// <summary>
            /// Locks the attribute store so that no other thread can access it.
            /// </summary>
            void LockStore(); // NOTE: Do NOT mark this with PreserveSig

            /// <summary>
            /// Unlocks the attribute store.
            /// </summary>
            void UnlockStore(); // NOTE: Do NOT mark this with PreserveSig

            /// <summary>
            /// Gets the number of attributes set on this object.
            /// </summary>
            /// <returns>The number of attributes.</returns>
            uint GetCount();

            /// <summary>
            /// Gets a value indicating the item by index.
            /// </summary>
            /// <param name="index">The zero-based index of the attribute within the attributes.</param>
            /// <param name="key">Receives the attribute key.</param>
            /// <param name="value">Receives a <see cref="PropVariant" /> with the attribute value.</param>
            void GetItemByIndex(
                uint index,
                out Guid key,
                IntPtr value );

            /// <summary>
            /// Copies all of the attributes from this object into another attribute store.
            /// </summary>
            /// <param name="destination">A pointer to the <see cref="IMFAttributes"/> interface of the destination
            /// attribute store.</param>
            void CopyAllItems( [MarshalAs( UnmanagedType.Interface )] IMFAttributes destination );
        }

        /// <summary>
        /// Represents a block of memory that contains media data. This interface is the fundamental unit of buffer
        /// management in the Media Foundation platform.
        /// </summary>
        [ComImport]
        [Guid( "045FA593-8799-42B8-BC8D-8968C6453507" )]
        [InterfaceType( ComInterfaceType.InterfaceIsIUnknown )]
        public interface IMFMediaBuffer
        {
            /// <summary>
            /// Gives the caller access to the memory in the buffer.
            /// </summary>
            /// <param name="buffer">Receives a pointer to the start of the contiguous memory block.</param>
            /// <param name="maxLength">Receives the length of the contiguous memory block (length of <c>pBuffer</c>), in bytes.</param>
            /// <param name="currentLength">
            /// Receives the length of the valid data in the buffer, in bytes.
            /// </param>
            void Lock( out IntPtr buffer, out int maxLength, out int currentLength );

            /// <summary>
            /// Unlocks a buffer that was previously locked.
            /// </summary>
            void Unlock();

            /// <summary>
            /// Retrieves the length of the valid data in the buffer.
            /// </summary>
            /// <returns>The length of the valid data, in bytes.</returns>
            int GetCurrentLength();

            /// <summary>
            /// Sets the length of the valid data in the buffer.
            /// </summary>
            /// <param name="currentLength">Length of the valid data in the buffer, in bytes.</param>
            void SetCurrentLength( int currentLength );

            /// <summary>
            /// Retrieves the allocated size of the buffer.
            /// </summary>
            /// <returns>The maximum size of the buffer, in bytes.</returns>
            int GetMaxLength();
        }

        /// <summary>
        /// Describes the format of a media stream (MF).
        /// </summary>
        [ComImport]
        [InterfaceType( ComInterfaceType.InterfaceIsIUnknown )]
        [Guid( "44AE0FA8-EA31-4109-8D2E-4CAE4997C555" )]
        public interface IMFMediaType
        {
            // The IMFAttributes methods are repeated here so that the COM vtable layout is preserved.
            void GetItem( [MarshalAs( UnmanagedType.LPStruct )] Guid key, IntPtr value );
            /// <summary>
            /// The method order from here to CopyAllItems must be exactly that of IMFAttributes,
            /// because COM calls are dispatched by vtable position. Inserting, removing or
            /// reordering one line shifts GetMajorType and every later method onto the wrong native
            /// function. GetItemType returns AttributeType, whose numeric values must stay equal to
            /// the platform's type codes.
            /// </summary>
            AttributeType GetItemType( [MarshalAs( UnmanagedType.LPStruct )] Guid key );
            bool CompareItem( [MarshalAs( UnmanagedType.LPStruct )] Guid key, IntPtr value );
            /// <summary>
            /// To compare against another media type, cast it to IMFAttributes. The runtime
            /// resolves that cast by querying the underlying COM object.
            /// </summary>
            bool Compare( [MarshalAs( UnmanagedType.Interface )] IMFAttributes theirs, AttributesMatchType matchType );
            uint GetUInt32( [MarshalAs( UnmanagedType.LPStruct )] Guid key );
            ulong GetUInt64( [MarshalAs( UnmanagedType.LPStruct )] Guid key );
            double GetDouble( [MarshalAs( UnmanagedType.LPStruct )] Guid key );
            /// <summary>
            /// This reads back the keys written by CreateMediaType(Guid, Guid). When the key is
            /// absent, the call fails; with PreserveSig off, that failure arrives as a COMException
            /// whose HResult is the AttributeNotFound value in Result.
            /// </summary>
            Guid GetGuid( [MarshalAs( UnmanagedType.LPStruct )] Guid key );
            uint GetStringLength( [MarshalAs( UnmanagedType.LPStruct )] Guid key );
            /// <summary>
            /// The StringBuilder's capacity must be at least bufferSize. The native side writes up
            /// to that many characters, including the terminator, into the marshaled buffer.
            /// </summary>
            uint GetString( [MarshalAs( UnmanagedType.LPStruct )] Guid key, [MarshalAs( UnmanagedType.LPWStr )] StringBuilder buffer, uint bufferSize );
            /// <summary>
            /// The marshaler copies the native string into the out value and frees the native copy
            /// with CoTaskMemFree, so the caller has nothing to release.
            /// </summary>
            uint GetAllocatedString(
                [MarshalAs( UnmanagedType.LPStruct )] Guid key,
                [MarshalAs( UnmanagedType.LPWStr )] out string value );
            uint GetBlobSize( [MarshalAs( UnmanagedType.LPStruct )] Guid key );
            /// <summary>
            /// bufferSize must not exceed buffer.Length, because the native side writes up to that
            /// many bytes into the array passed in.
            /// </summary>
            uint GetBlob(
                [MarshalAs( UnmanagedType.LPStruct )] Guid key,
                [Out, MarshalAs( UnmanagedType.LPArray )] byte[] buffer,
                uint bufferSize );
            /// <summary>
            /// ppBuf points to native memory that the marshaler does not free. After copying the
            /// bytes out, the caller has to release it with Marshal.FreeCoTaskMem.
            /// </summary>
            uint GetAllocatedBlob( [MarshalAs( UnmanagedType.LPStruct )] Guid key, out IntPtr ppBuf );
            /// <summary>
            /// The result comes back as a plain object. Cast it to the interface named by riid.
            /// </summary>
            [return: MarshalAs( UnmanagedType.IUnknown )]
            object GetUnknown(
                [MarshalAs( UnmanagedType.LPStruct )] Guid key,
                [MarshalAs( UnmanagedType.LPStruct )] Guid riid );
            /// <summary>
            /// value is a raw pointer to a PROPVARIANT. The caller lays out, fills and later clears
            /// that structure.
            /// </summary>
            void SetItem( [MarshalAs( UnmanagedType.LPStruct )] Guid key, IntPtr value );
            void DeleteItem( [MarshalAs( UnmanagedType.LPStruct )] Guid key );
            void DeleteAllItems();
            void SetUInt32( [MarshalAs( UnmanagedType.LPStruct )] Guid key, uint value );
            void SetUInt64( [MarshalAs( UnmanagedType.LPStruct )] Guid key, ulong value );
            void SetDouble( [MarshalAs( UnmanagedType.LPStruct )] Guid key, double value );
            void SetGuid( [MarshalAs( UnmanagedType.LPStruct )] Guid key, [MarshalAs( UnmanagedType.LPStruct )] Guid value );
            void SetString( [MarshalAs( UnmanagedType.LPStruct )] Guid key, [MarshalAs( UnmanagedType.LPWStr )] string value );
            /// <summary>
            /// SizeParamIndex = 2 ties the marshaled array length to the length argument, so length
            /// must not exceed value.Length.
            /// </summary>
            void SetBlob(
                [MarshalAs( UnmanagedType.LPStruct )] Guid key,
                [MarshalAs( UnmanagedType.LPArray, SizeParamIndex = 2 )] byte[] value,
                uint length );
            void SetUnknown( [MarshalAs( UnmanagedType.LPStruct )] Guid key, [MarshalAs( UnmanagedType.IUnknown )] object value );
            /// <summary>
            /// Keep LockStore and UnlockStore in step with their IMFAttributes declarations,
            /// including the signature rule noted there. Every LockStore needs a matching
            /// UnlockStore.
            /// </summary>
            void LockStore();
            void UnlockStore();
            /// <summary>
            /// Together with GetItemByIndex, this enumerates the store. Valid indices run from 0 to
            /// the count minus 1, and an empty store returns 0.
            /// </summary>
            uint GetCount();
            /// <summary>
            /// value must point to caller-allocated PROPVARIANT memory. The caller clears it after
            /// reading, because the item's data is placed there rather than in a managed object.
            /// </summary>
            void GetItemByIndex(
                uint index,
                out Guid key,
                IntPtr value );
            /// <summary>
            /// This is the last inherited slot. GetMajorType below must stay directly after it.
            /// </summary>
            void CopyAllItems( [MarshalAs( UnmanagedType.Interface )] IMFAttributes destination );

            /// <summary>
            /// Retrieves the major type of this media type.
            /// </summary>
            /// <returns>A GUID that is the major type.</returns>
            Guid GetMajorType();

            /// <summary>
            /// Queries whether the media type is a compressed format.
            /// </summary>
            /// <returns><c>true</c> if the media type is compressed or <c>false</c> if it is uncompressed.</returns>
            bool IsCompressedFormat();

            /// <summary>
            /// Compares this media type to another media type to see how much they match.
            /// </summary>
            /// <param name="mediaType">A pointer to the <see cref="IMFMediaType"/> interface of the other media type.</param>
            /// <returns>
            /// A combination of zero or more bit flags describing the similarities between the media types.
            /// </returns>
            MediaTypeEquals IsEqual( [MarshalAs( UnmanagedType.Interface )] IMFMediaType mediaType );

            /// <summary>
            /// Gets an alternative representation of the media type.
            /// </summary>
            /// <param name="representation">
            /// The GUID that specifies which representation to return. Currently only the value
            /// <c>GUID_NULL</c> is defined.</param>
            /// <returns>A pointer to an allocated buffer that contains the representation data.</returns>
            IntPtr GetRepresentation( Guid representation );

            /// <summary>
            /// Frees a representation of the media type that was allocated by calling
            /// <see cref="GetRepresentation"/>.
            /// </summary>
            /// <param name="representation">A GUID that specifies the representation type.</param>
            /// <param name="value">A pointer to an allocated buffer that contains the representation data.</param>
            void FreeRepresentation( Guid representation, IntPtr value );
        }

        /// <summary>
        /// Represents a media sample, which is a container object for media data.
        /// </summary>
        [ComImport]
        [InterfaceType( ComInterfaceType.InterfaceIsIUnknown )]
        [Guid( "C40A00F2-B93A-4D80-AE8C-5A1C634F58E4" )]
        public interface IMFSample
        {
            // The IMFAttributes methods are repeated here so that the COM vtable layout is preserved.
            void GetItem( [MarshalAs( UnmanagedType.LPStruct )] Guid key, IntPtr value );
            /// <summary>
            /// As in IMFMediaType, these declarations must mirror IMFAttributes in count and order.
            /// Otherwise GetSampleFlags and every later sample method lands on the wrong native
            /// slot.
            /// </summary>
            AttributeType GetItemType( [MarshalAs( UnmanagedType.LPStruct )] Guid key );
            bool CompareItem( [MarshalAs( UnmanagedType.LPStruct )] Guid key, IntPtr value );
            bool Compare( [MarshalAs( UnmanagedType.Interface )] IMFAttributes theirs, AttributesMatchType matchType );
            uint GetUInt32( [MarshalAs( UnmanagedType.LPStruct )] Guid key );
            ulong GetUInt64( [MarshalAs( UnmanagedType.LPStruct )] Guid key );
            double GetDouble( [MarshalAs( UnmanagedType.LPStruct )] Guid key );
            Guid GetGuid( [MarshalAs( UnmanagedType.LPStruct )] Guid key );
            uint GetStringLength( [MarshalAs( UnmanagedType.LPStruct )] Guid key );
            uint GetString( [MarshalAs( UnmanagedType.LPStruct )] Guid key, [MarshalAs( UnmanagedType.LPWStr )] StringBuilder buffer, uint bufferSize );
            uint GetAllocatedString(
                [MarshalAs( UnmanagedType.LPStruct )] Guid key,
                [MarshalAs( UnmanagedType.LPWStr )] out string value );
            uint GetBlobSize( [MarshalAs( UnmanagedType.LPStruct )] Guid key );
            /// <summary>
            /// bufferSize must not exceed buffer.Length, because the native side writes up to that
            /// many bytes into the array passed in.
            /// </summary>
            uint GetBlob(
                [MarshalAs( UnmanagedType.LPStruct )] Guid key,
                [Out, MarshalAs( UnmanagedType.LPArray )] byte[] buffer,
                uint bufferSize );
            /// <summary>
            /// The returned block is native memory that the caller releases with
            /// Marshal.FreeCoTaskMem after copying it out.
            /// </summary>
            uint GetAllocatedBlob( [MarshalAs( UnmanagedType.LPStruct )] Guid key, out IntPtr ppBuf );
            [return: MarshalAs( UnmanagedType.IUnknown )]
            object GetUnknown(
                [MarshalAs( UnmanagedType.LPStruct )] Guid key,
                [MarshalAs( UnmanagedType.LPStruct )] Guid riid );
            /// <summary>
            /// value is a raw PROPVARIANT pointer whose layout and lifetime the caller manages.
            /// </summary>
            void SetItem( [MarshalAs( UnmanagedType.LPStruct )] Guid key, IntPtr value );
            void DeleteItem( [MarshalAs( UnmanagedType.LPStruct )] Guid key );
            void DeleteAllItems();
            void SetUInt32( [MarshalAs( UnmanagedType.LPStruct )] Guid key, uint value );
            void SetUInt64( [MarshalAs( UnmanagedType.LPStruct )] Guid key, ulong value );
            void SetDouble( [MarshalAs( UnmanagedType.LPStruct )] Guid key, double value );
            void SetGuid( [MarshalAs( UnmanagedType.LPStruct )] Guid key, [MarshalAs( UnmanagedType.LPStruct )] Guid value );
            void SetString( [MarshalAs( UnmanagedType.LPStruct )] Guid key, [MarshalAs( UnmanagedType.LPWStr )] string value );
            void SetBlob(
                [MarshalAs( UnmanagedType.LPStruct )] Guid key,
                [MarshalAs( UnmanagedType.LPArray, SizeParamIndex = 2 )] byte[] value,
                uint length );
            void SetUnknown( [MarshalAs( UnmanagedType.LPStruct )] Guid key, [MarshalAs( UnmanagedType.IUnknown )] object value );
            /// <summary>
            /// Keep LockStore and UnlockStore in step with their IMFAttributes declarations. Every
            /// LockStore needs a matching UnlockStore.
            /// </summary>
            void LockStore();
            void UnlockStore();
            uint GetCount();
            /// <summary>
            /// value must point to caller-allocated PROPVARIANT memory, which the caller clears
            /// after reading.
            /// </summary>
            void GetItemByIndex(
                uint index,
                out Guid key,
                IntPtr value );
            /// <summary>
            /// This is the last inherited slot. GetSampleFlags below must stay directly after it,
            /// or every sample method shifts by one.
            /// </summary>
            void CopyAllItems( [MarshalAs( UnmanagedType.Interface )] IMFAttributes destination );

            /// <summary>
            /// Gets the a bitwise OR of zero or more flags.
            /// </summary>
            /// <returns></returns>
            uint GetSampleFlags();

            /// <summary>
            /// Sets the flags for this sample.
            /// </summary>
            /// <param name="flags">A bitwise OR of zero or more flags.</param>
            void SetSampleFlags( uint flags );

            /// <summary>
            /// Gets the sample time, in 100-nanosecond units.
            /// </summary>
            /// <returns></returns>
            TimeSpan GetSampleTime();

            /// <summary>
            /// Sets the sample time, in 100-nanosecond units.
            /// </summary>
            /// <param name="sampleTime">The time stamp, in 100-nanosecond units.</param>
            void SetSampleTime( TimeSpan sampleTime );

            /// <summary>
            /// Gets the sample duration.
            /// </summary>
            /// <returns>The duration of the sample, in 100-nanosecond units.</returns>
            TimeSpan GetSampleDuration();

            /// <summary>
            /// Sets the sample duration.
            /// </summary>
            /// <param name="sampleDuration">The duration, in 100-nanosecond units.</param>
            void SetSampleDuration( TimeSpan sampleDuration );

            /// <summary>
            /// Retrieves the number of buffers in the sample.
            /// </summary>
            /// <returns>The number of buffers.</returns>
            int GetBufferCount();

            /// <summary>
            /// Retrieves a buffer byt its index.
            /// </summary>
            /// <param name="index">The zero-based index of the buffer.</param>
            /// <returns>The <see cref="IMFMediaBuffer"/> interface at the given buffer.</returns>
            [return: MarshalAs( UnmanagedType.Interface )]
            IMFMediaBuffer GetBufferByIndex( int index );

            /// <summary>
            /// Converts a sample with multiple buffers into a sample with a single buffer.
            /// </summary>
            /// <returns>
            /// A pointer to the <see cref="IMFMediaBuffer" /> interface of the new buffer object. 
            /// This object contains a buffer that is large enough for the sample media data. 
            /// The method also copies the media data from the original sample buffers into the new buffer.
            /// </returns>
            [return: MarshalAs( UnmanagedType.Interface )]
            IMFMediaBuffer ConvertToContiguousBuffer();

            /// <summary>
            /// Adds a buffer to the end of the list of buffers in the sample.
            /// </summary>
            /// <param name="buffer">A pointer to the <see cref="IMFMediaBuffer"/> interface.</param>
            void AddBuffer( [MarshalAs( UnmanagedType.Interface )] IMFMediaBuffer buffer );

            /// <summary>
            /// Removes a buffer at a specified index in the list of buffers in the sample.
            /// </summary>
            /// <param name="index">The zero-based index of the buffer to remove.</param>
            void RemoveBufferByIndex( int index );

            /// <summary>
            /// Removes all buffers from the sample.
            /// </summary>
            void RemoveAllBuffers();

            /// <summary>
            /// Gets the total length of the data in all buffers in the sample.
            /// </summary>
            /// <returns></returns>
            int GetTotalLength();

            /// <summary>
            /// Copies the sample data into the provided buffer.
            /// </summary>
            /// <param name="buffer">A pointer to the <see cref="IMFMediaBuffer"/> interface.</param>
            void CopyToBuffer( [MarshalAs( UnmanagedType.Interface )] IMFMediaBuffer buffer );
        }

        /// <summary>
        /// Renders or transforms samples containining data from a media stream. Examples of media transforms include
        /// encoders, decoders, multiplexers, demultiplexers, and video renderers.
        /// </summary>
        [ComImport]
        [InterfaceType( ComInterfaceType.InterfaceIsIUnknown )]
        [Guid( "BF94C121-5B05-4E6F-8000-BA598961414D" )]
        internal interface IMFTransform
        {
            /// <summary>
            /// Gets the minimum and maximum number of input and output streams for this transform.
            /// </summary>
            /// <param name="inputMinimum">Receives the minimum number of input streams.</param>
            /// <param name="inputMaximum">Receives the maximum number of input streams.</param>
            /// <param name="outputMinimum">Receives the minimum number of output streams.</param>
            /// <param name="outputMaximum">Receives the maximum number of output streams.</param>
            void GetStreamLimits(
                out int inputMinimum,
                out int inputMaximum,
                out int outputMinimum,
                out int outputMaximum );

            /// <summary>
            /// Gets the current number of input and output streams on this transform.
            /// </summary>
            /// <param name="inputStreams">Receives the number of input streams.</param>
            /// <param name="outputStreams">Receives the number of output streams.</param>
            void GetStreamCount(
                out int inputStreams,
                out int outputStreams );

            /// <summary>
            /// Gets the stream identifiers for the input and output streams on this transform. Stream identifiers are
            /// used in other methods of the IMFTransform interface.
            /// </summary>
            /// <param name="inputIDArraySize">The number of elements in the <paramref name="inputIDs" /> array.</param>
            /// <param name="inputIDs">
            /// Receives the input stream identifers. The buffer allocated for this array must be large enough to hold
            /// one <c>DWORD</c> for each input stream. To get the required size, call <see cref="GetStreamCount" />.
            /// </param>
            /// <param name="outputIDArraySize">The number of elements in the <paramref name="outputIDs"/> array.</param>
            /// <param name="outputIDs">
            /// Receives the output stream identifiers. The buffer allocated for this array must be large enough to hold
            /// one <c>DWORD</c> for each output stream. To get the required size, call
            /// <see cref="GetStreamCount"/>.
            /// </param>
            void GetStreamIDs(
                int inputIDArraySize,
                [Out, MarshalAs( UnmanagedType.LPArray, SizeParamIndex = 0 )] int[] inputIDs,
                int outputIDArraySize,
                [Out, MarshalAs( UnmanagedType.LPArray, SizeParamIndex = 2 )] int[] outputIDs );

            /// <summary>
            /// Place holder for ABI compatibility, do not call.
            /// </summary>
            [EditorBrowsable( EditorBrowsableState.Never )]
            void Placeholder_GetInputStreamInfo();
            /// <summary>
            /// Place holder for ABI compatibility, do not call.
            /// </summary>
            [EditorBrowsable( EditorBrowsableState.Never )]
            void Placeholder_GetOutputStreamInfo();

            /// <summary>
            /// Gets the global attribute store for this transform.
            /// </summary>
            /// <returns>
            /// A pointer to the <see cref="IMFAttributes"/> interface of the attribute store.
            /// </returns>
            [return: MarshalAs( UnmanagedType.Interface )]
            IMFAttributes GetAttributes();

            /// <summary>
            /// Gets the attributes for an input stream on this transform.
            /// </summary>
            /// <param name="inputStreamID">Input stream identifier, or zero for the first input stream.</param>
            /// <returns>A pointer to the <see cref="IMFAttributes"/> interface of the attribute store.</returns>
            [return: MarshalAs( UnmanagedType.Interface )]
            IMFAttributes GetInputStreamAttributes( int inputStreamID );

            /// <summary>
            /// Gets the attributes for an output stream on this transform.
            /// </summary>
            /// <param name="outputStreamID">Output stream identifier, or zero for the first output stream.</param>
            /// <returns>A pointer to the <see cref="IMFAttributes"/> interface of the attribute store.</returns>
            [return: MarshalAs( UnmanagedType.Interface )]
            IMFAttributes GetOutputStreamAttributes( int outputStreamID );

            /// <summary>
            /// Removes an input stream from this transform.
            /// </summary>
            /// <param name="streamID">Input stream identifier.</param>
            void DeleteInputStream( int streamID );

            /// <summary>
            /// Adds one or more new input streams to this transform.
            /// </summary>
            /// <param name="count">Number of streams to add.</param>
            /// <param name="streamIDs">An array of input stream identifiers of length <paramref name="count"/>, specifying the new input streams to be added.</param>
            void AddInputStreams( int count, [In, MarshalAs( UnmanagedType.LPArray, SizeParamIndex = 0 )] int[] streamIDs );

            /// <summary>
            /// Gets an available input media type for this Media Foundation transform (MFT).
            /// Use this method to list all of the valid input types known to the MFT.
            /// </summary>
            /// <param name="inputStreamID">Input stream identifier.</param>
            /// <param name="typeIndex">The zero-based index of the media type to retrieve.</param>
            /// <returns>A pointer to the <see cref="IMFMediaType"/> interface of the media type specified by the stream identifier parameter <paramref name="inputStreamID" />.</returns>
            [return: MarshalAs( UnmanagedType.Interface )]
            IMFMediaType GetInputAvailableType( int inputStreamID, int typeIndex );

            /// <summary>
            /// Gets an available output media type for this Media Foundation transform (MFT).
            /// Use this method to list all of the valid output types known to the MFT.
            /// </summary>
            /// <param name="outputStreamID">Output stream identifier.</param>
            /// <param name="typeIndex">Zero-based index of the media type to retrieve.</param>
            /// <returns>A pointer to the <see cref="IMFMediaType"/> interface.</returns>
            [return: MarshalAs( UnmanagedType.Interface )]
            IMFMediaType GetOutputAvailableType( int outputStreamID, int typeIndex );

            /// <summary>
            /// Sets, tests, or clears the media type for an input stream on this Media Foundation transform (MFT).
            /// </summary>
            /// <param name="inputStreamID">The input stream identifier.</param>
            /// <param name="type">A pointer to the <see cref="IMFMediaType"/> interface, or <c>null</c>.</param>
            /// <param name="flags">
            /// Zero or more flags from the <see cref="TransformSetTypeFlags"/> enumeration.
            /// </param>
            void SetInputType(
                int inputStreamID,
                [MarshalAs( UnmanagedType.Interface )] IMFMediaType type,
                TransformSetTypeFlags flags = TransformSetTypeFlags.None );

            /// <summary>
            /// Sets, tests, or clears the media type for an output stream on this Media Foundation transform (MFT).
            /// </summary>
            /// <param name="outputStreamID">The output stream identifier.</param>
            /// <param name="type">A pointer to the <see cref="IMFMediaType"/> interface, or <c>null</c>.</param>
            /// <param name="flags">
            /// Zero or more flags from the <see cref="TransformSetTypeFlags"/> enumeration.
            /// </param>
            void SetOutputType(
                int outputStreamID,
                [MarshalAs( UnmanagedType.Interface )] IMFMediaType type,
                TransformSetTypeFlags flags = TransformSetTypeFlags.None );

            /// <summary>
            /// Gets the current input type for the Media Foundation transform (MFT).
            /// </summary>
            /// <param name="inputStreamID">Input stream identifier.</param>
            /// <returns>A pointer to the <see cref="IMFMediaType"/> interface. The caller must release the interface.</returns>
            [return: MarshalAs( UnmanagedType.Interface )]
            IMFMediaType GetInputCurrentType( int inputStreamID );

            /// <summary>
            /// Gets the current output type for an output stream on this Media Foundation transform (MFT).
            /// </summary>
            /// <param name="outputStreamID">Output stream identifier.</param>
            /// <returns>A pointer to the <see cref="IMFMediaType"/> interface.</returns>
            [return: MarshalAs( UnmanagedType.Interface )]
            IMFMediaType GetOutputCurrentType( int outputStreamID );

            /// <summary>
            /// Queries whether an input stream on this Media Foundation transform (MFT) can accept more data.
            /// </summary>
            /// <param name="inputStreamID">Input stream identifier.</param>
            /// <returns>A bitwise OR of zero or more values from the <see cref="TransformInputStatusFlags"/> enumeration.</returns>
            TransformInputStatusFlags GetInputStatus( int inputStreamID );

            /// <summary>
            /// Queries whether the Media Foundation transform (MFT) is ready to produce output data.
            /// </summary>
            /// <param name="outputStreamID">Output stream identifier.</param>
            /// <returns>
            /// A bitwise OR of zero or more values from the <see cref="TransformOutputStatusFlags"/>
            /// enumeration.
            /// </returns>
            TransformOutputStatusFlags GetOutputStatus( int outputStreamID );

            /// <summary>
            /// Sets the range of time stamps that the Media Foundation transform (MFT) will accept.
            /// </summary>
            /// <param name="lowerBound">Lower bound of the range, in 100-nanosecond units.</param>
            /// <param name="upperBound">Upper bound of the range, in 100-nanosecond units.</param>
            void SetOutputBounds( long lowerBound, long upperBound );

            /// <summary>
            /// Place holder for ABI compatibility, do not call.
            /// </summary>
            [EditorBrowsable( EditorBrowsableState.Never )]
            object Placeholder_ProcessEvent();

            /// <summary>
            /// Sends a message to the Media Foundation transform (MFT).
            /// </summary>
            /// <param name="message">A value from the <see cref="TransformMessageType" /> enumeration.</param>
            /// <param name="lParam">Message parameter. Currently, this parameter must be zero.</param>
            void ProcessMessage( TransformMessageType message, uint lParam = 0 );

            /// <summary>
            /// Delivers data to an input stream on this Media Foundation transform (MFT).
            /// </summary>
            /// <param name="inputStreamID">Input stream identifier.</param>
            /// <param name="sample">A pointer to the <see cref="IMFSample"/> interface of a sample object.</param>
            /// <param name="flags">Currently must be set to zero.</param>
            [PreserveSig]
            Result ProcessInput( int inputStreamID, [MarshalAs( UnmanagedType.Interface )] IMFSample sample, uint flags = 0 );

            /// <summary>
            /// Generates output from the current input data.
            /// </summary>
            /// <param name="flags">
            /// A bitwise OR of zero or more flags from the <see cref="TransformProcessOutputFlags" /> enumeration.
            /// </param>
            /// <param name="outputBufferCount">
            /// Defines the number of elements in the <paramref name="outputSamples"/> array.
            /// </param>
            /// <param name="outputSamples">
            /// Pointer to an array of <see cref="OutputDataBuffer"/> structures, allocated by the caller. One structure for each output stream.
            /// </param>
            /// <param name="status">Receives a bitwise OR of zero or more flags from the <see cref="TransformProcessOutputStatus" /> enumeration.</param>
            [PreserveSig]
            Result ProcessOutput(
                TransformProcessOutputFlags flags,
                int outputBufferCount,
                [In, Out, MarshalAs( UnmanagedType.LPArray, SizeParamIndex = 1 )] OutputDataBuffer[] outputSamples,
                out TransformProcessOutputStatus status );
        }

        /// <summary>
        /// Defines values that indicate how to compare two media types.
        /// </summary>
        [Flags]
        internal enum MediaTypeEquals
        {
            /// <summary>
            /// The two types have the same major type and subtype. If either type does not
            /// have a major type or subtype, this flag is not set.
            /// </summary>
            MajorTypes = 0x00000001, // MF_MEDIATYPE_EQUAL_MAJOR_TYPES
            /// <summary>
            /// The two types have the same format block type and format block size. If either
            /// type does not have a format block or format type, this flag is not set.
            /// </summary>
            FormatTypes = 0x00000002, // MF_MEDIATYPE_EQUAL_FORMAT_TYPES
            /// <summary>
            /// The two types have the identical format blocks. If either type does not have
            /// a format block or format type, this flag is not set.
            /// </summary>
            FormatData = 0x00000004, // MF_MEDIATYPE_EQUAL_FORMAT_DATA
            /// <summary>
            /// The two types have the same MF_MT_ FORMAT_USER_DATA blob. If either type does
            /// not have the blob, this flag is not set.
            /// </summary>
            FormatUserData = 0x00000008 // MF_MEDIATYPE_EQUAL_FORMAT_USER_DATA
        }

        /// <summary>
        /// Contains information about an output buffer.
        /// </summary>
        internal struct OutputDataBuffer
        {
            /// <summary>
            /// Output stream identifier.
            /// </summary>
            public int StreamID;
            /// <summary>
            /// A pointer to the <see cref="IMFSample"/> interface of a sample object. The
            /// client must allocate the sample and the buffers in the sample. Some MFTs,
            /// such as hardware accelerators, might require the client video renderer to
            /// provide the output sample. For more information, see DirectX Video Acceleration
            /// (DXVA).
            /// </summary>
            [MarshalAs( UnmanagedType.Interface )]
            public IMFSample Sample;
            /// <summary>
            /// Status flags. If the method succeeds, the MFT sets some of the flags. Currently,
            /// only one flag is defined: <see cref="TransformOutputDataBufferFlags.Incomplete"/>.
            /// </summary>
            public TransformOutputDataBufferFlags Status;
            /// <summary>
            /// A pointer to the <see cref="IMFCollection"/> interface of an event collection. 
            /// If this field is not null, the MFT returns a collection of events generated during
            /// <see cref="IMFTransform.ProcessOutput"/>. After calling 
            /// <see cref="IMFTransform.ProcessOutput"/>, the client must release the event
            /// collection.
            /// </summary>
            // The client must allocate the event collection object (see MFCreateCollection). 
            // If the client does not require events, set this field to zero. 
            // Minimum supported client: Windows 7 [desktop apps only]
            // Minimum supported server: Windows Server 2008 R2 [desktop apps only]
            [MarshalAs( UnmanagedType.IUnknown )]
            [EditorBrowsable( EditorBrowsableState.Never )]
            public object Events;
        }

        /// <summary>
        /// Defines success and error codes for Media Foundation.
        /// </summary>
        internal enum Result : uint
        {
            // Common HRESULT values.
            /// <summary>
            /// Operation succeeded.
            /// </summary>
            Success = 0, // S_OK
            /// <summary>
            /// Platform not initialized.
            /// </summary>
            PlatformNotInitialized = 0xC00D36B0, // MF_E_PLATFORM_NOT_INITIALIZED
            /// <summary>
            /// A buffer is too small to perform an operation.
            /// </summary>
            BufferTooSmall = 0xC00D36B1, // MF_E_BUFFERTOOSMALL
            /// <summary>
            /// A request is invalid.
            /// </summary>
            InvalidRequest = 0xC00D36B2, // MF_E_INVALIDREQUEST
            /// <summary>
            /// A stream number is invalid.
            /// </summary>
            InvalidStreamNumber = 0xC00D36B3, // MF_E_INVALIDSTREAMNUMBER
            /// <summary>
            /// A media type is invalid.
            /// </summary>
            InvalidMediaType = 0xC00D36B4, // MF_E_INVALIDMEDIATYPE
            /// <summary>
            /// A transform is not accepting data.
            /// </summary>
            NotAccepting = 0xC00D36B5, // MF_E_NOTACCEPTING
            /// <summary>
            /// A transform is not initialized.
            /// </summary>
            NotInitialized = 0xC00D36B6, // MF_E_NOTINITIALIZED
            /// <summary>
            /// The requested representation is not supported.
            /// </summary>
            UnsupportedRepresentation = 0xC00D36B7, // MF_E_UNSUPPORTED_REPRESENTATION
            /// <summary>
            /// No more types are available from a media source.
            /// </summary>
            NoMoreTypes = 0xC00D36B9, // MF_E_NO_MORE_TYPES
            /// <summary>
            /// A service is not supported.
            /// </summary>
            UnsupportedService = 0xC00D36BA, // MF_E_UNSUPPORTED_SERVICE
            /// <summary>
            /// An unexpected error has occurred.
            /// </summary>
            Unexpected = 0xC00D36BB, // MF_E_UNEXPECTED
            /// <summary>
            /// A name is invalid.
            /// </summary>
            InvalidName = 0xC00D36BC, // MF_E_INVALIDNAME
            /// <summary>
            /// An object type is invalid.
            /// </summary>
            InvalidType = 0xC00D36BD, // MF_E_INVALIDTYPE
            /// <summary>
            /// A file format is invalid.
            /// </summary>
            InvalidFileFormat = 0xC00D36BE, // MF_E_INVALIDFILEFORMAT
            /// <summary>
            /// An index is invalid
            /// </summary>
            InvalidIndex = 0xC00D36BF, // MF_E_INVALIDINDEX
            /// <summary>
            /// A timestamp is invalid.
            /// </summary>
            InvalidTimestamp = 0xC00D36C0, // MF_E_INVALIDTIMESTAMP
            /// <summary>
            /// A URL scheme is not supported.
            /// </summary>
            UnsupportedScheme = 0xC00D36C3, // MF_E_UNSUPPORTED_SCHEME
            /// <summary>
            /// A byte-stream type is not supported.
            /// </summary>
            UnsupportedBytestreamType = 0xC00D36C4, // MF_E_UNSUPPORTED_BYTESTREAM_TYPE
            /// <summary>
            /// A time format is not supported.
            /// </summary>
            UnsupportedTimeFormat = 0xC00D36C5, // MF_E_UNSUPPORTED_TIME_FORMAT
            /// <summary>
            /// A timestamp is missing for a sample.
            /// </summary>
            NoSampleTimestamp = 0xC00D36C8, // MF_E_NO_SAMPLE_TIMESTAMP
            /// <summary>
            /// The duration is missing for a sample.
            /// </summary>
            NoSampleDuration = 0xC00D36C9, // MF_E_NO_SAMPLE_DURATION
            /// <summary>
            /// The data in a stream is not valid.
            /// </summary>
            InvalidStreamData = 0xC00D36CB, // MF_E_INVALID_STREAM_DATA
            /// <summary>
            /// Real-time services are not available.
            /// </summary>
            RtUnavailable = 0xC00D36CF, // MF_E_RT_UNAVAILABLE
            /// <summary>
            /// A rate is not supported.
            /// </summary>
            UnsupportedRate = 0xC00D36D0, // MF_E_UNSUPPORTED_RATE
            /// <summary>
            /// Frame thinning is not supported.
            /// </summary>
            ThinningUnsupported = 0xC00D36D1, // MF_E_THINNING_UNSUPPORTED
            /// <summary>
            /// A rate-reversal is not supported.
            /// </summary>
            ReverseUnsupported = 0xC00D36D2, // MF_E_REVERSE_UNSUPPORTED
            /// <summary>
            /// A rate transition is not supported.
            /// </summary>
            UnsupportedRateTransition = 0xC00D36D3, // MF_E_UNSUPPORTED_RATE_TRANSITION
            /// <summary>
            /// A rate-change request was preempted because of a newer request.
            /// </summary>
            RateChangePreempted = 0xC00D36D4, // MF_E_RATE_CHANGE_PREEMPTED
            /// <summary>
            /// A requested item was not found
            /// </summary>
            NotFound = 0xC00D36D5, // MF_E_NOT_FOUND
            /// <summary>
            /// A requested item was not available.
            /// </summary>
            NotAvailable = 0xC00D36D6, // MF_E_NOT_AVAILABLE
            /// <summary>
            /// There is no clock.
            /// </summary>
            NoClock = 0xC00D36D7, // MF_E_NO_CLOCK
            /// <summary>
            /// The operation succeeded. No changes were made because a method was called
            /// that had no effect.
            /// </summary>
            MultipleBeginSuccess = 0x000D36D8, // MF_S_MULTIPLE_BEGIN
            /// <summary>
            /// A method call is invalid because the object is in the wrong state.
            /// </summary>
            MultipleBeginError = 0xC00D36D9, // MF_E_MULTIPLE_BEGIN
            /// <summary>
            /// More than one component tried to subscribe to a service as an exclusive
            /// binding (for example, as the clock for a session).
            /// </summary>
            MultipleSubscribers = 0xC00D36DA, // MF_E_MULTIPLE_SUBSCRIBERS
            /// <summary>
            /// A timer was orphaned.
            /// </summary>
            TimerOrphaned = 0xC00D36DB, // MF_E_TIMER_ORPHANED
            /// <summary>
            /// A state-change request is pending.
            /// </summary>
            StateTransitionPending = 0xC00D36DC, // MF_E_STATE_TRANSITION_PENDING
            /// <summary>
            /// A requested state transition is unsupported.
            /// </summary>
            UnsupportedStateTransition = 0xC00D36DD, // MF_E_UNSUPPORTED_STATE_TRANSITION
            /// <summary>
            /// An unrecoverable error has occurred.
            /// </summary>
            UnrecoverableErrorOccurred = 0xC00D36DE, // MF_E_UNRECOVERABLE_ERROR_OCCURRED
            /// <summary>
            /// A provided sample has too many buffers.
            /// </summary>
            SampleHasTooManyBuffers = 0xC00D36DF, // MF_E_SAMPLE_HAS_TOO_MANY_BUFFERS
            /// <summary>
            /// A sample is not writable.
            /// </summary>
            SampleNotWritable = 0xC00D36E0, // MF_E_SAMPLE_NOT_WRITABLE
            /// <summary>
            /// A key is invalid.
            /// </summary>
            InvalidKey = 0xC00D36E2, // MF_E_INVALIDKEY
            /// <summary>
            /// A component is incompatible with the current messaging version.
            /// </summary>
            BadStartupVersion = 0xC00D36E3, // MF_E_BAD_STARTUP_VERSION
            /// <summary>
            /// A caption is not supported.
            /// </summary>
            UnsupportedCaption = 0xC00D36E4, // MF_E_UNSUPPORTED_CAPTION
            /// <summary>
            /// A position is invalid.
            /// </summary>
            InvalidPosition = 0xC00D36E5, // MF_E_INVALID_POSITION
            /// <summary>
            /// A requested attribute was not found.
            /// </summary>
            AttributeNotFound = 0xC00D36E6, // MF_E_ATTRIBUTENOTFOUND
            /// <summary>
            /// A specified property type is not allowed.
            /// </summary>
            PropertyTypeNotAllowed = 0xC00D36E7, // MF_E_PROPERTY_TYPE_NOT_ALLOWED
            /// <summary>
            /// A specified property type is not supported.
            /// </summary>
            PropertyTypeNotSupported = 0xC00D36E8, // MF_E_PROPERTY_TYPE_NOT_SUPPORTED
            /// <summary>
            /// A property is empty.
            /// </summary>
            PropertyEmpty = 0xC00D36E9, // MF_E_PROPERTY_EMPTY
            /// <summary>
            /// A property is not empty.
            /// </summary>
            PropertyNotEmpty = 0xC00D36EA, // MF_E_PROPERTY_NOT_EMPTY
            /// <summary>
            /// A specified property vector is not allowed.
            /// </summary>
            PropertyVectorNotAllowed = 0xC00D36EB, // MF_E_PROPERTY_VECTOR_NOT_ALLOWED
            /// <summary>
            /// A property vector is required.
            /// </summary>
            PropertyVectorRequired = 0xC00D36EC, // MF_E_PROPERTY_VECTOR_REQUIRED
            /// <summary>
            /// An operation was cancelled.
            /// </summary>
            OperationCancelled = 0xC00D36ED, // MF_E_OPERATIONCANCELLED
            /// <summary>
            /// The provided bytestream was expected to be seekable, but is not.
            /// </summary>
            BytestreamNotSeekable = 0xC00D36EE, // MF_E_BYTESTREAM_NOT_SEEKABLE
            /// <summary>
            /// The Media Foundation platform is disabled.
            /// </summary>
            DisabledInSafemode = 0xC00D36EF, // MF_E_DISABLED_IN_SAFEMODE
            /// <summary>
            /// The Media Source could not open the bytestream.
            /// </summary>
            CannotParseBytestream = 0xC00D36F0, // MF_E_CANNOT_PARSE_BYTESTREAM
            /// <summary>
            /// The Source Resolver received a request containing two mutually exclusive
            /// flags.
            /// </summary>
            SourceresolverMutuallyExclusiveFlags = 0xC00D36F1, // MF_E_SOURCERESOLVER_MUTUALLY_EXCLUSIVE_FLAGS
            /// <summary>
            /// The Media Processor cannot process the requested command in its current state.
            /// </summary>
            MediaprocWrongstate = 0xC00D36F2, // MF_E_MEDIAPROC_WRONGSTATE
            /// <summary>
            /// The requested real-time work queue throughput is not available.
            /// </summary>
            RtThroughputNotAvailable = 0xC00D36F3, // MF_E_RT_THROUGHPUT_NOT_AVAILABLE
            /// <summary>
            /// The requested real-time queue work class is not available.
            /// </summary>
            RtTooManyClasses = 0xC00D36F4, // MF_E_RT_TOO_MANY_CLASSES
            /// <summary>
            /// Real-time work was rejected because too much work is already queued to a work queue.
            /// </summary>
            RtWouldblock = 0xC00D36F5, // MF_E_RT_WOULDBLOCK
            /// <summary>
            /// No bit pump was found.
            /// </summary>
            NoBitpump = 0xC00D36F6, // MF_E_NO_BITPUMP
            /// <summary>
            /// A memory allocation failed.
            /// </summary>
            RtOutofmemory = 0xC00D36F7, // MF_E_RT_OUTOFMEMORY
            /// <summary>
            /// The work queue class was not specified.
            /// </summary>
            RtWorkqueueClassNotSpecified = 0xC00D36F8, // MF_E_RT_WORKQUEUE_CLASS_NOT_SPECIFIED
            /// <summary>
            /// A buffer is insufficient.
            /// </summary>
            InsufficientBuffer = 0xC00D7170, // MF_E_INSUFFICIENT_BUFFER
            /// <summary>
            /// A media sink could not be created.
            /// </summary>
            CannotCreateSink = 0xC00D36FA, // MF_E_CANNOT_CREATE_SINK
            /// <summary>
            /// The length of a byte stream is unknown.
            /// </summary>
            BytestreamUnknownLength = 0xC00D36FB, // MF_E_BYTESTREAM_UNKNOWN_LENGTH
            /// <summary>
            /// The Media Session cannot pause a session while stopped.
            /// </summary>
            SessionPausewhilestopped = 0xC00D36FC, // MF_E_SESSION_PAUSEWHILESTOPPED
            /// <summary>
            /// Activate succeeded, but an existing presenter was not replaced because
            /// the EVR was configured that way.
            /// </summary>
            ActivateReplaced = 0x000D36FD, // MF_S_ACTIVATE_REPLACED
            /// <summary>
            /// A data format change is not supported.
            /// </summary>
            FormatChangeNotSupported = 0xC00D36FE, // MF_E_FORMAT_CHANGE_NOT_SUPPORTED
            /// <summary>
            /// A specified work queue identifer is not valid.
            /// </summary>
            InvalidWorkqueue = 0xC00D36FF, // MF_E_INVALID_WORKQUEUE
            /// <summary>
            /// The requested media cannot be played because the media is protected by Windows
            /// Media Digital Rights Management.
            /// </summary>
            DrmUnsupported = 0xC00D3700, // MF_E_DRM_UNSUPPORTED
            /// <summary>
            /// The process is not authorized for the requested action.
            /// </summary>
            Unauthorized = 0xC00D3701, // MF_E_UNAUTHORIZED
            /// <summary>
            /// The specified value is greater than the minimum or maximum value.
            /// </summary>
            OutOfRange = 0xC00D3702, // MF_E_OUT_OF_RANGE
            /// <summary>
            /// The Media Foundation transform (MFT) has an invalid transform-specific merit
            /// value.
            /// </summary>
            InvalidCodecMerit = 0xC00D3703, // MF_E_INVALID_CODEC_MERIT
            /// <summary>
            /// A hardware-based Media Foundation transform (MFT) was not properly initialized.
            /// </summary>
            HwMftFailedStartStreaming = 0xC00D3704, // MF_E_HW_MFT_FAILED_START_STREAMING
            /// <summary>
            /// An operation is already in progress.
            /// </summary>
            OperationInProgress = 0xC00D3705, // MF_E_OPERATION_IN_PROGRESS
            /// <summary>
            /// ASF parsing is in progress.
            /// </summary>
            AsfParseinprogress = 0x400D3A98, // MF_S_ASF_PARSEINPROGRESS
            /// <summary>
            /// ASF parsing is incomplete.
            /// </summary>
            AsfParsingincomplete = 0xC00D3A98, // MF_E_ASF_PARSINGINCOMPLETE
            /// <summary>
            /// ASF data is missing.
            /// </summary>
            AsfMissingdata = 0xC00D3A99, // MF_E_ASF_MISSINGDATA
            /// <summary>
            /// ASF data is invalid.
            /// </summary>
            AsfInvaliddata = 0xC00D3A9A, // MF_E_ASF_INVALIDDATA
            /// <summary>
            /// An ASF packet is opaque.
            /// </summary>
            AsfOpaquepacket = 0xC00D3A9B, // MF_E_ASF_OPAQUEPACKET
            /// <summary>
            /// An ASF file has no index.
            /// </summary>
            AsfNoindex = 0xC00D3A9C, // MF_E_ASF_NOINDEX
            /// <summary>
            /// An ASF value is out of range.
            /// </summary>
            AsfOutofrange = 0xC00D3A9D, // MF_E_ASF_OUTOFRANGE
            /// <summary>
            /// An ASF index is not loaded.
            /// </summary>
            AsfIndexnotloaded = 0xC00D3A9E, // MF_E_ASF_INDEXNOTLOADED
            /// <summary>
            /// An ASF packet has too many payloads.
            /// </summary>
            AsfTooManyPayloads = 0xC00D3A9F, // MF_E_ASF_TOO_MANY_PAYLOADS
            /// <summary>
            /// An ASF stream type is not supported.
            /// </summary>
            AsfUnsupportedStreamType = 0xC00D3AA0, // MF_E_ASF_UNSUPPORTED_STREAM_TYPE
            /// <summary>
            /// An ASF packet was dropped.
            /// </summary>
            AsfDroppedPacket = 0xC00D3AA1, // MF_E_ASF_DROPPED_PACKET
            /// <summary>
            /// No events are available.
            /// </summary>
            NoEventsAvailable = 0xC00D3E80, // MF_E_NO_EVENTS_AVAILABLE
            /// <summary>
            /// A state transition is invalid.
            /// </summary>
            InvalidStateTransition = 0xC00D3E82, // MF_E_INVALID_STATE_TRANSITION 
            /// <summary>
            /// The end of the stream has been reached.
            /// </summary>
            EndOfStream = 0xC00D3E84, // MF_E_END_OF_STREAM
            /// <summary>
            /// The object has been shut down.
            /// </summary>
            ShutDown = 0xC00D3E85, // MF_E_SHUTDOWN
            /// <summary>
            /// No MP3 frame was found.
            /// </summary>
            MP3NotFound = 0xC00D3E86, // MF_E_MP3_NOTFOUND
            /// <summary>
            /// The MP3 stream ran out of data.
            /// </summary>
            MP3OutOfData = 0xC00D3E87, // MF_E_MP3_OUTOFDATA
            /// <summary>
            /// The data is not MP3.
            /// </summary>
            MP3NotMP3 = 0xC00D3E88, // MF_E_MP3_NOTMP3
            /// <summary>
            /// The MP3 data is not supported.
            /// </summary>
            MP3NotSupported = 0xC00D3E89, // MF_E_MP3_NOTSUPPORTED
            /// <summary>
            /// No duration is available.
            /// </summary>
            NoDuration = 0xC00D3E8A, // MF_E_NO_DURATION
            /// <summary>
            /// A format is invalid.
            /// </summary>
            InvalidFormat = 0xC00D3E8C, // MF_E_INVALIDFORMAT
            /// <summary>
            /// A property was not found.
            /// </summary>
            PropertyNotFound = 0xC00D3E8D, // MF_E_PROPERTY_NOT_FOUND
            /// <summary>
            /// A property is read-only.
            /// </summary>
            PropertyReadOnly = 0xC00D3E8E, // MF_E_PROPERTY_READ_ONLY
            /// <summary>
            /// A property is not allowed.
            /// </summary>
            PropertyNotAllowed = 0xC00D3E8F, // MF_E_PROPERTY_NOT_ALLOWED
            /// <summary>
            /// The media source has not been started.
            /// </summary>
            MediaSourceNotStarted = 0xC00D3E91, // MF_E_MEDIA_SOURCE_NOT_STARTED
            /// <summary>
            /// The specified media type is unsupported.
            /// </summary>
            UnsupportedFormat = 0xC00D3E98, // MF_E_UNSUPPORTED_FORMAT
            /// <summary>
            /// Indicates that a cyclic redundancy check (CRC) value did not match.
            /// </summary>
            MP3BadCrc = 0xC00D3E99, // MF_E_MP3_BAD_CRC
            /// <summary>
            /// The content is not protected.
            /// </summary>
            NotProtected = 0xC00D3E9A, // MF_E_NOT_PROTECTED
            /// <summary>
            /// The media source is in the wrong state.
            /// </summary>
            MediaSourceWrongstate = 0xC00D3E9B, // MF_E_MEDIA_SOURCE_WRONGSTATE
            /// <summary>
            /// No streams are selected on the media source.
            /// </summary>
            MediaSourceNoStreamsSelected = 0xC00D3E9C, // MF_E_MEDIA_SOURCE_NO_STREAMS_SELECTED
            /// <summary>
            /// A key frame sample could not be found.
            /// </summary>
            CannotFindKeyframeSample = 0xC00D3E9D, // MF_E_CANNOT_FIND_KEYFRAME_SAMPLE
            /// <summary>
            /// The media source characteristics are not supported.
            /// </summary>
            UnsupportedCharacteristics = 0xC00D3E9E, // MF_E_UNSUPPORTED_CHARACTERISTICS
            /// <summary>
            /// No audio recording device was found.
            /// </summary>
            NoAudioRecordingDevice = 0xC00D3E9F, // MF_E_NO_AUDIO_RECORDING_DEVICE
            /// <summary>
            /// The audio recording device is in use.
            /// </summary>
            AudioRecordingDeviceInUse = 0xC00D3EA0, // MF_E_AUDIO_RECORDING_DEVICE_IN_USE
            /// <summary>
            /// The audio recording device is no longer valid.
            /// </summary>
            AudioRecordingDeviceInvalidated = 0xC00D3EA1, // MF_E_AUDIO_RECORDING_DEVICE_INVALIDATED
            /// <summary>
            /// The video recording device is no longer valid.
            /// </summary>
            VideoRecordingDeviceInvalidated = 0xC00D3EA2, // MF_E_VIDEO_RECORDING_DEVICE_INVALIDATED 
            /// <summary>
            /// The video recording device was preempted.
            /// </summary>
            VideoRecordingDevicePreempted = 0xC00D3EA3, // MF_E_VIDEO_RECORDING_DEVICE_PREEMPTED
            /// <summary>
            /// A network resource failed.
            /// </summary>
            NetworkResourceFailure = 0xC00D4268, // MF_E_NETWORK_RESOURCE_FAILURE
            /// <summary>
            /// A network write failed.
            /// </summary>
            NetWrite = 0xC00D4269, // MF_E_NET_WRITE
            /// <summary>
            /// A network read failed.
            /// </summary>
            NetRead = 0xC00D426A, // MF_E_NET_READ
            /// <summary>
            /// A network is required.
            /// </summary>
            NetRequireNetwork = 0xC00D426B, // MF_E_NET_REQUIRE_NETWORK
            /// <summary>
            /// An asynchronous operation is required.
            /// </summary>
            NetRequireAsync = 0xC00D426C, // MF_E_NET_REQUIRE_ASYNC
            /// <summary>
            /// A bandwidth level is not supported.
            /// </summary>
            NetBwlevelNotSupported = 0xC00D426D, // MF_E_NET_BWLEVEL_NOT_SUPPORTED
            /// <summary>
            /// Stream groups are not supported.
            /// </summary>
            NetStreamgroupsNotSupported = 0xC00D426E, // MF_E_NET_STREAMGROUPS_NOT_SUPPORTED
            /// <summary>
            /// Manual stream selection is not supported.
            /// </summary>
            NetManualssNotSupported = 0xC00D426F, // MF_E_NET_MANUALSS_NOT_SUPPORTED
            /// <summary>
            /// A presentation descriptor is invalid.
            /// </summary>
            NetInvalidPresentationDescriptor = 0xC00D4270, // MF_E_NET_INVALID_PRESENTATION_DESCRIPTOR
            /// <summary>
            /// A cache stream was not found.
            /// </summary>
            NetCachestreamNotFound = 0xC00D4271, // MF_E_NET_CACHESTREAM_NOT_FOUND
            /// <summary>
            /// A manual proxy is in use.
            /// </summary>
            ManualProxy = 0x400D4272, // MF_I_MANUAL_PROXY
            /// <summary>
            /// A network request is invalid.
            /// </summary>
            NetInvalidRequest = 0x400C4273, // MF_E_NET_INVALID_REQUEST
            /// <summary>
            /// Input is required.
            /// </summary>
            NetRequireInput = 0xC00D4274, // MF_E_NET_REQUIRE_INPUT
            /// <summary>
            /// A redirect occurred.
            /// </summary>
            NetRedirect = 0xC00D4275, // MF_E_NET_REDIRECT
            /// <summary>
            /// A redirect to a proxy occurred.
            /// </summary>
            NetRedirectToProxy = 0xC00D4276, // MF_E_NET_REDIRECT_TO_PROXY
            /// <summary>
            /// Too many redirects occurred.
            /// </summary>
            NetTooManyRedirects = 0xC00D4277, // MF_E_NET_TOO_MANY_REDIRECTS
            /// <summary>
            /// A network operation timed out.
            /// </summary>
            NetTimeout = 0xC00D4278, // MF_E_NET_TIMEOUT
            /// <summary>
            /// The client closed the connection.
            /// </summary>
            NetClientClose = 0xC00D4279, // MF_E_NET_CLIENT_CLOSE
            /// <summary>
            /// Control data is invalid.
            /// </summary>
            NetBadControlData = 0xC00D427A, // MF_E_NET_BAD_CONTROL_DATA
            /// <summary>
            /// The server is incompatible.
            /// </summary>
            NetIncompatibleServer = 0xC00D427B, // MF_E_NET_INCOMPATIBLE_SERVER
            /// <summary>
            /// A URL is unsafe.
            /// </summary>
            NetUnsafeUrl = 0xC00D427C, // MF_E_NET_UNSAFE_URL
            /// <summary>
            /// The cache has no data.
            /// </summary>
            NetCacheNoData = 0xC00D427D, // MF_E_NET_CACHE_NO_DATA
            /// <summary>
            /// The end of the list has been reached.
            /// </summary>
            NetEol = 0xC00D427E, // MF_E_NET_EOL
            /// <summary>
            /// The server did not understand the request.
            /// </summary>
            NetBadRequest = 0xC00D427F, // MF_E_NET_BAD_REQUEST
            /// <summary>
            /// The server encountered an internal error.
            /// </summary>
            NetInternalServerError = 0xC00D4280, // MF_E_NET_INTERNAL_SERVER_ERROR
            /// <summary>
            /// A session was not found.
            /// </summary>
            NetSessionNotFound = 0xC00D4281, // MF_E_NET_SESSION_NOT_FOUND
            /// <summary>
            /// There is no network connection.
            /// </summary>
            NetNoconnection = 0xC00D4282, // MF_E_NET_NOCONNECTION
            /// <summary>
            /// A network connection failed.
            /// </summary>
            NetConnectionFailure = 0xC00D4283, // MF_E_NET_CONNECTION_FAILURE
            /// <summary>
            /// The push server is incompatible.
            /// </summary>
            NetIncompatiblePushserver = 0xC00D4284, // MF_E_NET_INCOMPATIBLE_PUSHSERVER
            /// <summary>
            /// Access to the server was denied.
            /// </summary>
            NetServerAccessdenied = 0xC00D4285, // MF_E_NET_SERVER_ACCESSDENIED
            /// <summary>
            /// Access to the proxy was denied.
            /// </summary>
            NetProxyAccessdenied = 0xC00D4286, // MF_E_NET_PROXY_ACCESSDENIED
            /// <summary>
            /// The client cannot connect to the server.
            /// </summary>
            NetCannotconnect = 0xC00D4287, // MF_E_NET_CANNOTCONNECT
            /// <summary>
            /// A push template is invalid.
            /// </summary>
            NetInvalidPushTemplate = 0xC00D4288, // MF_E_NET_INVALID_PUSH_TEMPLATE
            /// <summary>
            /// A push publishing point is invalid.
            /// </summary>
            NetInvalidPushPublishingPoint = 0xC00D4289, // MF_E_NET_INVALID_PUSH_PUBLISHING_POINT
            /// <summary>
            /// The server is busy.
            /// </summary>
            NetBusy = 0xC00D428A, // MF_E_NET_BUSY
            /// <summary>
            /// The resource is no longer available.
            /// </summary>
            NetResourceGone = 0xC00D428B, // MF_E_NET_RESOURCE_GONE
            /// <summary>
            /// The proxy returned an error.
            /// </summary>
            NetErrorFromProxy = 0xC00D428C, // MF_E_NET_ERROR_FROM_PROXY
            /// <summary>
            /// The proxy timed out.
            /// </summary>
            NetProxyTimeout = 0xC00D428D, // MF_E_NET_PROXY_TIMEOUT
            /// <summary>
            /// The server is unavailable.
            /// </summary>
            NetServerUnavailable = 0xC00D428E, // MF_E_NET_SERVER_UNAVAILABLE
            /// <summary>
            /// Too much data was received.
            /// </summary>
            NetTooMuchData = 0xC00D428F, // MF_E_NET_TOO_MUCH_DATA
            /// <summary>
            /// A session is invalid.
            /// </summary>
            NetSessionInvalid = 0xC00D4290, // MF_E_NET_SESSION_INVALID
            /// <summary>
            /// The client is in offline mode.
            /// </summary>
            OfflineMode = 0xC00D4291, // MF_E_OFFLINE_MODE
            /// <summary>
            /// UDP traffic is blocked.
            /// </summary>
            NetUdpBlocked = 0xC00D4292, // MF_E_NET_UDP_BLOCKED
            /// <summary>
            /// A network configuration is not supported.
            /// </summary>
            NetUnsupportedConfiguration = 0xC00D4293, // MF_E_NET_UNSUPPORTED_CONFIGURATION
            /// <summary>
            /// A network protocol is disabled.
            /// </summary>
            NetProtocolDisabled = 0xC00D4294, // MF_E_NET_PROTOCOL_DISABLED
            /// <summary>
            /// An object is already initialized.
            /// </summary>
            AlreadyInitialized = 0xC00D4650, // MF_E_ALREADY_INITIALIZED
            /// <summary>
            /// The bandwidth was exceeded.
            /// </summary>
            BandwidthOverrun = 0xC00D4651, // MF_E_BANDWIDTH_OVERRUN
            /// <summary>
            /// A sample arrived late.
            /// </summary>
            LateSample = 0xC00D4652, // MF_E_LATE_SAMPLE
            /// <summary>
            /// A flush is needed.
            /// </summary>
            FlushNeeded = 0xC00D4653, // MF_E_FLUSH_NEEDED
            /// <summary>
            /// A profile is invalid.
            /// </summary>
            InvalidProfile = 0xC00D4654, // MF_E_INVALID_PROFILE
            /// <summary>
            /// An index has not been committed.
            /// </summary>
            IndexNotCommitted = 0xC00D4655, // MF_E_INDEX_NOT_COMMITTED
            /// <summary>
            /// There is no index.
            /// </summary>
            NoIndex = 0xC00D4656, // MF_E_NO_INDEX
            /// <summary>
            /// The file cannot be indexed in place.
            /// </summary>
            CannotIndexInPlace = 0xC00D4657, // MF_E_CANNOT_INDEX_IN_PLACE
            /// <summary>
            /// An ASF leaky bucket parameter is missing.
            /// </summary>
            MissingAsfLeakybucket = 0xC00D4658, // MF_E_MISSING_ASF_LEAKYBUCKET
            /// <summary>
            /// An ASF stream identifier is invalid.
            /// </summary>
            InvalidAsfStreamid = 0xC00D4659, // MF_E_INVALID_ASF_STREAMID
            /// <summary>
            /// A stream sink was removed.
            /// </summary>
            StreamsinkRemoved = 0xC00D4A38, // MF_E_STREAMSINK_REMOVED
            /// <summary>
            /// Stream sinks are out of sync.
            /// </summary>
            StreamsinksOutOfSync = 0xC00D4A3A, // MF_E_STREAMSINKS_OUT_OF_SYNC
            /// <summary>
            /// The stream sinks are fixed.
            /// </summary>
            StreamsinksFixed = 0xC00D4A3B, // MF_E_STREAMSINKS_FIXED
            /// <summary>
            /// A stream sink already exists.
            /// </summary>
            StreamsinkExists = 0xC00D4A3C, // MF_E_STREAMSINK_EXISTS
            /// <summary>
            /// The sample allocator was canceled.
            /// </summary>
            SampleallocatorCanceled = 0xC00D4A3D, // MF_E_SAMPLEALLOCATOR_CANCELED
            /// <summary>
            /// The sample allocator is empty.
            /// </summary>
            SampleallocatorEmpty = 0xC00D4A3E, // MF_E_SAMPLEALLOCATOR_EMPTY
            /// <summary>
            /// The sink is already stopped.
            /// </summary>
            SinkAlreadystopped = 0xC00D4A3F, // MF_E_SINK_ALREADYSTOPPED
            /// <summary>
            /// The ASF file sink bit rate is unknown.
            /// </summary>
            AsfFilesinkBitrateUnknown = 0xC00D4A40, // MF_E_ASF_FILESINK_BITRATE_UNKNOWN
            /// <summary>
            /// The sink has no streams.
            /// </summary>
            SinkNoStreams = 0xC00D4A41, // MF_E_SINK_NO_STREAMS
            /// <summary>
            /// The sink was not finalized.
            /// </summary>
            SinkNotFinalized = 0x000D4A42, // MF_S_SINK_NOT_FINALIZED
            /// <summary>
            /// Metadata is too long.
            /// </summary>
            MetadataTooLong = 0xC00D4A43, // MF_E_METADATA_TOO_LONG
            /// <summary>
            /// The sink processed no samples.
            /// </summary>
            SinkNoSamplesProcessed = 0xC00D4A44, // MF_E_SINK_NO_SAMPLES_PROCESSED
            /// <summary>
            /// The sink headers were not found.
            /// </summary>
            SinkHeadersNotFound = 0xC00D4A45, // MF_E_SINK_HEADERS_NOT_FOUND
            /// <summary>
            /// No ProcAmp hardware is available for the video renderer.
            /// </summary>
            VideoRenNoProcampHw = 0xC00D4E20, // MF_E_VIDEO_REN_NO_PROCAMP_HW
            /// <summary>
            /// The enum is backed by uint, so literals at or above 0x80000000 fit without unchecked
            /// casts. To compare with the int in COMException.HResult, convert it first, for
            /// example with unchecked((uint)ex.HResult). Members are neither required to be unique
            /// nor kept in numeric order, as InsufficientBuffer above shows.
            /// </summary>
            VideoRenNoDeinterlaceHw = 0xC00D4E21, // MF_E_VIDEO_REN_NO_DEINTERLACE_HW
            VideoRenCopyprotFailed = 0xC00D4E22, // MF_E_VIDEO_REN_COPYPROT_FAILED
            VideoRenSurfaceNotShared = 0xC00D4E23, // MF_E_VIDEO_REN_SURFACE_NOT_SHARED
            VideoDeviceLocked = 0xC00D4E24, // MF_E_VIDEO_DEVICE_LOCKED
            NewVideoDevice = 0xC00D4E25, // MF_E_NEW_VIDEO_DEVICE
            NoVideoSampleAvailable = 0xC00D4E26, // MF_E_NO_VIDEO_SAMPLE_AVAILABLE 
            NoAudioPlaybackDevice = 0xC00D4E84, // MF_E_NO_AUDIO_PLAYBACK_DEVICE
            AudioPlaybackDeviceInUse = 0xC00D4E85, // MF_E_AUDIO_PLAYBACK_DEVICE_IN_USE
            AudioPlaybackDeviceInvalidated = 0xC00D4E86, // MF_E_AUDIO_PLAYBACK_DEVICE_INVALIDATED
            AudioServiceNotRunning = 0xC00D4E87, // MF_E_AUDIO_SERVICE_NOT_RUNNING
            TopoInvalidOptionalNode = 0xC00D520E, // MF_E_TOPO_INVALID_OPTIONAL_NODE
            TopoCannotFindDecryptor = 0xC00D5211, // MF_E_TOPO_CANNOT_FIND_DECRYPTOR
            TopoCodecNotFound = 0xC00D5212, // MF_E_TOPO_CODEC_NOT_FOUND
            TopoCannotConnect = 0xC00D5213, // MF_E_TOPO_CANNOT_CONNECT
            TopoUnsupported = 0xC00D5214, // MF_E_TOPO_UNSUPPORTED
            TopoInvalidTimeAttributes = 0xC00D5215, // MF_E_TOPO_INVALID_TIME_ATTRIBUTES
            TopoLoopsInTopology = 0xC00D5216, // MF_E_TOPO_LOOPS_IN_TOPOLOGY
            TopoMissingPresentationDescriptor = 0xC00D5217, // MF_E_TOPO_MISSING_PRESENTATION_DESCRIPTOR
            TopoMissingStreamDescriptor = 0xC00D5218, // MF_E_TOPO_MISSING_STREAM_DESCRIPTOR
            TopoStreamDescriptorNotSelected = 0xC00D5219, // MF_E_TOPO_STREAM_DESCRIPTOR_NOT_SELECTED 
            TopoMissingSource = 0xC00D521A, // MF_E_TOPO_MISSING_SOURCE
            TopoSinkActivatesUnsupported = 0xC00D521B, // MF_E_TOPO_SINK_ACTIVATES_UNSUPPORTED 
            SequencerUnknownSegmentId = 0xC00D61AC, // MF_E_SEQUENCER_UNKNOWN_SEGMENT_ID
            /// <summary>
            /// The top bit is clear, so this is a success code and the call that returned it
            /// succeeded. ProcessInput and ProcessOutput return Result directly, so values like
            /// this arrive as return values rather than exceptions. A check against Success alone
            /// would wrongly treat such values as failures.
            /// </summary>
            SequencerContextCanceled = 0x000D61AD, // MF_S_SEQUENCER_CONTEXT_CANCELED
            NoSourceInCache = 0xC00D61AE, // MF_E_NO_SOURCE_IN_CACHE
            /// <summary>
            /// This is also a success code, because its top bit is clear.
            /// </summary>
            SequencerSegmentAtEndOfStream = 0x000D61AF, // MF_S_SEQUENCER_SEGMENT_AT_END_OF_STREAM
            /// <summary>
            /// From here through TransformCannotInitializeAcmDriver are transform codes.
            /// ProcessInput and ProcessOutput, being PreserveSig, hand these back as values rather
            /// than throwing.
            /// </summary>
            TransformTypeNotSet = 0xC00D6D60, // MF_E_TRANSFORM_TYPE_NOT_SET
            /// <summary>
            /// ProcessOutput reports this when the output format has changed. The current output
            /// type has to be set again before further output is requested.
            /// </summary>
            TransformStreamChange = 0xC00D6D61, // MF_E_TRANSFORM_STREAM_CHANGE
            TransformInputRemaining = 0xC00D6D62, // MF_E_TRANSFORM_INPUT_REMAINING
            TransformProfileMissing = 0xC00D6D63, // MF_E_TRANSFORM_PROFILE_MISSING 
            TransformProfileInvalidOrCorrupt = 0xC00D6D64, // MF_E_TRANSFORM_PROFILE_INVALID_OR_CORRUPT
            TransformProfileTruncated = 0xC00D6D65, // MF_E_TRANSFORM_PROFILE_TRUNCATED
            TransformPropertyPidNotRecognized = 0xC00D6D66, // MF_E_TRANSFORM_PROPERTY_PID_NOT_RECOGNIZED
            TransformPropertyVariantTypeWrong = 0xC00D6D67, // MF_E_TRANSFORM_PROPERTY_VARIANT_TYPE_WRONG
            TransformPropertyNotWriteable = 0xC00D6D68, // MF_E_TRANSFORM_PROPERTY_NOT_WRITEABLE
            TransformPropertyArrayValueWrongNumDim = 0xC00D6D69, // MF_E_TRANSFORM_PROPERTY_ARRAY_VALUE_WRONG_NUM_DIM 
            TransformPropertyValueSizeWrong = 0xC00D6D6A, // MF_E_TRANSFORM_PROPERTY_VALUE_SIZE_WRONG
            TransformPropertyValueOutOfRange = 0xC00D6D6B, // MF_E_TRANSFORM_PROPERTY_VALUE_OUT_OF_RANGE 
            TransformPropertyValueIncompatible = 0xC00D6D6C, // MF_E_TRANSFORM_PROPERTY_VALUE_INCOMPATIBLE
            TransformNotPossibleForCurrentOutputMediatype = 0xC00D6D6D, // MF_E_TRANSFORM_NOT_POSSIBLE_FOR_CURRENT_OUTPUT_MEDIATYPE 
            TransformNotPossibleForCurrentInputMediatype = 0xC00D6D6E, // MF_E_TRANSFORM_NOT_POSSIBLE_FOR_CURRENT_INPUT_MEDIATYPE 
            TransformNotPossibleForCurrentMediatypeCombination = 0xC00D6D6F, // MF_E_TRANSFORM_NOT_POSSIBLE_FOR_CURRENT_MEDIATYPE_COMBINATION 
            TransformConflictsWithOtherCurrentlyEnabledFeatures = 0xC00D6D70, // MF_E_TRANSFORM_CONFLICTS_WITH_OTHER_CURRENTLY_ENABLED_FEATURES 
            /// <summary>
            /// ProcessOutput reports this when it cannot produce a sample until more input is
            /// delivered. It is the normal end of an output loop rather than an error to surface.
            /// </summary>
            TransformNeedMoreInput = 0xC00D6D72, // MF_E_TRANSFORM_NEED_MORE_INPUT
            TransformNotPossibleForCurrentSpkrConfig = 0xC00D6D73, // MF_E_TRANSFORM_NOT_POSSIBLE_FOR_CURRENT_SPKR_CONFIG 
            TransformCannotChangeMediatypeWhileProcessing = 0xC00D6D74, // MF_E_TRANSFORM_CANNOT_CHANGE_MEDIATYPE_WHILE_PROCESSING
#pragma warning disable 1591
            /// <summary>
            /// This is a success code because its top bit is clear, unlike the failure codes around
            /// it.
            /// </summary>
            TransformDoNotPropagateEvent = 0x000D6D75, // MF_S_TRANSFORM_DO_NOT_PROPAGATE_EVENT
#pragma warning restore 1591
            UnsupportedD3dType = 0xC00D6D76, // MF_E_UNSUPPORTED_D3D_TYPE
            TransformAsyncLocked = 0xC00D6D77, // MF_E_TRANSFORM_ASYNC_LOCKED
            TransformCannotInitializeAcmDriver = 0xC00D6D78, // MF_E_TRANSFORM_CANNOT_INITIALIZE_ACM_DRIVER
            LicenseIncorrectRights = 0xC00D7148, // MF_E_LICENSE_INCORRECT_RIGHTS
            LicenseOutofdate = 0xC00D7149, // MF_E_LICENSE_OUTOFDATE
            LicenseRequired = 0xC00D714A, // MF_E_LICENSE_REQUIRED
            DrmHardwareInconsistent = 0xC00D714B, // MF_E_DRM_HARDWARE_INCONSISTENT
            NoContentProtectionManager = 0xC00D714C, // MF_E_NO_CONTENT_PROTECTION_MANAGER
            LicenseRestoreNoRights = 0xC00D714D, // MF_E_LICENSE_RESTORE_NO_RIGHTS
            BackupRestrictedLicense = 0xC00D714E, // MF_E_BACKUP_RESTRICTED_LICENSE
            LicenseRestoreNeedsIndividualization = 0xC00D714F, // MF_E_LICENSE_RESTORE_NEEDS_INDIVIDUALIZATION
#pragma warning disable 1591
            /// <summary>
            /// This is a success code because its top bit is clear.
            /// </summary>
            ProtectionNotRequired = 0x000D7150, // MF_S_PROTECTION_NOT_REQUIRED
#pragma warning restore 1591
            ComponentRevoked = 0xC00D7151, // MF_E_COMPONENT_REVOKED
            TrustDisabled = 0xC00D7152, // MF_E_TRUST_DISABLED
            WmdrmotaNoAction = 0xC00D7153, // MF_E_WMDRMOTA_NO_ACTION
            WmdrmotaActionAlreadySet = 0xC00D7154, // MF_E_WMDRMOTA_ACTION_ALREADY_SET
            WmdrmotaDrmHeaderNotAvailable = 0xC00D7155, // MF_E_WMDRMOTA_DRM_HEADER_NOT_AVAILABLE
            WmdrmotaDrmEncryptionSchemeNotSupported = 0xC00D7156, // MF_E_WMDRMOTA_DRM_ENCRYPTION_SCHEME_NOT_SUPPORTED
            WmdrmotaActionMismatch = 0xC00D7157, // MF_E_WMDRMOTA_ACTION_MISMATCH
            WmdrmotaInvalidPolicy = 0xC00D7158, // MF_E_WMDRMOTA_INVALID_POLICY
            PolicyUnsupported = 0xC00D7159, // MF_E_POLICY_UNSUPPORTED
            OplNotSupported = 0xC00D715A, // MF_E_OPL_NOT_SUPPORTED
            TopologyVerificationFailed = 0xC00D715B, // MF_E_TOPOLOGY_VERIFICATION_FAILED
            SignatureVerificationFailed = 0xC00D715C, // MF_E_SIGNATURE_VERIFICATION_FAILED
            DebuggingNotAllowed = 0xC00D715D, // MF_E_DEBUGGING_NOT_ALLOWED
            CodeExpired = 0xC00D715E, // MF_E_CODE_EXPIRED
            GrlVersionTooLow = 0xC00D715F, // MF_E_GRL_VERSION_TOO_LOW 
            GrlRenewalNotFound = 0xC00D7160, // MF_E_GRL_RENEWAL_NOT_FOUND
            GrlExtensibleEntryNotFound = 0xC00D7161, // MF_E_GRL_EXTENSIBLE_ENTRY_NOT_FOUND
            KernelUntrusted = 0xC00D7162, // MF_E_KERNEL_UNTRUSTED
            PeauthUntrusted = 0xC00D7163, // MF_E_PEAUTH_UNTRUSTED
            NonPeProcess = 0xC00D7165, // MF_E_NON_PE_PROCESS
            RebootRequired = 0xC00D7167, // MF_E_REBOOT_REQUIRED
#pragma warning disable 1591
            /// <summary>
            /// Both values here are success codes, because their top bits are clear.
            /// </summary>
            WaitForPolicySet = 0x000D7168, // MF_S_WAIT_FOR_POLICY_SET
            VideoDisabledWithUnknownSoftwareOutput = 0x000D7169, // MF_S_VIDEO_DISABLED_WITH_UNKNOWN_SOFTWARE_OUTPUT
#pragma warning restore 1591
            GrlInvalidFormat = 0xC00D716A, // MF_E_GRL_INVALID_FORMAT
            GrlUnrecognizedFormat = 0xC00D716B, // MF_E_GRL_UNRECOGNIZED_FORMAT
            AllProcessRestartRequired = 0xC00D716C, // MF_E_ALL_PROCESS_RESTART_REQUIRED 
            ProcessRestartRequired = 0xC00D716D, // MF_E_PROCESS_RESTART_REQUIRED
            UsermodeUntrusted = 0xC00D716E, // MF_E_USERMODE_UNTRUSTED
            PeauthSessionNotStarted = 0xC00D716F, // MF_E_PEAUTH_SESSION_NOT_STARTED
            PeauthPublickeyRevoked = 0xC00D7171, // MF_E_PEAUTH_PUBLICKEY_REVOKED
            GrlAbsent = 0xC00D7172, // MF_E_GRL_ABSENT
#pragma warning disable 1591
            /// <summary>
            /// This is a success code because its top bit is clear.
            /// </summary>
            PeTrusted = 0x000D7173, // MF_S_PE_TRUSTED
#pragma warning restore 1591
            PeUntrusted = 0xC00D7174, // MF_E_PE_UNTRUSTED
            PeauthNotStarted = 0xC00D7175, // MF_E_PEAUTH_NOT_STARTED
            IncompatibleSampleProtection = 0xC00D7176, // MF_E_INCOMPATIBLE_SAMPLE_PROTECTION
            PeSessionsMaxed = 0xC00D7177, // MF_E_PE_SESSIONS_MAXED
            HighSecurityLevelContentNotAllowed = 0xC00D7178, // MF_E_HIGH_SECURITY_LEVEL_CONTENT_NOT_ALLOWED
            TestSignedComponentsNotAllowed = 0xC00D7179, // MF_E_TEST_SIGNED_COMPONENTS_NOT_ALLOWED
            ItaUnsupportedAction = 0xC00D717A, // MF_E_ITA_UNSUPPORTED_ACTION
            ItaErrorParsingSapParameters = 0xC00D717B, // MF_E_ITA_ERROR_PARSING_SAP_PARAMETERS
            PolicyMgrActionOutofbounds = 0xC00D717C, // MF_E_POLICY_MGR_ACTION_OUTOFBOUNDS
            BadOplStructureFormat = 0xC00D717D, // MF_E_BAD_OPL_STRUCTURE_FORMAT
            ItaUnrecognizedAnalogVideoProtectionGuid = 0xC00D717E, // MF_E_ITA_UNRECOGNIZED_ANALOG_VIDEO_PROTECTION_GUID
            NoPmpHost = 0xC00D717F, // MF_E_NO_PMP_HOST
            ItaOplDataNotInitialized = 0xC00D7180, // MF_E_ITA_OPL_DATA_NOT_INITIALIZED
            ItaUnrecognizedAnalogVideoOutput = 0xC00D7181, // MF_E_ITA_UNRECOGNIZED_ANALOG_VIDEO_OUTPUT
            ItaUnrecognizedDigitalVideoOutput = 0xC00D7182, // MF_E_ITA_UNRECOGNIZED_DIGITAL_VIDEO_OUTPUT
            ResolutionRequiresPmpCreationCallback = 0xC00D7183, // MF_E_RESOLUTION_REQUIRES_PMP_CREATION_CALLBACK
            InvalidAkeChannelParameters = 0xC00D7184, // MF_E_INVALID_AKE_CHANNEL_PARAMETERS
            ContentProtectionSystemNotEnabled = 0xC00D7185, // MF_E_CONTENT_PROTECTION_SYSTEM_NOT_ENABLED 
            UnsupportedContentProtectionSystem = 0xC00D7186, // MF_E_UNSUPPORTED_CONTENT_PROTECTION_SYSTEM 
            DrmMigrationNotSupported = 0xC00D7187, // MF_E_DRM_MIGRATION_NOT_SUPPORTED
            ClockInvalidContinuityKey = 0xC00D9C40, // MF_E_CLOCK_INVALID_CONTINUITY_KEY
            ClockNoTimeSource = 0xC00D9C41, // MF_E_CLOCK_NO_TIME_SOURCE 
            ClockStateAlreadySet = 0xC00D9C42, // MF_E_CLOCK_STATE_ALREADY_SET
            ClockNotSimple = 0xC00D9C43, // MF_E_CLOCK_NOT_SIMPLE
#pragma warning disable 1591
            /// <summary>
            /// This is a success code because its top bit is clear.
            /// </summary>
            ClockStopped = 0x000D9C44, // MF_S_CLOCK_STOPPED 
#pragma warning restore 1591
            NoMoreDropModes = 0xC00DA028, // MF_E_NO_MORE_DROP_MODES
            NoMoreQualityLevels = 0xC00DA029, // MF_E_NO_MORE_QUALITY_LEVELS
            DroptimeNotSupported = 0xC00DA02A, // MF_E_DROPTIME_NOT_SUPPORTED
            QualityknobWaitLonger = 0xC00DA02B, // MF_E_QUALITYKNOB_WAIT_LONGER
            QmInvalidstate = 0xC00DA02C, // MF_E_QM_INVALIDSTATE
            TranscodeNoContainertype = 0xC00DA410, // MF_E_TRANSCODE_NO_CONTAINERTYPE
            TranscodeProfileNoMatchingStreams = 0xC00DA411, // MF_E_TRANSCODE_PROFILE_NO_MATCHING_STREAMS
            TranscodeNoMatchingEncoder = 0xC00DA412, // MF_E_TRANSCODE_NO_MATCHING_ENCODER
            TranscodeInvalidProfile = 0xC00DA413, // MF_E_TRANSCODE_INVALID_PROFILE
            AllocatorNotInitialized = 0xC00DA7F8, // MF_E_ALLOCATOR_NOT_INITIALIZED
            AllocatorNotCommited = 0xC00DA7F9, // MF_E_ALLOCATOR_NOT_COMMITED
            AllocatorAlreadyCommited = 0xC00DA7FA, // MF_E_ALLOCATOR_ALREADY_COMMITED
            StreamError = 0xC00DA7FB, // MF_E_STREAM_ERROR
            InvalidStreamState = 0xC00DA7FC, // MF_E_INVALID_STREAM_STATE
            HwStreamNotConnected = 0xC00DA7FD, // MF_E_HW_STREAM_NOT_CONNECTED
            NoCaptureDevicesAvailable = 0xC00DABE0, // MF_E_NO_CAPTURE_DEVICES_AVAILABLE
            CaptureSinkOutputNotSet = 0xC00DABE1, // MF_E_CAPTURE_SINK_OUTPUT_NOT_SET
            CaptureSinkMirrorError = 0xC00DABE2, // MF_E_CAPTURE_SINK_MIRROR_ERROR
            CaptureSinkRotateError = 0xC00DABE3, // MF_E_CAPTURE_SINK_ROTATE_ERROR
            CaptureEngineInvalidOp = 0xC00DABE4, // MF_E_CAPTURE_ENGINE_INVALID_OP
            CaptureEngineAllEffectsRemoved = 0xC00DABE5, // MF_E_CAPTURE_ENGINE_ALL_EFFECTS_REMOVED 
            CaptureSourceNoIndependentPhotoStreamPresent = 0xC00DABE6, // MF_E_CAPTURE_SOURCE_NO_INDEPENDENT_PHOTO_STREAM_PRESENT 
            CaptureSourceNoVideoStreamPresent = 0xC00DABE7, // MF_E_CAPTURE_SOURCE_NO_VIDEO_STREAM_PRESENT
            CaptureSourceNoAudioStreamPresent = 0xC00DABE8, // MF_E_CAPTURE_SOURCE_NO_AUDIO_STREAM_PRESENT 
            CaptureSourceDeviceExtendedpropOpInProgress = 0xC00DABE9, // MF_E_CAPTURE_SOURCE_DEVICE_EXTENDEDPROP_OP_IN_PROGRESS 
            CapturePropertySetDuringPhoto = 0xC00DABEA, // MF_E_CAPTURE_PROPERTY_SET_DURING_PHOTO
            CaptureNoSamplesInQueue = 0xC00DABEB, // MF_E_CAPTURE_NO_SAMPLES_IN_QUEUE
            HwAcceleratedThumbnailNotSupported = 0xC00DABEC, // MF_E_HW_ACCELERATED_THUMBNAIL_NOT_SUPPORTED 
            /// <summary>
            /// These seven values fall outside the 0xC00D range used above and have no platform
            /// names beside them. Their top bit is set, so they are failure codes.
            /// </summary>
            EngineNotFoundError = 0x80700008,
            EngineNotSupportedError = 0x80700009,
            EngineInvalidStateError = 0x8070000B,
            EngineSyntaxError = 0x8070000C,
            EngineInvalidAccessError = 0x8070000F,
            EngineQuotaExceededError = 0x80700016,
            EngineParseError = 0x80700051,
        }

        /// <summary>
        /// Defines values indicating whether an input stream on this MFT can accept data.
        /// </summary>
        [Flags]
        internal enum TransformInputStatusFlags
        {
            /// <summary>
            /// No flags
            /// </summary>
            None = 0,
            /// <summary>
            /// The input stream can receive more data at this time.
            /// </summary>
            AcceptData = 0x00000001 // MFT_INPUT_STATUS_ACCEPT_DATA
        }

        /// <summary>
        /// Defines notifications for transforms.
        /// </summary>
        internal enum TransformMessageType
        {
            /// <summary>
            /// Flushes all samples.
            /// </summary>
            CommandFlush, // MFT_MESSAGE_COMMAND_FLUSH = 0,
            /// <summary>
            /// Drains all pending samples.
            /// </summary>
            CommandDrain, // MFT_MESSAGE_COMMAND_DRAIN = 1,
            /// <summary>
            /// Sets the Direct3D device manager pointer.
            /// </summary>
            SetD3DManager, // MFT_MESSAGE_SET_D3D_MANAGER = 2,
            /// <summary>
            /// Defines an incoming discontinuity in the samples.
            /// </summary>
            DropSamples, // MFT_MESSAGE_DROP_SAMPLES = 3,
            /// <summary>
            /// Informs the MFT that an external clock is operating.
            /// </summary>
            CommandTick, // MFT_MESSAGE_COMMAND_TICK =  4,
            /// <summary>
            /// Informs a Media Foundation transform (MFT) that the client will begin streaming data.
            /// </summary>
            NotifyBeginStreaming = 0x10000000, // MFT_MESSAGE_NOTIFY_BEGIN_STREAMING,
            /// <summary>
            /// Informs a Media Foundation transform (MFT) that the client has finished streaming data.
            /// </summary>
            NotifyEndStreaming = 0x10000001, // MFT_MESSAGE_NOTIFY_END_STREAMING = 0x10000001,
            /// <summary>
            /// Informs a Media Foundation transform (MFT) that the client has queued the last sample
            /// for a particular stream.
            /// </summary>
            NotifyEndOfStream = 0x10000002, // MFT_MESSAGE_NOTIFY_END_OF_STREAM = 0x10000002,
            /// <summary>
            /// Informs a Media Foundation transform (MFT) that the client is about to send the first sample
            /// for a particular stream.
            /// </summary>
            NotifyStartOfStream = 0x10000003, // MFT_MESSAGE_NOTIFY_START_OF_STREAM = 0x10000003
            /// <summary>
            /// Sends a synchronization marker in the input stream. The MFT should
            /// <see cref="Result.NotAccepting">decline input</see> until it receives the same marker in the
            /// output stream
            /// </summary>
            CommandMarker = 0x20000000, // MFT_MESSAGE_COMMAND_MARKER = 0x20000000
        }

        /// <summary>
        /// Defines flags that a Media Foundation transform (MFT) uses to set the
        /// <see cref="OutputDataBuffer.Status"/> field of the
        /// <see cref="IMFTransform.ProcessOutput"/> method.
        /// </summary>
        internal enum TransformOutputDataBufferFlags
        {
            /// <summary>
            /// No flags.
            /// </summary>
            None = 0,
            /// <summary>
            /// The stream is incomplete because <see cref="TransformProcessOutputFlags.DiscardWhenNoBuffer" />
            /// wasn't specified and the output sample didn't have any buffers attached to it.
            /// </summary>
            Incomplete = 0x01000000, // MFT_OUTPUT_DATA_BUFFER_INCOMPLETE
            /// <summary>
            /// The stream has changed.
            /// </summary>
            FormatChange = 0x00000100, // MFT_OUTPUT_DATA_BUFFER_FORMAT_CHANGE
            /// <summary>
            /// The stream has ended.
            /// </summary>
            StreamEnd = 0x00000200, // MFT_OUTPUT_DATA_BUFFER_STREAM_END
            /// <summary>
            /// No sample.
            /// </summary>
            NoSample = 0x00000300, // MFT_OUTPUT_DATA_BUFFER_NO_SAMPLE
        }

        /// <summary>
        /// Defines values that indicate the readiness of an output stream on this Media Foundation transform (MFT).
        /// </summary>
        [Flags]
        internal enum TransformOutputStatusFlags
        {
            /// <summary>
            /// No flags.
            /// </summary>
            None = 0,
            /// <summary>
            /// The MFT can generate output.
            /// </summary>
            SampleReady = 0x00000001, // MFT_OUTPUT_STATUS_SAMPLE_READY
        }

        /// <summary>
        /// Defines flags for the <see cref="IMFTransform.ProcessOutput"/> method.
        /// </summary>
        [Flags]
        internal enum TransformProcessOutputFlags
        {
            /// <summary>
            /// No flags.
            /// </summary>
            None = 0,
            /// <summary>
            /// If the client does not provide any output buffers in the `pOutputSamples` parameter, the Media
            /// Foundation transform (MFT) can discard the output data.
            /// </summary>
            DiscardWhenNoBuffer = 0x00000001, // MFT_PROCESS_OUTPUT_DISCARD_WHEN_NO_BUFFER
            /// <summary>
            /// Generate output from the current state.
            /// </summary>
            RegenerateLastOutput = 0x00000002, // MFT_PROCESS_OUTPUT_REGENERATE_LAST_OUTPUT
        }

        /// <summary>
        /// Defines flags that are set by the MFT in the `pdwStatus` parameter of the
        /// <see cref="IMFTransform.ProcessOutput"/> method.
        /// </summary>
        [Flags]
        internal enum TransformProcessOutputStatus
        {
            /// <summary>
            /// No flags.
            /// </summary>
            None = 0,
            /// <summary>
            /// There are one or more new output streams.
            /// </summary>
            NewStreams = 0x00000100, // MFT_PROCESS_OUTPUT_STATUS_NEW_STREAMS
        }

        /// <summary>
        /// Defines flags to use when calling the <see cref="IMFTransform.SetInputType"/> or
        /// <see cref="IMFTransform.SetOutputType"/> method.
        /// </summary>
        [Flags]
        internal enum TransformSetTypeFlags
        {
            /// <summary>
            /// None.
            /// </summary>
            None = 0,
            /// <summary>
            /// Tests whether the proposed media type would be acceptable.
            /// </summary>
            TestOnly = 0x00000001, // MFT_SET_TYPE_TEST_ONLY
        }

        /// <summary>
        /// Provides the CLSID Guid for the various interfaces this library supports.
        /// </summary>
        internal static class UuidOf
        {
            /// <summary>
            /// Guid for IMFAttributes
            /// </summary>
            public const string IMFAttributes = "2CD2D921-C447-44A7-A13C-4ADABFC247E3";

            /// <summary>
            /// Guid for IMFClock
            /// </summary>
            public const string IMFClock = "2EB1E945-18B8-4139-9B1A-D5D584818530";

            /// <summary>
            /// Guid for IMFCollection
            /// </summary>
            public const string IMFCollection = "5BC8A76B-869A-46A3-9B03-FA218A66AEBE";

            /// <summary>
            /// Guid for IMFMediaBuffer
            /// </summary>
            public const string IMFMediaBuffer = "045FA593-8799-42B8-BC8D-8968C6453507";

            /// <summary>
            /// Guid for IMFMediaEvent
            /// </summary>
            public const string IMFMediaEvent = "DF598932-F10C-4E39-BBA2-C308F101DAA3";

            /// <summary>
            /// Guid for IMFMediaSession
            /// </summary>
            public const string IMFMediaSession = "90377834-21D0-4DEE-8214-BA2E3E6C1127";

            /// <summary>
            /// Guid for IMFMediaSource
            /// </summary>
            public const string IMFMediaSource = "279A808D-AEC7-40C8-9C6B-A6B492C78A66";

            /// <summary>
            /// Guid for IMFMediaType
            /// </summary>
            public const string IMFMediaType = "44AE0FA8-EA31-4109-8D2E-4CAE4997C555";

            /// <summary>
            /// Guid for IMFPMediaItem
            /// </summary>
            public const string IMFPMediaItem = "90EB3E6B-ECBF-45CC-B1DA-C6FE3EA70D57";

            /// <summary>
            /// Guid for IMFPMediaPlayer
            /// </summary>
            public const string IMFPMediaPlayer = "A714590A-58AF-430A-85BF-44F5EC838D85";

            /// <summary>
            /// Guid for IMFReadWriteClassFactory
            /// </summary>
            public const string IMFReadWriteClassFactory = "E7FE2E12-661C-40DA-92F9-4F002AB67627";

            /// <summary>
            /// Guid for IMFSample
            /// </summary>
            public const string IMFSample = "C40A00F2-B93A-4D80-AE8C-5A1C634F58E4";

            /// <summary>
            /// Guid for IMFSinkWriter
            /// </summary>
            public const string IMFSinkWriter = "3137F1CD-FE5E-4805-A5D8-FB477448CB3D";

            /// <summary>
            /// Guid for IMFSourceReader
            /// </summary>
            public const string IMFSourceReader = "70AE66F2-C809-4E4F-8915-BDCB406B7993";

            /// <summary>
            /// Guid for IMFSourceResolver
            /// </summary>
            public const string IMFSourceResolver = "FBE5A32D-A497-4B61-BB85-97B1A848A6E3";

            /// <summary>
            /// Guid for IMFTopology
            /// </summary>
            public const string IMFTopology = "83CF873A-F6DA-4BC8-823F-BACFD55DC433";

            /// <summary>
            /// Guid for IMFTopologyNode
            /// </summary>
            public const string IMFTopologyNode = "83CF873A-F6DA-4BC8-823F-BACFD55DC430";

            /// <summary>
            /// Guid for IMFTranscodeProfile
            /// </summary>
            public const string IMFTranscodeProfile = "4ADFDBA3-7AB0-4953-A62B-461E7FF3DA1E";

            /// <summary>
            /// Guid for IMFTransform
            /// </summary>
            public const string IMFTransform = "BF94C121-5B05-4E6F-8000-BA598961414D";

            /// <summary>
            /// Guid for IMFPMediaPlayerCallback
            /// </summary>
            public const string IMFPMediaPlayerCallback = "766C8FFB-5FDB-4FEA-A28D-B912996F51BD";

            /// <summary>
            /// Guid for IMFAsyncCallback
            /// </summary>
            public const string IMFAsyncCallback = "A27003CF-2354-4F2A-8D6A-AB7CFF15437E";

            /// <summary>
            /// Guid for IMFAsyncResult
            /// </summary>
            public const string IMFAsyncResult = "AC6B7889-0740-4D51-8619-905994A55CC6";

            /// <summary>
            /// Guid for IMFPresentationClock
            /// </summary>
            public const string IMFPresentationClock = "868CE85C-8EA9-4F55-AB82-B009A910A805";

            /// <summary>
            /// Guid for IMFPresentationDescriptor
            /// </summary>
            public const string IMFPresentationDescriptor = "03CB2711-24D7-4DB6-A17F-F3A7A479A536";

            /// <summary>
            /// Guid for IMFStreamDescriptor
            /// </summary>
            public const string IMFStreamDescriptor = "56C03D9C-9DBB-45F5-AB4B-D80F47C05938";

            /// <summary>
            /// Guid for IMFMediaTypeHandler
            /// </summary>
            public const string IMFMediaTypeHandler = "E93DCF6C-4B07-4E1E-8123-AA16ED6EADF5";
        }
    }
}
