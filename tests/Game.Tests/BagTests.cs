/*
 * Starts the game at the sword mission, then clicks on and drags bag cells. It checks the printed
 * state for the info panel, merging one item onto another, dragging an item out of the bag,
 * forging, refused forging, dissolving, energy use and recovery. Each test sends one command
 * script to a fresh process through Play.Run. It then searches the whole printout, or only the
 * part after a marker, so that a check sees a single show.
 */
using Xunit;

public class BagTests
{
    /// <summary>
    /// Keeps the output from the last occurrence of marker onward, which is the final show. If the
    /// marker is absent, LastIndexOf gives -1 and Substring throws.
    /// </summary>
    static string After(string output, string marker) => output.Substring(output.LastIndexOf(marker));

    [Fact]
    public void ClickOpensTheInfoPanelDragMergesAndDragOutThrows()
    {
        string output = Play.Run(Play.ToMission + "click 330 570\nframes 30\nshow\npress CloseInfoPanel\nframes 100\n"
            + "drag 210 570 330 570\nframes 100\nshow\ndrag 90 570 270 100\nframes 100\nshow\ndrag 450 210 270 100\nframes 10");
        Assert.Contains("state: playing_infopanel", output);
        Assert.Contains("itemName: 剑", output);
        // The first "state: playing" plus newline after the sword's item name belongs to the show
        // after the drag. The "\n" keeps the earlier "state: playing_infopanel" from matching.
        string merged = output.Substring(output.IndexOf("state: playing\n", output.IndexOf("itemName: 剑")));
        Assert.DoesNotContain("cell 2:", merged);
        // Searching from index 5 skips the "state:" at the start of merged, so only the lines of
        // that one show are checked.
        Assert.Contains("cell 1: item 1 lv 1", merged.Substring(0, merged.IndexOf("state:", 5)));
        // After the drag from 90 570 to 270 100, the final show has no item 1 in cell 1 at any
        // level.
        Assert.DoesNotContain("cell 1: item 1 lv", After(output, "state:"));
        Assert.DoesNotContain("error:", output);
    }

    [Fact]
    public void ForgeShowsLevelBulletsAndCompletesTheMission()
    {
        string output = Play.Run(Play.ToMission + Play.ForgeSword + "show");
        Assert.Contains("bulletPrefab(Clone): 等级+1", output);
        Assert.Contains("cell 3: item 11 lv 2 bar 0.14", output.Substring(output.LastIndexOf("state:")));
        Assert.Contains("sentence: 剑已经锻好了！背包等级1。", output);
        // The last show no longer lists the sword task once the item in cell 3 reaches level 2.
        Assert.DoesNotContain("missionListText: 锻造一把2级的剑", output.Substring(output.LastIndexOf("state:")));
    }

    [Fact]
    public void InfoPanelForgesToTheEndRefusesWithoutEnergyAndDissolves()
    {
        string output = Play.Run(Play.ToMission + "click 330 570\nframes 30\npress TryForgeToEnd\nframes 300\nshow\n"
            + "click 180 600\nframes 10\nshow\npress Dissolve\nframes 60\nshow\npress TryDissolveToEnd\nframes 300\nshow");
        // TryForgeToEnd runs over 300 frames and takes cell 3's item to level 9 and the bag to
        // level 3. The click after it reports 能量不足 instead of forging.
        Assert.Contains("cell 3: item 11 lv 9", output);
        Assert.Contains("bagLv: 3", output);
        Assert.Contains("bulletPrefab(Clone): 能量不足", output);
        Assert.Contains("itemProgressValue: 34/50", output);
        string last = After(output, "state:");
        // After TryDissolveToEnd, cell 3 is absent from the final show and the game is back in
        // playing_story.
        Assert.DoesNotContain("cell 3:", last);
        Assert.Contains("state: playing_story", last);
    }

    [Fact]
    public void EconomyRunsAutoForgePotionsAndEnergyRecovery()
    {
        string output = Play.Run(Play.ToMission + "click 330 570\nframes 30\npress OpenPanelAutoForge\nframes 30\npress TryForgeToEnd\nframes 300\n"
            + "press CloseInfoPanel\nframes 60\nshow\nframes 1800\nshow");
        // 36/160 is the energy right after the forge run. The final show, 1800 frames later, must
        // show some other value, which is how recovery is checked.
        Assert.Contains("bagEnergyValue: 36/160", output);
        string last = After(output, "state:");
        Assert.DoesNotContain("bagEnergyValue: 36/160", last);
        Assert.Contains("cell 1: item 1 lv 2", last);
        // The item 10 may sit in any cell, so only "item 10 lv 1" is matched, not a cell prefix.
        Assert.Contains("item 10 lv 1", last);
    }
}
