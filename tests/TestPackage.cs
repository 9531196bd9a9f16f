using System.IO;
using System.Text;
using ELTADEX.Optics.LightField.Lytro.IO;

namespace LytroCompatibleViewer.Tests
{
    /// <summary>Builds light-field packages in memory in the .lfp layout, independently of the library.</summary>
    internal static class TestPackage
    {
        /// <summary>
        /// Pads to 40 hex digits, so Ref(3) is "sha1-", then 39 zeros and "3". That is 45 ASCII
        /// characters, which fits the 80-byte name field.
        /// </summary>
        public static string Ref(int n) => "sha1-" + n.ToString("x40");

        public static (char Type, string Reference, byte[] Data) Metadata(int n, string json) => ('M', Ref(n), Encoding.UTF8.GetBytes(json));

        public static (char Type, string Reference, byte[] Data) Component(int n, byte[] data) => ('C', Ref(n), data);

        public static byte[] Build(params (char Type, string Reference, byte[] Data)[] sections)
        {
            var stream = new MemoryStream();
            // Every package starts with an unnamed, empty 'P' section of exactly 16 bytes.
            Write(stream, 'P', null, new byte[0]);
            foreach (var section in sections) Write(stream, section.Type, section.Reference, section.Data);
            return stream.ToArray();
        }

        public static LightFieldPackage Read(byte[] bytes) => new LightFieldPackage(new MemoryStream(bytes));

        public static LightFieldPackage Read(params (char Type, string Reference, byte[] Data)[] sections) => Read(Build(sections));

        private static void Write(MemoryStream stream, char type, string reference, byte[] data)
        {
            // The section type is the fourth magic byte, and the last byte of this header is 1
            // only for an unnamed section.
            stream.Write(new byte[] { 0x89, (byte)'L', (byte)'F', (byte)type, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, (byte)(reference == null ? 1 : 0) });
            // The length is big-endian, so 33 is written as 00 00 00 21.
            stream.Write(new[] { (byte)(data.Length >> 24), (byte)(data.Length >> 16), (byte)(data.Length >> 8), (byte)data.Length });
            if (reference != null)
            {
                // A fixed, zero-filled 80-byte name makes a named section header 96 bytes.
                var name = new byte[80];
                Encoding.ASCII.GetBytes(reference).CopyTo(name, 0);
                stream.Write(name);
            }
            // The section is zero-padded to a 16-byte boundary, so 33 data bytes occupy 48.
            stream.Write(data);
            while (stream.Length % 16 != 0) stream.WriteByte(0);
        }
    }
}
