/*
 * Drives story scenarios: missions that appear, complete or time out, choice and info message
 * boxes, auto and manual reading, speed and skip from the pause menu, the sentence history, and
 * the switch to an ending and the ending list. One test edits a line of its copied story file to
 * change what a sentence does to the bag.
 */
using System.IO;
using Xunit;

public class StoryTests
{
    /// <summary>
    /// Drags the item at 90 570 out to 270 100, as BagTests does to throw an item away, and gives
    /// the story 200 frames to react.
    /// </summary>
    const string ThrowHammer = "drag 90 570 270 100\nframes 200\n";

    [Fact]
    public void StoryPlaysFromMissionsAndSwitchesToTheEndingAndItsList()
    {
        // The run goes through the sword mission and its completion notice, then the hammer
        // mission that the drag ends, then the ending list. There the last show no longer prints a
        // story paragraph.
        string output = Play.Run(Play.ToMission + "show\n" + Play.ForgeSword + "show\npress RushReadStory\nframes 200\nshow\n"
            + ThrowHammer + "show\npress FromPlayingToEndingList\nframes 300\nshow");
        Assert.Contains("missionListText: 锻造一把2级的剑", output);
        Assert.Contains("missionNoticeText: 任务完成", output);
        Assert.Contains("sentence: 剑已经锻好了！背包等级1。", output);
        Assert.Contains("bagExpValue: 42/50", output);
        Assert.Contains("missionListText: 把锤子交给老铁匠", output);
        Assert.Contains("sound: play soundList_story3(Clone)", output);
        Assert.Contains("storyParagraphStr: 孩子成了新的铁匠。", output);
        Assert.Contains("state: endinglist", output);
        Assert.DoesNotContain("storyParagraphStr", output.Substring(output.LastIndexOf("state:")));
    }

    [Fact]
    public void TakingOutAnAbsentItemBelowALevelLeavesTheBag()
    {
        string dir = Play.NewDataDir();
        string story = Path.Combine(dir, "StreamingAssets", "chinese_story.txt");
        // The edit fills the two trailing empty fields of the 森林里越来越暗了 line with 5 and -2. Cell 1
        // must still hold item 1 at level 1, and the mission must still appear.
        File.WriteAllText(story, File.ReadAllText(story).Replace("森林里越来越暗了。,20,500,,,,", "森林里越来越暗了。,20,500,,,5,-2"));
        string output = Play.Run(Play.ToMission + "show", dir);
        Assert.Contains("missionListText: 锻造一把2级的剑", output);
        Assert.Contains("cell 1: item 1 lv 1", output);
    }

    [Fact]
    public void ChoiceBoxButtonJumpsToItsPart()
    {
        string output = Play.Run(Play.NewGame + "press RushReadStory\nframes 200\npress RushReadStory\nframes 200\n"
            + "press MsgBoxUnit.ClickButton 1\nframes 200\nshow\npress MsgBoxUnit.ClickButton 2\nframes 200\nshow");
        // ClickButton 2 takes the second choice, 回家, which leads straight to the hammer mission
        // without the forest sentence.
        Assert.Contains("buttons2: 回家", output);
        Assert.Contains("missionListText: 把锤子交给老铁匠", output);
        Assert.DoesNotContain("森林里越来越暗了", output);
    }

    [Fact]
    public void InfoBoxOnlyClosesAndTheStoryGoesOn()
    {
        string output = Play.Run(Play.NewGame + "press RushReadStory\nframes 200\npress RushReadStory\nframes 200\nshow\n"
            + "press MsgBoxUnit.ClickButton 1\nframes 200\nshow");
        Assert.Contains("content: 把物品拖到另一个物品上就能锻造。", output);
        Assert.Contains("title: 去哪里", output);
    }

    [Fact]
    public void MissionTimeoutTakesTheFailureBranch()
    {
        // With 3700 frames and no input the mission runs out, and the failure paragraph plays.
        string output = Play.Run(Play.ToMission + "frames 3700\nshow");
        Assert.Contains("storyParagraphStr: 你在森林里迷了路，再也没有回来。", output);
    }

    [Fact]
    public void AutoReadModeLetsBubblesDieAndTheStoryContinue()
    {
        // In auto mode, 600 frames with no presses are enough for the bubbles to pass and the info
        // box to open.
        string output = Play.Run(Play.NewGame + "press ChangeReadMode\nframes 600\nshow");
        Assert.Contains("btnReadMode: 自动", output);
        Assert.Contains("content: 把物品拖到另一个物品上就能锻造。", output);
    }

    [Fact]
    public void ManualReadWaitsForATapWhileSpeedAndSkipAnswerFromPause()
    {
        // In manual mode the story is still on 我会好好锻造的 after 600 frames, and the info box has not
        // opened. Skip is refused because the current sentence has a branch.
        string output = Play.Run(Play.NewGame + "press RushReadStory\nframes 600\nshow\npress ClickPauseBtn\nframes 60\nshow\n"
            + "press ChangeSpeedInPlaying\npress ManualSkipInPlaying\nframes 10\nshow");
        Assert.Contains("sentence: 我会好好锻造的。", output);
        Assert.DoesNotContain("content: 把物品拖到另一个物品上就能锻造。", output);
        Assert.Contains("defaultReadSpeedStr: 1倍速", output);
        // ChangeSpeedInPlaying moves the speed off 1倍速, so the final show must print another
        // value.
        Assert.DoesNotContain("defaultReadSpeedStr: 1倍速", output.Substring(output.LastIndexOf("state:")));
        Assert.Contains("content: 当前句子包含转折，无法跳转", output);
    }

    [Fact]
    public void HistoryHoldsTheReadSentencesAndCopies()
    {
        string output = Play.Run(Play.NewGame + "press RushReadStory\nframes 200\npress OpenHistorySentenceWindow\nframes 60\nshow\n"
            + "press CopyHistoryTextToClipBoard\npress CloseHistorySentenceWindow\nframes 60\nshow");
        Assert.Contains("state: playing_historySentences", output);
        // Each history entry is printed as speaker, " / ", then the sentence.
        Assert.Contains("老铁匠 / 醒醒，孩子，这些工具给你。", output);
        Assert.Contains("content: 历史文本已复制到剪贴板", output);
    }
}
