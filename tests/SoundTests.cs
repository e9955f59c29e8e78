using Xunit;

public class SoundTests
{
    // The lines under "sounds:" in the n-th show.
    static string Sounds(string output, int n) =>
        string.Join("\n", Game.Under(Game.Show(output, n), "sounds:"));

    [Fact]
    public void GameSoundsPlayWhileTheyLastAndStopWhenAsked()
    {
        var output = Game.Run(@"
            run 1
            press <Keyboard>/f
            run 1
            release <Keyboard>/f
            press <Keyboard>/i
            run 1
            release <Keyboard>/i
            call CakesGrid/InventoryItemSlot(Clone) OnClick
            set <Mouse>/delta -90 -45
            run 2
            press <Mouse>/leftButton
            run 1
            release <Mouse>/leftButton
            call Crate ApplyFireForce 600
            run 1
            show
            call ToolMenu SelectFuseConnectionTool
            set <Mouse>/delta 90 85
            run 1
            set <Mouse>/delta 0 -65
            run 1
            press <Mouse>/leftButton
            run 1
            release <Mouse>/leftButton
            set <Mouse>/delta 0 40
            run 1
            set <Mouse>/delta 27 -38
            run 1
            press <Mouse>/leftButton
            run 1
            release <Mouse>/leftButton
            call ToolMenu SelectIgnitorTool
            run 1
            press <Mouse>/leftButton
            run 1
            show
            run 30
            show
            release <Mouse>/leftButton
            run 1
            show
            run 40
            show");

        // Flashlight switch and spawn at their place, the fire's ambient sound looped on the fire.
        var first = Sounds(output, 0);
        Assert.Matches(@"flashlight_on at \(-0\.3, 1\.4, 0\.5\)", first);
        Assert.Matches(@"spawn at \(-1\.6, 0\.\d, 0\.\d\)", first);
        Assert.Matches(@"fire_loop following Fire\(Clone\) \(.*\) looped", first);

        // Linking plays at both fuses; lighting the torch plays its begin and loop on the torch.
        var torchOn = Sounds(output, 1);
        Assert.Contains("fuse_connect at (0.0, 0.3, 2.9)", torchOn);
        Assert.Contains("fuse_connect at (1.5, 0.3, 2.9)", torchOn);
        Assert.Matches(@"torch_begin following Torch \(.*\)\n", torchOn);
        Assert.Matches(@"torch_loop following Torch \(.*\) looped", torchOn);

        // 0.6 s on: the one-shots are done and the cooled fire is out; only the torch loop plays.
        Assert.Matches(@"^  torch_loop following Torch \(1\.4, 0\.5, 2\.6\) looped$", Sounds(output, 2));
        // Torch off: the loop stops and the end sound plays where the torch was.
        Assert.Equal("  torch_end at (1.4, 0.5, 2.6)", Sounds(output, 3));
        Assert.Equal("", Sounds(output, 4));
    }
}
