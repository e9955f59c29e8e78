/*
 * Checks torch ignition from scripted play. Looking at a cake outlines it and names it, and
 * holding the torch on a fuse lights it. A lit cake plays its effects and then burns away, the
 * ignite-all button lights every cake, and a fuse collects ignition up to a threshold exactly
 * once. Snapshots are read in the order of the show commands, and call answers in the order of the
 * calls.
 */
using System;
using Xunit;

public class IgniteTests
{
    [Fact]
    public void LookingAtACakeOutlinesItsRenderersAndShowsItsName()
    {
        // Torched first, so the cake's particle effects are active while it is looked at.
        var output = Game.Run(@"
            run 1
            set <Mouse>/delta 0 -25
            run 1
            press <Mouse>/leftButton
            run 6
            release <Mouse>/leftButton
            run 52
            show
            set <Mouse>/delta 0 40
            run 2
            show");
        // Only the Body renderer is outlined. The particle renderers are left out even while they
        // play, and the camera counts one outline.
        var at = Game.Show(output, 0);
        Assert.Contains("OutlineEffect outlines=1", Game.Line(at, "Camera"));
        Assert.Contains("| Outline outline color=1", Game.Line(at, "Body"));
        Assert.Contains("playing", Game.Line(at, "Fountain"));
        Assert.DoesNotContain("Outline", Game.Line(at, "Fountain"));
        Assert.DoesNotContain("Outline", Game.Line(at, "Crackle"));
        Assert.Contains("visible=true", Game.Line(at, "InfoView"));
        Assert.Contains("text=\"Comet Cake\"", Game.Line(at, "InfoLabel"));

        // Looking 40 up clears the outline, disables it on Body and hides the info view along with
        // its label.
        var away = Game.Show(output, 1);
        Assert.Contains("OutlineEffect outlines=0", Game.Line(away, "Camera"));
        Assert.Contains("(disabled)", Game.Line(away, "Body"));
        Assert.Contains("visible=false", Game.Line(away, "InfoView"));
        Assert.Equal("", Game.Line(away, "InfoLabel"));
    }

    [Fact]
    public void HoldingTheTorchOnACakeLightsItsFuseAndTheCakeBurnsAway()
    {
        // The torch is held for 8 frames. The fuse answers false after 4 frames and true after 8,
        // so lighting takes more than four frames of contact.
        var output = Game.Run(@"
            run 1
            set <Mouse>/delta 0 -25
            run 2
            show
            press <Mouse>/leftButton
            run 4
            call CakeA/Fuse get_IsIgnited
            run 4
            call CakeA/Fuse get_IsIgnited
            show
            release <Mouse>/leftButton
            run 10
            show
            run 45
            show
            run 162
            show
            run 10
            show");
        Assert.Equal(new[] { "= false", "= true" }, Game.Answers(output));

        // Before the press, the prompt reads Ignite and the flame is stopped.
        var aimed = Game.Show(output, 0);
        Assert.Contains("text=\"Ignite\"", string.Join("\n", aimed));
        Assert.Contains("stopped", Game.Line(aimed, "TorchFlame"));

        var held = Game.Show(output, 1);
        var text = string.Join("\n", held);
        Assert.Contains("playing", Game.Line(held, "TorchFlame"));
        Assert.Contains("torch_begin following Torch", text);
        Assert.Contains("torch_loop following Torch", text);
        // While held, the torch tip must come within 0.1 in height and 0.15 in depth of the fuse's
        // ignite point. The x coordinate is not compared.
        var tip = Game.Pos(Game.Line(held, "IgnitionPoint"));
        var fuse = Game.Pos(Game.Line(held, "IgnitePosition"));
        Assert.True(Math.Abs(tip[1] - fuse[1]) < 0.1f && Math.Abs(tip[2] - fuse[2]) < 0.15f, string.Join(",", tip));

        var released = Game.Show(output, 2);
        text = string.Join("\n", released);
        Assert.Contains("stopped", Game.Line(released, "TorchFlame"));
        // After release, the torch returns to the tool's position and only the end sound remains.
        Assert.Equal(Game.Pos(Game.Line(released, "IgniteTool")), Game.Pos(Game.Line(released, "Torch")));
        Assert.Contains("torch_end at", text);
        Assert.DoesNotContain("torch_loop", text);

        var burning = Game.Show(output, 3);
        Assert.Contains("playing alive", Game.Line(burning, "Fountain"));
        Assert.Contains("playing alive", Game.Line(burning, "Crackle"));

        // 207 frames after release, the fountain is dead and the body has sunk to height 0.13 or
        // less.
        var shrinking = Game.Show(output, 4);
        Assert.Contains("stopped dead", Game.Line(shrinking, "Fountain"));
        Assert.InRange(Game.Pos(Game.Line(shrinking, "Body"))[1], 0f, 0.13f);

        // Ten frames later CakeA is removed, while the unlit CakeB stays.
        var gone = Game.Show(output, 5);
        Assert.Equal("", Game.Line(gone, "CakeA"));
        Assert.NotEqual("", Game.Line(gone, "CakeB"));
    }

    [Fact]
    public void IgniteAllLightsEveryFireworkUnderTheManager()
    {
        // Both fuses answer true in the same frame the button is called, before any frame runs.
        var output = Game.Run(@"
            run 1
            call IgniteAllButton IgniteAll
            call CakeA/Fuse get_IsIgnited
            call CakeB/Fuse get_IsIgnited
            run 52
            show FireworksManager
            run 200
            show FireworksManager");
        Assert.Equal(new[] { "= true", "= true" }, Game.Answers(output));
        var burning = Game.Show(output, 0);
        foreach (var cake in new[] { "CakeA", "CakeB" })
            Assert.Contains("playing alive", Game.Line(Game.Under(burning, cake), "Fountain"));
        var after = Game.Show(output, 1);
        Assert.Equal("", Game.Line(after, "CakeA"));
        Assert.Equal("", Game.Line(after, "CakeB"));
        // The Box stays, so only the cakes are removed.
        Assert.NotEqual("", Game.Line(after, "Box"));
    }

    [Fact]
    public void FuseAddsIgnitionToItsThresholdAndIgnoresItWhileLitOrSpent()
    {
        // Threshold 10, burn time 1 s. Had the lit or spent fuse lit again, it would complete again
        // and replay the cake's effects, keeping CakeA past 4.9 s.
        var output = Game.Run(@"
            run 1
            call CakeA Ignite 6
            call CakeA/Fuse get_IsIgnited
            call CakeA Ignite 4
            call CakeA/Fuse get_IsIgnited
            call CakeB/Fuse IgniteInstant
            call CakeB/Fuse get_IsIgnited
            run 25
            call CakeA/Fuse IgniteInstant
            call CakeA Ignite 100
            run 20
            call CakeA/Fuse get_IsUsed
            run 10
            call CakeA/Fuse get_IsIgnited
            call CakeA/Fuse get_IsUsed
            call CakeA Ignite 100
            call CakeA/Fuse IgniteInstant
            call CakeA/Fuse get_IsIgnited
            run 190
            show FireworksManager");
        // Ignite 6 stays under 10, giving false, and Ignite 4 reaches 10, giving true. CakeB
        // lights instantly, giving true. After 45 frames (0.9 s) CakeA is not yet used. After 55
        // frames (1.1 s) it is unlit and used, and the last two ignitions leave it unlit.
        Assert.Equal(new[] { "= false", "= true", "= true", "= false", "= false", "= true", "= false" }, Game.Answers(output));
        // 245 frames in all, 4.9 s, after lighting.
        Assert.Equal("", Game.Line(Game.Show(output, 0), "CakeA"));
    }
}
