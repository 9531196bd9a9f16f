using System.Linq;
using ELTADEX.Optics.LightField.Lytro.Metadata;
using ELTADEX.Optics.LightField.Lytro.Metadata.Json;
using Xunit;
using static LytroCompatibleViewer.Tests.TestPackage;

namespace LytroCompatibleViewer.Tests
{
    public class MetadataTests
    {
        /// <summary>Reads the package metadata of a package built around it, as the viewer does.</summary>
        internal static Master LoadMaster(string json)
        {
            var master = new Master();
            master.LoadFromJson(Read(Metadata(1, json), Component(2, new byte[] { 0 })).GetMetadata().First().GetDataAsString());
            return master;
        }

        private static PictureMetadata LoadPicture(string picture) => new PictureMetadata(LoadMaster("{ \"picture\" : " + picture + " }").Picture);

        private static string Acceleration(string type, string vendorContent) =>
            "{ \"accelerationArray\" : [ { \"type\" : \"com.lytro.other\" }, { \"type\" : \"" + type + "\", \"generator\" : \"gen 1.0\", \"vendorContent\" : " + vendorContent + " } ] }";

        private const string Display = "\"displayParameters\" : { \"displayDimensions\" : { \"mode\" : \"fixedToValue\", \"value\" : { \"width\" : 1080, \"height\" : 720 } } }";

        [Fact]
        public void RawPictureGivesItsFrameReferencesAndFavouriteFlag()
        {
            var picture = LoadPicture($$"""
                { "frameArray" : [ { "frame" : { "metadataRef" : "{{Ref(3)}}", "imageRef" : "{{Ref(4)}}", "privateMetadataRef" : "{{Ref(5)}}" } } ],
                  "viewArray" : [ { "type" : "com.lytro.other" }, { "type" : "com.lytro.stars", "vendorContent" : { "starred" : true } } ] }
                """);

            Assert.Equal(Ref(4), picture.Frame.ImageReference);
            Assert.Equal(Ref(3), picture.Frame.MetadataReference);
            Assert.Equal(Ref(5), picture.Frame.PrivateMetadataReference);
            Assert.True(picture.IsStarred);
            Assert.Null(picture.RefocusStack);
            Assert.Null(picture.ParallaxStack);
            Assert.Null(picture.DepthMap);
            Assert.Null(LoadPicture("{}").Frame);
            Assert.False(LoadPicture("{}").IsStarred);
        }

        [Fact]
        public void FrameMetadataGivesTheCameraOfFrameAndPrivateMetadata()
        {
            var frame = new FrameMetadata();
            frame.LoadFromJson("""{ "camera" : { "make" : "Lytro, Inc.", "model" : "F01", "firmware" : "1.0" }, "image" : { "width" : 3280 } }""");
            var priv = new FrameMetadata();
            priv.LoadFromJson("""{ "camera" : { "serialNumber" : "A123" }, "sensor" : { "serialNumber" : "S9" } }""");

            Assert.Equal("Lytro, Inc.", frame.Camera.Make);
            Assert.Equal("F01", frame.Camera.Model);
            Assert.Null(frame.Camera.SerialNumber);
            Assert.Equal("A123", priv.Camera.SerialNumber);
        }

        [Fact]
        public void RefocusStackWithImageArray()
        {
            var stack = LoadPicture(Acceleration("com.lytro.acceleration.refocusStack", "{ " + Display + $$"""
                , "defaultLambda" : 1.5, "imageArray" : [
                  { "lambda" : -2.5, "width" : 1080, "height" : 720, "representation" : "jpeg", "imageRef" : "{{Ref(6)}}" },
                  { "lambda" : 3.25, "width" : 540, "height" : 360, "representation" : "jpeg", "imageRef" : "{{Ref(7)}}" } ] }
                """)).RefocusStack;

            Assert.Equal("gen 1.0", stack.Generator);
            Assert.Equal((1080, 720), (stack.DisplayWidth, stack.DisplayHeight));
            Assert.Equal(1.5, stack.DefaultLambda);
            Assert.True(stack.HasImages);
            Assert.False(stack.HasBlockImages);
            Assert.Null(stack.LookupTable);
            Assert.Equal(2, stack.Images.Count);
            Assert.Equal((Ref(7), 3.25, 540, 360), (stack.Images[1].Reference, stack.Images[1].Lambda, stack.Images[1].Width, stack.Images[1].Height));
            Assert.Equal(new[] { -2.5, 3.25 }, stack.Images.Select(i => i.Lambda));
        }

        [Fact]
        public void RefocusStackWithBlockOfImagesAndLookupTable()
        {
            var stack = LoadPicture(Acceleration("com.lytro.acceleration.refocusStack", $$"""
                { "depthLut" : { "width" : 20, "height" : 10, "representation" : "raw", "imageRef" : "{{Ref(8)}}" },
                  "blockOfImages" : { "representation" : "h264", "blockOfImagesRef" : "{{Ref(9)}}",
                    "metadataArray" : [ { "lambda" : -1 }, { "lambda" : 0.5 }, { "lambda" : 2 } ] } }
                """)).RefocusStack;

            Assert.False(stack.HasImages);
            Assert.True(stack.HasBlockImages);
            Assert.Equal(Ref(9), stack.BlockImages.Reference);
            Assert.Equal(3, stack.BlockImages.Count);
            Assert.Equal(new[] { -1, 0.5, 2 }, stack.BlockImages.Select(b => b.Lambda));
            Assert.Equal(0.5, stack.BlockImages[1].Lambda);
            Assert.Equal((Ref(8), 20, 10), (stack.LookupTable.Reference, stack.LookupTable.Width, stack.LookupTable.Height));
            Assert.Equal(RefocusStackLookupTableRepresentation.SingleFloatPerPixel, stack.LookupTable.Representation);
        }

        [Fact]
        public void ParallaxStackWithImagesAndBlockOfImages()
        {
            var stack = LoadPicture(Acceleration("com.lytro.acceleration.edofParallax", "{ " + Display + $$"""
                , "imageArray" : [ { "coord" : { "x" : -0.5, "y" : 0.25 }, "imageRef" : "{{Ref(6)}}" } ],
                  "blockOfImages" : { "blockOfImagesRef" : "{{Ref(9)}}", "metadataArray" : [ { "coord" : { "x" : 1, "y" : 0 } }, { "coord" : { "x" : 0.75, "y" : -1 } } ] } }
                """)).ParallaxStack;

            Assert.Equal("gen 1.0", stack.Generator);
            Assert.Equal((1080, 720), (stack.DisplayWidth, stack.DisplayHeight));
            Assert.True(stack.HasImages);
            Assert.Equal((Ref(6), -0.5, 0.25), (stack.Images.Single().Reference, stack.Images[0].X, stack.Images[0].Y));
            Assert.True(stack.HasBlockImages);
            Assert.Equal(Ref(9), stack.BlockImages.Reference);
            Assert.Equal(new[] { (1.0, 0.0), (0.75, -1.0) }, stack.BlockImages.Select(b => (b.X, b.Y)));
        }

        [Fact]
        public void DepthMapGivesItsSizeRangeAndMaps()
        {
            var depthMap = LoadPicture(Acceleration("com.lytro.acceleration.depthMap", $$"""
                { "width" : 330, "height" : 328, "minLambda" : -4.5, "maxLambda" : 9.25, "depthMapRef" : "{{Ref(6)}}", "confidenceMapRef" : "{{Ref(7)}}" }
                """)).DepthMap;

            Assert.Equal((330, 328, -4.5, 9.25), (depthMap.Width, depthMap.Height, depthMap.MinimumLambda, depthMap.MaximumLambda));
            Assert.Equal((Ref(6), Ref(7)), (depthMap.DepthMapReference, depthMap.ConfidenceMapReference));
        }

        [Fact]
        public void FilesPackageGivesItsFileNamesAndReferences()
        {
            var master = LoadMaster($$"""
                { "files" : [ { "name" : "C:\\CALIB\\MOD_0000.RAW", "dataRef" : "{{Ref(6)}}" }, { "name" : "C:\\T1CALIB.TXT", "dataRef" : "{{Ref(7)}}" } ] }
                """);

            Assert.Null(master.Picture);
            Assert.NotNull(master.Files);
            Assert.Equal(new[] { (@"C:\CALIB\MOD_0000.RAW", Ref(6)), (@"C:\T1CALIB.TXT", Ref(7)) },
                new FilesMetadata(master).Files.Select(f => (f.FileName, f.Reference)));
            Assert.Null(LoadMaster("{ \"picture\" : {} }").Files);
        }
    }
}
