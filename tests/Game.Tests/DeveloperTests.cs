/*
 * Checks developer input in the running game: keys that print the state or play a forge sound, and
 * codes entered as right-clicks on four corner points. Each code's effect appears in a message
 * box, which the script closes with ClickButton 1 before entering the next code.
 */
using Xunit;

public class DeveloperTests
{
    /// <summary>
    /// Right-clicks the four corner points in this order, then waits five frames. The other codes
    /// reuse these points in other orders.
    /// </summary>
    const string Code1234 = "rclick 100 800\nrclick 440 800\nrclick 100 150\nrclick 440 150\nframes 5\n";

    [Fact]
    public void KeysPrintStateAndPlayForgeSounds()
    {
        string output = Play.Run(Play.ToTitle + "key F4\nkey F3\nkey Alpha2\nframes 5\nshow");
        Assert.Contains("\ntitle\n", output);
        Assert.Contains("sound: play soundList_forge2(Clone)", output);
    }

    [Fact]
    public void CornerCodesUnlockKnotsFillEnergyAndLevelTheBag()
    {
        string output = Play.Run(Play.ToMission + Play.ForgeSword + Code1234 + "show\npress MsgBoxUnit.ClickButton 1\n"
            + "rclick 100 150\nrclick 100 150\nrclick 100 800\nrclick 100 800\nframes 5\nkey F1\nshow\npress MsgBoxUnit.ClickButton 1\n"
            + "rclick 100 800\nrclick 100 800\nrclick 440 800\nrclick 440 800\nframes 5\nshow\npress MsgBoxUnit.ClickButton 1\n");
        Assert.Contains("content: 所有剧情节点被激活了！", output);
        Assert.Contains("content: 升级了！", output);
        Assert.Contains("<bagLevel>2</bagLevel>", output);
        Assert.Contains("content: 能量回复满了！", output);
    }

    [Fact]
    public void MiddleClickClearsAPartCode()
    {
        // The middle click falls between the second and third clicks of the Code1234 order, so the
        // last two clicks finish no code and no unlock message appears.
        string output = Play.Run(Play.ToTitle + "rclick 100 800\nrclick 440 800\nmclick 270 480\nrclick 100 150\nrclick 440 150\nframes 5\nshow");
        Assert.Contains("cheat code cleared", output);
        Assert.DoesNotContain("所有剧情节点被激活了", output);
    }
}
