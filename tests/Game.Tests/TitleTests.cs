/*
 * Covers the paths from the title screen: new game, continue from the autosave, and loading a
 * slot. It also covers the ending list with its info panel, starting from a knot, clearing knots
 * and saves, and the credits and locked event box. Most tests run two processes on one copied data
 * folder. The first run leaves a save or a reached knot behind, and the second acts on it from the
 * title. One test writes a short story file of its own to check the jumps taken when knot 1
 * starts.
 */
using System.IO;
using Xunit;

public class TitleTests
{
    /// <summary>
    /// Saves into slot 1 from the pause menu, confirms, closes the list and returns to the title,
    /// leaving the slot on disk for the next run.
    /// </summary>
    const string SaveInSlot1 = "press ClickPauseBtn\nframes 60\npress OpenSaveMenuInPlaying\nframes 60\npress TrySaveOrLoadInSlot 1\nframes 30\n"
        + "press MsgBoxUnit.ClickButton 1\npress CloseSaveOrLoadList\nframes 30\npress FromPlayingToTitle\nframes 200\n";

    [Fact]
    public void NewGameShowsTheFirstParagraph()
    {
        string output = Play.Run(Play.NewGame + "show");
        Assert.Contains("state: playing_story", output);
        Assert.Contains("storyParagraphStr: 很久以前，山脚下住着一位铁匠。", output);
    }

    [Fact]
    public void ContinueResumesTheAutoSaveAfterARestart()
    {
        string dir = Play.NewDataDir();
        // This run ends on the quit that Play.Run appends. The continue in the next run must
        // therefore find an autosave holding this sentence and the starting bag.
        Play.Run(Play.NewGame + "press RushReadStory\nframes 200\n", dir);
        string output = Play.Run(Play.ToTitle + "press FromTitleToPlaying_continue\nframes 300\nshow", dir);
        Assert.Contains("state: playing", output);
        Assert.Contains("sentence: 我会好好锻造的。", output);
        Assert.Contains("cell 3: item 11 lv 1", output);
    }

    [Fact]
    public void LoadFromTitleRestoresASavedSlot()
    {
        string dir = Play.NewDataDir();
        Play.Run(Play.NewGame + "press RushReadStory\nframes 200\n" + SaveInSlot1, dir);
        string output = Play.Run(Play.ToTitle + "press OpenLoadMenuInTitle\nframes 60\nshow\npress TrySaveOrLoadInSlot 1\nframes 300\nshow", dir);
        Assert.Contains("state: title_loadlist", output);
        // Slot 1 is shown on the button named Brief2.
        Assert.Contains("btnSaveLoadSlotBrief2: 序章", output);
        Assert.Contains("cell 3: item 11 lv 1", output);
        // 14 is the length of "state: playing", so the cut ends right after its last occurrence.
        // If the text never appears, LastIndexOf gives -1, leaving a 13-character prefix that
        // fails the check.
        Assert.EndsWith("state: playing", output.Substring(0, output.LastIndexOf("state: playing") + 14));
    }

    [Fact]
    public void EndingListStartsFromAReachedKnotAndClearsKnots()
    {
        string dir = Play.NewDataDir();
        Play.Run(Play.ToMission, dir);
        // The first run only reaches the sword mission. In this run, knot 2 from the ending list
        // asks where to start, and ClickButton 1 begins at 森林里越来越暗了.
        string output = Play.Run(Play.ToTitle + "press OpenEndingList\nframes 120\npress OpenEndingListMoreInfoPanel\nframes 60\nshow\n"
            + "press CloseEndingListMoreInfoPanel\nframes 60\npress TryStartGameFromKnot 2\nframes 10\nshow\npress MsgBoxUnit.ClickButton 1\nframes 300\nshow\n", dir);
        Assert.Contains("state: endinglist_moreinfo", output);
        Assert.Contains("moreCompletePct: 2.22%", output);
        Assert.Contains("content: 本段剧情之初开始", output);
        Assert.Contains("sentence: 森林里越来越暗了。", output);

        // The first ClickButton 1 confirms the clearing question, and the second closes the
        // 存档已全部清空 box. Afterwards the load list shows slot 1 as 空存档.
        output = Play.Run(Play.ToTitle + "press ClearStoryKnots\nframes 10\nshow\npress MsgBoxUnit.ClickButton 1\nframes 10\nshow\npress MsgBoxUnit.ClickButton 1\nframes 10\n"
            + "press OpenLoadMenuInTitle\nframes 60\nshow", dir);
        Assert.Contains("content: 是否清空剧情进度？", output);
        Assert.Contains("content: 存档已全部清空", output);
        Assert.Contains("btnSaveLoadSlotBrief1: 空存档", output);
    }

    [Fact]
    public void StartAtTheSwitchMissionFollowsTheWalksJumps()
    {
        // Knot 1 alone: a bubble whose 15 items overflow the bag jumps to part 3, whose sentence
        // before it has a case jumping to part 4. Aimed at a part that is not there, the walk ends
        // in the damaged-save notice.
        const string ones = "1&1&1&1&1&1&1&1&1&1&1&1&1&1&1", head = "#FFFFFF,#402010,#000000,";
        // The rows are joined with CRLF, and the trailing empty entry ends the file with a line
        // break. Every row shares the colours in head and the same last field.
        string story = string.Join("\r\n", "1,1,1,0,0,-1,0,1,0," + head + "甲,一,20,500," + ones + "," + ones + ",,,,,1,3,0,0,0,22233",
            "1,1,3,1,0,0,0,1,0," + head + ",二,20,500,,,,,,,0,0,0,0,0,22233", "1,2,1,0,0,-1,0,1,0," + head + "甲,三,20,500,,,,,1,1,1,4,1,4,0,22233",
            "1,3,1,0,0,-1,0,1,0," + head + "甲,七,20,500,,,,,,,0,0,0,0,0,22233", "1,3,3,1,0,0,0,1,0," + head + ",四,20,500,,,,,,,0,0,0,0,0,22233",
            "1,4,1,0,0,-1,0,1,0," + head + "甲,五,20,500,,,,,,,0,0,0,0,0,22233", "1,4,3,1,0,0,0,1,0," + head + ",六,20,500,,,,,,,0,0,0,0,0,22233", "");
        // Both runs start knot 1 from the ending list with the confirm box's second button and
        // show the state after 300 frames.
        const string start = Play.ToTitle + "press OpenEndingList\nframes 120\npress TryStartGameFromKnot 1\nframes 10\npress MsgBoxUnit.ClickButton 2\nframes 300\nshow";
        string dir = Play.NewDataDir(), path = Path.Combine(dir, "StreamingAssets", "chinese_story.txt");
        File.WriteAllText(path, story);
        string output = Play.Run(start, dir);
        Assert.Contains("storyParagraphStr: 四", output);

        // Only the first row contains ",1,3,0,0,", so Replace changes just the bubble's jump
        // target, from 3 to 9.
        File.WriteAllText(path, story.Replace(",1,3,0,0,", ",1,9,0,0,"));
        output = Play.Run(start, dir);
        Assert.Contains("state: playing\n", output);
        Assert.Contains("bullet: 存档损坏！已清空！", output);
    }

    [Fact]
    public void CreditsOpenLinksAndTheLockedEventBox()
    {
        // Each link press appears in the output as an OpenURL line carrying its address, and the
        // assertions read those lines.
        string output = Play.Run(Play.ToTitle + "press OpenAuthorList\nframes 60\nshow\npress CloseAuthorList\nframes 60\n"
            + "press OpenWeChatThankPage\npress OpenQQGroup 2\npress OpenUnlockEventPanel\nframes 10\nshow");
        Assert.Contains("state: title_authorInfo", output);
        Assert.Contains("OpenURL weixin://", output);
        Assert.Contains("OpenURL https://community.example/group2", output);
        Assert.Contains("content: 此功能尚未解锁", output);
    }
}
