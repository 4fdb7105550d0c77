/*
 * Checks that the JSON parser fills fields and reports where a parse failed. It also checks that
 * the TestJson component logs its round trip, and that emoji glyphs fall back to a white texture
 * without the device font and come from the font once it exists.
 */
using System.IO;
using Elnonia.EmojiAssist;
using Elnonia.EmojiAssist.TTF;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class JsonEmojiTests
{
    [Fact]
    public void JsonParserFillsTheFields()
    {
        bool suc;
        // Covers an int, a float, a string and a nested string dictionary.
        testdata t = JsonParser.Parse<testdata>("{\"a\":1,\"b\":2.3,\"c\":\"ok\",\"d\":{\"dd\":\"1\"}}", out suc);
        Assert.True(suc);
        Assert.Equal((1, 2.3f, "ok", "1"), (t.a, t.b, t.c, t.d["dd"]));
    }

    // A failure answers the default and tells where it stopped, until the next parse.
    [Fact]
    public void BadJsonTellsWhere()
    {
        bool suc;
        Assert.Null(JsonParser.Parse<testdata>("{\"a\":1,\"b\":}", out suc));
        // Index 11 is the closing brace, where a value was expected after "b":, and lastString is
        // the last key read.
        Assert.Equal((false, 11, "b"), (suc, JsonParser.lastIndex, JsonParser.lastString));
        // A good parse resets lastIndex to 0 and lastString to empty.
        Assert.Equal(1, JsonParser.Parse<testdata>("{\"a\":1}").a);
        Assert.Equal((0, ""), (JsonParser.lastIndex, JsonParser.lastString));
    }

    [Fact]
    public void TestJsonLogsItsRoundTrip()
    {
        TestGame.Start();
        new GameObject("test").AddComponent<TestJson>();
        Host.Step();
        Assert.True(TestGame.Logged("<color=#ffffff>{\"a\":1,\"b\":2.3,\"c\":\"ok\"}</color>"));
    }

    // The device's font is missing until the test's own font is put in its place.
    [Fact]
    public void EmojiGlyphComesFromTheFontsSbixTable()
    {
        TTFFont.DeviceRoot = TestGame.NewFolder();
        // With no font file the answer is a 2 by 2 white texture, a new one on each call, and the
        // error is logged.
        Texture2D white = AndroidEmoji.GetGlyphForChar("\U0001F600");
        Assert.Equal((2, 2), (white.width, white.height));
        Assert.All(white.GetPixels(), c => Assert.Equal(Color.white, c));
        Assert.NotSame(white, AndroidEmoji.GetGlyphForChar("\U0001F600"));
        Assert.True(TestGame.Logged("Error loading Emoji font!!"));

        string fonts = Path.Combine(TTFFont.DeviceRoot, "system", "fonts");
        Directory.CreateDirectory(fonts);
        // The test font is put where the device font is looked up: system/fonts/NotoColorEmoji.ttf
        // under the device root.
        File.Copy(Path.Combine(TestGame.Here, "emoji.ttf"), Path.Combine(fonts, "NotoColorEmoji.ttf"));
        Texture2D tex = AndroidEmoji.GetGlyphForChar("\U0001F600");
        Assert.Equal((3, 2), (tex.width, tex.height));
        // A string that starts with the same emoji and has text after it returns the very same
        // texture.
        Assert.Same(tex, AndroidEmoji.GetGlyphForChar("\U0001F600!"));
    }
}
