/*
 * Drives the game through scripted mouse input to check the fuse connection tool. It covers
 * linking A to B, a torch-lit spark running along the link at the speed of the chosen fuse type,
 * and the rules for stepping types, linking again, cancelling and removing. The aiming constants
 * only land on the cakes when played from the start pose in the order given. Snapshots are read by
 * the order of the script's show commands.
 */
using System.Globalization;
using System.Linq;
using Xunit;

public class FuseLinkTests
{
    // Fuse tool in hand; aims from the start pose: A (yaw 0, down 25), up to the sky, then B (yaw 27, down 23) or back to A.
    const string Tool = "run 1\ncall ToolMenu SelectFuseConnectionTool\n";
    const string AtA = "set <Mouse>/delta 0 -25\nrun 1\n";
    /// <summary>
    /// From A at 25 down, looking 40 up leaves 15 up, so the crosshair passes through the sky
    /// rather than over other objects. Then 27 right and 38 down ends at 23 down, which is B.
    /// </summary>
    const string ToB = "set <Mouse>/delta 0 40\nrun 1\nset <Mouse>/delta 27 -38\nrun 1\n";
    /// <summary>
    /// From B at 23 down, 40 up gives 17 up, then 27 left and 42 down returns to yaw 0 and 25 down,
    /// which is A.
    /// </summary>
    const string BackToA = "set <Mouse>/delta 0 40\nrun 1\nset <Mouse>/delta -27 -42\nrun 1\n";
    /// <summary>
    /// A click takes two frames: one with the button down and one after the release.
    /// </summary>
    static string Click(string button) => $"press <Mouse>/{button}Button\nrun 1\nrelease <Mouse>/{button}Button\nrun 1\n";

    /// <summary>
    /// Matches substrings, so a name also counts inside longer lines that contain it.
    /// </summary>
    static int Count(string[] show, string text) => show.Count(l => l.Contains(text));

    /// <summary>
    /// The scroll up before aiming moves the slow starting type, which the second test shows by
    /// clamping, one step to Normal.
    /// </summary>
    [Fact]
    public void LinkedCakeLightsWhenTheSparkReachesIt()
    {
        // Normal type (1 m/s); link A -> B, then the torch lights A.
        var output = Game.Run(Tool + "set <Mouse>/scroll/y 1\n" + AtA + Click("left") + ToB + Click("left") + @"
            show
            call ToolMenu SelectIgnitorTool
            " + BackToA + @"
            press <Mouse>/leftButton
            run 10
            show FireworksManager
            run 25
            show FireworksManager
            run 110
            show FireworksManager");
        // Snapshot 0 comes right after the second click. The sound position prints one decimal, so
        // z 2.85 appears as 2.9.
        var linked = Game.Show(output, 0);
        // After A -> B the source indicator sits on B, 0.05 above the fuse point at height 0.30.
        Assert.Contains("(1.50, 0.35, 2.85)", Game.Line(linked, "ActiveSourceIndicator"));
        Assert.Equal(1, Count(linked, "ActiveSourceIndicator"));
        Assert.Contains("material=FuseNormal points=(0.00, 0.30, 2.85) (1.50, 0.30, 2.85)", Game.Line(linked, "FuseConnection(Clone)"));
        Assert.Equal(1, Count(linked, "fuse_connect at (1.5, 0.3, 2.9)"));

        float early = Game.Pos(Game.Line(Game.Show(output, 1), "SparkA"))[0], later = Game.Pos(Game.Line(Game.Show(output, 2), "SparkA"))[0];
        Assert.InRange(early, 0f, 0.3f);
        // 0.5 m in 25 frames at 1 m/s means each run frame is 0.02 s.
        Assert.InRange(later - early, 0.48f, 0.52f); // 25 frames at 1 m/s
        // The link's first point follows the spark, so only the unburnt part is drawn. The
        // invariant culture keeps the decimal point matching the output.
        Assert.Contains($"points=({later.ToString("0.00", CultureInfo.InvariantCulture)}, 0.30, 2.85) (1.50", Game.Line(Game.Show(output, 2), "FuseConnection(Clone)"));

        // 145 frames after the press, 2.9 s, the link is gone and its spark has lit B.
        var burnt = Game.Show(output, 3);
        Assert.Equal("", Game.Line(burnt, "FuseConnection(Clone)"));
        Assert.Contains("ParticleSystem playing", Game.Line(Game.Under(burnt, "CakeB"), "Fountain"));
    }

    [Fact]
    public void CancelRemoveDuplicateAndClampRules()
    {
        var output = Game.Run(Tool + @"
            set <Mouse>/scroll/y -1
            run 1
            show
            set <Mouse>/scroll/y 1
            run 1
            set <Mouse>/scroll/y 1
            run 1
            set <Mouse>/scroll/y 1
            run 1
            show
            " + AtA + Click("left") + ToB + Click("left") + BackToA + Click("left") + "show\n" + Click("right") + "show\n" + Click("right") + "show FireworksManager");
        // Scrolling down from the starting type plays no select sound, so Slow is the bottom of
        // the range.
        var bottom = Game.Show(output, 0);
        Assert.Contains("text=\"Slow (0.5 m/s)\"", Game.Line(bottom, "FuseTypeLabel"));
        Assert.Equal(0, Count(bottom, "fuse_type_select"));
        // Three steps up give only two select sounds, Slow to Normal and Normal to Fast, because
        // the third is clamped. The tool, its tip and the label all take Fast.
        var top = Game.Show(output, 1);
        Assert.Contains("text=\"Fast (2 m/s)\"", Game.Line(top, "FuseTypeLabel"));
        Assert.Contains("material=FuseFast", Game.Line(top, "FuseConnectorTool"));
        Assert.Contains("material=FuseFast", Game.Line(top, "Tip"));
        Assert.Equal(2, Count(top, "fuse_type_select"));

        // A -> B, then B -> A again: still one link, no second sound at A, A is the source again.
        var again = Game.Show(output, 2);
        Assert.Equal(1, Count(again, "FuseConnection(Clone)"));
        Assert.Equal(1, Count(again, "fuse_connect at (0.0, 0.3, 2.9)"));
        Assert.Contains("(0.00, 0.35, 2.85)", Game.Line(again, "ActiveSourceIndicator"));
        // The preview line stays drawn while a source is active.
        Assert.DoesNotContain("LineRenderer hidden", Game.Line(again, "FuseConnectorTool"));

        // The first right click clears the active source and hides the preview, but keeps the
        // link.
        var cancelled = Game.Show(output, 3);
        Assert.Equal("", Game.Line(cancelled, "ActiveSourceIndicator"));
        Assert.Contains("LineRenderer hidden", Game.Line(cancelled, "FuseConnectorTool"));
        Assert.Equal(1, Count(cancelled, "FuseConnection(Clone)"));

        // A second right click, with no source active, leaves no link.
        Assert.Equal(0, Count(Game.Show(output, 4), "FuseConnection(Clone)"));
    }
}
