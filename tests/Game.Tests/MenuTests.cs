/*
 * Exercises the pause menu: resuming, going back to the title, and saving into slot 3 with an
 * overwrite prompt. The saved slot is then loaded in a second process that uses the same data
 * folder.
 */
using Xunit;

public class MenuTests
{
    [Fact]
    public void PauseResumesAndGoesBackToTitle()
    {
        string output = Play.Run(Play.NewGame + "press RushReadStory\nframes 200\npress ClickPauseBtn\nframes 60\nshow\npress ExitPausePlaying\nframes 60\nshow\n"
            + "press ClickPauseBtn\nframes 60\npress FromPlayingToTitle\nframes 200\nshow");
        Assert.Contains("state: playing_pause", output);
        Assert.Contains("state: playing\n", output);
        Assert.Contains("state: title", output.Substring(output.LastIndexOf("state:")));
    }

    [Fact]
    public void SaveAsksBeforeOverwritingAndSurvivesARestart()
    {
        // Both runs use this one folder, so the save written by the first process is on disk for
        // the second.
        string dir = Play.NewDataDir();
        // The second press on slot 3 finds the slot already filled and asks whether to overwrite
        // it. ClickButton 1 confirms, and the last show must carry the 存档成功 title.
        string output = Play.Run(Play.NewGame + "press RushReadStory\nframes 200\npress ClickPauseBtn\nframes 60\npress OpenSaveMenuInPlaying\nframes 60\n"
            + "press TrySaveOrLoadInSlot 3\nframes 30\npress MsgBoxUnit.ClickButton 1\nframes 10\npress TrySaveOrLoadInSlot 3\nframes 30\nshow\n"
            + "press MsgBoxUnit.ClickButton 1\nframes 30\nshow\npress MsgBoxUnit.ClickButton 1\npress CloseSaveOrLoadList\nframes 60\n", dir);
        Assert.Contains("content: 此存档已存在，是否覆盖？", output);
        Assert.Contains("title: 存档成功", output.Substring(output.LastIndexOf("state:")));

        // The second run plays up to the mission and then loads slot 3 from the pause menu. The
        // loaded state must show the saved energy and bag and no mission list.
        output = Play.Run(Play.ToMission + "press ClickPauseBtn\nframes 60\npress OpenLoadMenuInPlaying\nframes 60\nshow\npress TrySaveOrLoadInSlot 3\nframes 30\n"
            + "press MsgBoxUnit.ClickButton 1\nframes 300\nshow", dir);
        // Slot 3 is shown on the button named Brief4.
        Assert.Contains("btnSaveLoadSlotBrief4: 序章", output);
        string loaded = output.Substring(output.LastIndexOf("state:"));
        Assert.Contains("bagEnergyValue: 300/120", loaded);
        Assert.Contains("cell 3: item 11 lv 1", loaded);
        Assert.DoesNotContain("missionListText", loaded);
    }
}
