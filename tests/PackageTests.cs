using System.IO;
using System.Linq;
using ELTADEX.Optics.LightField.Lytro.IO;
using Xunit;
using static LytroCompatibleViewer.Tests.TestPackage;

namespace LytroCompatibleViewer.Tests
{
    public class PackageTests
    {
        private static readonly byte[] Five = { 1, 2, 3, 4, 5 };
        private static readonly byte[] ThirtyThree = Enumerable.Range(0, 33).Select(i => (byte)(i + 7)).ToArray();

        [Fact]
        public void ReadsEverySectionWithThePackageAsItsHeaderComponent()
        {
            // Ref(2) is used twice, so lookups by reference must return both sections in file
            // order.
            var package = Read(Metadata(1, "{\"a\" : 1}"), Component(2, Five), Component(3, ThirtyThree), Component(2, new byte[] { 9 }));

            // The count is the four sections plus the leading 'P' header, which is index 0 and is
            // the package itself.
            Assert.Equal(5, package.ComponentsCount);
            Assert.Same(package, package.GetComponent(0));
            Assert.Equal("PMCCC", new string(Enumerable.Range(0, 5).Select(i => package.GetComponent(i).ComponentType).ToArray()));
            // The header section is written without a name, so its reference reads as empty.
            Assert.Equal("", package.Reference);
            Assert.Equal(Ref(3), package.GetComponent(3).Reference);

            Assert.Equal(new[] { 1 }, package.GetMetadataIndices());
            Assert.Equal("{\"a\" : 1}", package.GetMetadata().Single().GetDataAsString());
            Assert.Equal(new[] { 2, 4 }, package.GetComponentIndices(Ref(2)));
            Assert.Equal(new[] { 5, 1 }, package.GetComponent(Ref(2)).Select(c => c.Length));
            Assert.Equal(ThirtyThree, package.GetComponent(Ref(3)).Single().Data);
            Assert.Empty(package.GetComponentIndices(null));
        }

        [Fact]
        public void WriteToWritesTheCurrentDataInTheSameLayout()
        {
            var package = Read(Metadata(1, "{}"), Component(2, Five), Component(3, ThirtyThree));
            // Twenty-one bytes replace five, so this section's padded data grows from 16 to 32
            // bytes and every later section shifts.
            var changed = Enumerable.Repeat((byte)0xAB, 21).ToArray();
            package.GetComponent(2).Data = changed;

            var stream = new MemoryStream();
            package.WriteTo(stream);

            Assert.Equal(Build(Metadata(1, "{}"), Component(2, changed), Component(3, ThirtyThree)), stream.ToArray());
            Assert.Equal(changed, Read(stream.ToArray()).GetComponent(Ref(2)).Single().Data);
        }

        [Fact]
        public void AStreamThatIsNoWholePackageIsRejected()
        {
            // Thirty-two zero bytes lack the magic, so this fails as bad data rather than as a
            // short read.
            Assert.Throws<InvalidDataException>(() => Read(new byte[32]));

            var whole = Build(Component(2, ThirtyThree));
            // That is 16 bytes of package header, 96 of section header and name, and then only 10
            // of the 33 data bytes.
            Assert.Throws<EndOfStreamException>(() => Read(whole.Take(16 + 96 + 10).ToArray()));
        }

        [Fact]
        public void ComponentReaderReadsLittleEndianSinglesAsBinaryWriterWritesThem()
        {
            var data = new MemoryStream();
            using (var writer = new BinaryWriter(data))
            {
                writer.Write(1.5f);
                writer.Write(-2.25f);
                writer.Write((short)7);
            }

            // The data is 4 + 4 + 2 = 10 bytes.
            using var reader = new ComponentReader(Read(Component(2, data.ToArray())).GetComponent(1));
            Assert.Equal(10, reader.Length);
            Assert.Equal(1.5f, reader.ReadSingle());
            Assert.Equal(-2.25f, reader.ReadSingle());
            Assert.Equal(8, reader.Position);
            // Only the 2-byte short remains, which is fewer bytes than a single needs.
            Assert.Throws<EndOfStreamException>(() => reader.ReadSingle());
        }
    }
}
