using System;
using System.Linq;
using ELTADEX.DravaRel.Text.Json;
using ELTADEX.Optics.LightField.Lytro.Metadata;
using Xunit;
using static LytroCompatibleViewer.Tests.MetadataTests;

namespace LytroCompatibleViewer.Tests
{
    public class JsonTests
    {
        private const string Source = """
            { "version" : { "major" : 1, "minor" : 0, "provisionalDate" : "2012-01-01" },
              "picture" : {
                "viewArray" : [ { "type" : "com.lytro.stars", "vendorContent" : { "starred" : false } } ],
                "accelerationArray" : [ { "type" : "com.lytro.acceleration.refocusStack", "generator" : "g",
                  "vendorContent" : { "zeta" : 0.10, "defaultLambda" : 1.5, "alpha" : [ 1e-3, -0, null, true, {}, [] ] } } ] },
              "note" : "\u00e9 \"q\" \\ \/ \t", "unknown" : { "b" : 2, "a" : 1 } }
            """;

        [Fact]
        public void SavingTheFavouriteAndDefaultLambdaChangesNothingElse()
        {
            // as WebViewModel.Save: change the picture, put it into freshly loaded metadata, write it
            var picture = new PictureMetadata(LoadMaster(Source).Picture);
            picture.IsStarred = true;
            picture.RefocusStack.DefaultLambda = 2.25;
            var master = LoadMaster(Source);
            master.Picture = picture.JsonPicture;
            var saved = master.ToStringJson();

            var unchanged = LoadMaster(Source).ToStringJson();
            Assert.Contains("\"zeta\" : 0.10", unchanged);
            Assert.Contains("[\n", unchanged);
            Assert.Equal(unchanged.Replace("\"starred\" : false", "\"starred\" : true").Replace("\"defaultLambda\" : 1.5", "\"defaultLambda\" : 2.25"), saved);
            Assert.Equal("é \"q\" \\ / \t", JsonValue.Parse(saved)["note"].Text);
            Assert.Equal(new[] { "1e-3", "-0", "null", "true" }, Enumerable.Range(0, 4).Select(i => JsonValue.Parse(saved).Select("picture")["accelerationArray"][0].Select("vendorContent", "alpha")[i].Text));

            var reloaded = new PictureMetadata(LoadMaster(saved).Picture);
            Assert.True(reloaded.IsStarred);
            Assert.Equal(2.25, reloaded.RefocusStack.DefaultLambda);
        }

        [Fact]
        public void SettingIsStarredAddsTheStarsViewWhenThePictureHasNone()
        {
            var master = LoadMaster("""{ "picture" : { "frameArray" : [] } }""");
            var picture = new PictureMetadata(master.Picture);
            Assert.False(picture.IsStarred);

            picture.IsStarred = true;

            Assert.True(new PictureMetadata(LoadMaster(master.ToStringJson()).Picture).IsStarred);
            Assert.Equal("com.lytro.stars", JsonValue.Parse(master.ToStringJson()).Select("picture")["viewArray"][0].GetString("type"));
        }

        [Theory]
        [InlineData("{\"a\": [1, 2,, 3]}", 12)]
        [InlineData("{\"a\" 1}", 5)]
        [InlineData("{\"a\": tru}", 6)]
        [InlineData("{\"a\": 01}", 6)]
        [InlineData("{\"a\": \"b\\q\"}", 8)]
        [InlineData("{\"a\": \"b", 8)]
        [InlineData("{\"a\": [1}", 8)]
        [InlineData("{\"a\": 1,}", 8)]
        [InlineData("{} x", 3)]
        public void MalformedJsonGivesAFormatExceptionNamingTheIndex(string json, int index)
        {
            var e = Assert.Throws<FormatException>(() => LoadMaster(json));
            Assert.Contains("index " + index + ":", e.Message);
        }

        [Fact]
        public void TheTokenizerGoesOnToTheEndAfterAnError()
        {
            const string json = "{\"a\": @, \"b\\q\": [true]}";
            var tokens = JsonTokenizer.Split(json).ToList();

            Assert.Equal(new[] { JsonTokenType.BeginObject, JsonTokenType.String, JsonTokenType.NameSeparator, JsonTokenType.Error, JsonTokenType.ValueSeparator,
                JsonTokenType.Error, JsonTokenType.String, JsonTokenType.NameSeparator, JsonTokenType.BeginArray, JsonTokenType.True, JsonTokenType.EndArray, JsonTokenType.EndObject },
                tokens.Select(t => t.Type));
            Assert.Equal(new[] { 6, 11 }, tokens.OfType<JsonErrorToken>().Select(t => t.StartIndex));
            Assert.IsType<FormatException>(((JsonErrorToken)tokens[3]).Exception);
            Assert.Equal("\"b\\q\"", tokens[6].ExtractFrom(json));
            Assert.Equal(json.Length, tokens.Last().EndIndex);
        }
    }
}
