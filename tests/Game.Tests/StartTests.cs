/*
 * Checks start-up: loading the data to the title screen, and quitting with Escape. It also checks
 * that a deleted or malformed data file puts the game in loadingFailed with a bullet naming the
 * failure.
 */
using System.IO;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartLoadsDataAndReachesTitle()
    {
        string output = Play.Run(Play.ToTitle + "show");
        Assert.Contains("story len = 13", output);
        Assert.Contains("state: title", output);
    }

    [Theory]
    [InlineData("chinese_pack.txt", null, "bullet: load language pack outside failed")]
    [InlineData("chinese_pack.txt", "auto\r\n", "bullet: analyze language pack failed")]
    [InlineData("chinese_mapdata.xml", "<mapdata><item></item><bag/><musicManager/><storyKnot/></mapdata>", "bullet: map xml error")]
    [InlineData("chinese_story.txt", "1,1,x\r\n", "bullet: wrong story sentence load")]
    public void MissingOrBrokenDataShowsLoadFailure(string file, string content, string message)
    {
        string dir = Play.NewDataDir();
        string path = Path.Combine(dir, "StreamingAssets", file);
        // A null content deletes the file instead of writing it, which tests the missing-file
        // case.
        if (content == null) File.Delete(path); else File.WriteAllText(path, content);
        string output = Play.Run(Play.ToTitle + "show", dir);
        Assert.Contains("state: loadingFailed", output);
        Assert.Contains(message, output);
    }

    [Fact]
    public void EscapeQuits()
    {
        string output = Play.Run(Play.ToTitle + "key Escape\nshow");
        // The output ends with the quit line and holds no state line, so the show after Escape
        // never ran.
        Assert.EndsWith("quit\n", output);
        Assert.DoesNotContain("state:", output);
    }
}
