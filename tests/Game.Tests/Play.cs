/*
 * Runs the host program (the game as a player starts it) on a fresh copy of data/StreamingAssets
 * with a typed script, and returns everything it printed.
 */
using System.Diagnostics;
using System.IO;

public static class Play
{
    public const string ToTitle = "frames 600\n";
    public const string NewGame = ToTitle + "press FromTitleToPlaying_newgame\nframes 200\n";
    /// <summary>New game read to the sword mission: paragraph, bubbles, info box, choice "forest".</summary>
    public const string ToMission = NewGame + "press RushReadStory\nframes 200\npress RushReadStory\nframes 200\n"
        + "press MsgBoxUnit.ClickButton 1\nframes 200\npress MsgBoxUnit.ClickButton 1\nframes 200\npress RushReadStory\nframes 200\n";
    /// <summary>Opens the sword's info panel and forges it to level 2, which completes the mission.</summary>
    public const string ForgeSword = "click 330 570\nframes 30\n" + "click 180 600\nframes 10\nclick 180 600\nframes 10\nclick 180 600\nframes 10\nclick 180 600\nframes 10\n"
        + "show\npress CloseInfoPanel\nframes 100\n";

    public static string NewDataDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Path.GetRandomFileName());
        string source = Path.Combine(Root, "data", "StreamingAssets");
        Directory.CreateDirectory(Path.Combine(dir, "StreamingAssets"));
        foreach (string f in Directory.GetFiles(source))
            File.Copy(f, Path.Combine(dir, "StreamingAssets", Path.GetFileName(f)));
        return dir;
    }

    static string Root
    {
        get
        {
            string dir = System.AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Game.csproj"))) dir = Path.GetDirectoryName(dir);
            return dir;
        }
    }

    public static string Run(string script, string dataDir = null)
    {
        var info = new ProcessStartInfo("dotnet", "\"" + typeof(Program).Assembly.Location + "\" \"" + (dataDir ?? NewDataDir()) + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        using Process p = Process.Start(info);
        p.StandardInput.Write(script + "\nquit\n");
        p.StandardInput.Close();
        string output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        return output;
    }
}
