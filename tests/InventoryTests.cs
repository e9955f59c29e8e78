using System.Linq;
using Xunit;

public class InventoryTests
{
    [Fact]
    public void InventoryKeyOpensTheGridsAndClosesThemAgain()
    {
        // Tab, W and a mouse turn are given while the inventory is open, to show that the tool
        // menu stays shut and only movement acts.
        var output = Game.Run(@"
            run 2
            press <Keyboard>/i
            run 1
            release <Keyboard>/i
            set <Mouse>/delta 30 0
            press <Keyboard>/tab
            set <Keyboard>/wasd 0 1
            run 10
            set <Keyboard>/wasd 0 0
            release <Keyboard>/tab
            run 1
            show
            press <Keyboard>/i
            run 1
            release <Keyboard>/i
            run 1
            show");
        var open = Game.Show(output, 0);
        var text = string.Join("\n", open);
        Assert.Contains("context: GameInventory", text);
        Assert.Contains("cursor: locked=false visible=true", text);
        Assert.Contains("visible=true", Game.Line(open, "InventoryView"));
        Assert.Contains("visible=false", Game.Line(open, "ToolMenuView"));
        Assert.DoesNotContain("text=\"Tool menu\"", text);
        Assert.DoesNotContain("text=\"Inventory\"", text);
        // Movement still works, looking does not.
        Assert.StartsWith("Player (0.00, 0.00, 1.00)", Game.Line(open, "Player").TrimStart());
        Assert.Matches(@"IgniteTool \(0\.2\d, 1\.35, 1\.50\)", Game.Line(open, "IgniteTool"));
        // One slot per item of its folder, with name and icon; empty folders give empty grids.
        var grids = Game.Under(open, "InventoryPanel").Select(l => l.Trim()).ToArray();
        Assert.StartsWith("CakesGrid", grids[1]);
        Assert.StartsWith("InventoryItemSlot(Clone)", grids[2]);
        Assert.Contains("sprite=CometCakeIcon", grids[3]);
        Assert.Contains("text=\"Comet Cake\"", grids[4]);
        Assert.Equal(new[] { "FirecrackersGrid", "NoveltiesGrid", "TubesGrid", "PropsGrid" }, grids.Skip(5).Take(4).Select(l => l.Split(' ')[0]));
        Assert.Contains("sprite=WoodenBoxIcon", grids[10]);
        Assert.Contains("text=\"Wooden Box\"", grids[11]);
        Assert.Equal(2, grids.Count(l => l.StartsWith("InventoryItemSlot(Clone)")));

        // Closing hides the grids and brings back the gameplay tooltips.
        var closed = Game.Show(output, 1);
        text = string.Join("\n", closed);
        Assert.Contains("context: GamePlay", text);
        Assert.Contains("visible=false", Game.Line(closed, "InventoryView"));
        Assert.Equal("", Game.Line(closed, "CakesGrid"));
        Assert.Contains("text=\"Tool menu\"", text);
        Assert.Contains("text=\"Inventory\"", text);
    }

    [Fact]
    public void ClickedItemIsHeldAsPlaceholderAndSpawnsLooseOrFrozenCopies()
    {
        var output = Game.Run(@"
            run 2
            press <Keyboard>/i
            run 1
            release <Keyboard>/i
            run 1
            call CakesGrid/InventoryItemSlot(Clone) OnClick
            run 1
            call ""Cake(Clone) - SpawnPlaceholder/Body"" get_layer
            show
            set <Mouse>/delta 10 0
            run 1
            press <Mouse>/leftButton
            run 1
            release <Mouse>/leftButton
            show
            press <Mouse>/rightButton
            run 1
            release <Mouse>/rightButton
            show
            call FireworksManager/Cake(Clone)/Fuse IgniteInstant
            press <Keyboard>/tab
            run 1
            release <Keyboard>/tab
            call ToolMenu SelectHandTool
            run 1
            press <Keyboard>/tab
            run 1
            release <Keyboard>/tab
            run 60
            show
            run 200
            show FireworksManager");
        Assert.Contains("= 8", output); // ObjectSpawnCollisionIgnore

        // Snapshot 0 is taken right after the slot click. The torch is swapped for the spawn tool,
        // with its two spawn tooltips.
        var held = Game.Show(output, 0);
        var text = string.Join("\n", held);
        Assert.Contains("context: GamePlay", text);
        Assert.Contains("visible=false", Game.Line(held, "InventoryView"));
        Assert.Equal("", Game.Line(held, "IgniteTool"));
        Assert.Contains("| SpawnTool", Game.Line(held, "SpawnTool"));
        Assert.Contains("text=\"Spawn\"", text);
        Assert.Contains("text=\"Spawn frozen\"", text);
        var placeholder = Game.Line(held, "Cake(Clone) - SpawnPlaceholder");
        // The placeholder hangs in front of the player at z 2.50, without gravity, drawn with the
        // placeholder material.
        Assert.StartsWith("Cake(Clone) - SpawnPlaceholder (0.25, 1.35, 2.50)", placeholder);
        Assert.Contains("no-gravity", placeholder);
        Assert.Contains("material=SpawnPlaceholder", Game.Line(Game.Under(held, "Cake(Clone) - SpawnPlaceholder"), "Body"));
        // 2 % larger: the fuse sits 0.306 above the base instead of 0.3.
        Assert.Contains("Fuse (0.25, 1.66,", Game.Line(Game.Under(held, "Cake(Clone) - SpawnPlaceholder"), "Fuse"));
        // The trailing " (" leaves out the placeholder's own longer name, so no real cake exists
        // yet.
        Assert.DoesNotContain(held, l => l.TrimStart().StartsWith("Cake(Clone) ("));

        // Primary: a loose copy under FireworksManager that carries the placeholder's swing to the right.
        var loose = Game.Show(output, 1);
        var copy = Game.Line(Game.Under(loose, "FireworksManager"), "Cake(Clone)");
        Assert.DoesNotContain("kinematic", copy);
        // The 10-unit mouse swing in the frame before the click gives the copy an x velocity
        // between 15 and 30.
        Assert.InRange(Game.Pos(copy, "velocity=")[0], 15f, 30f);
        Assert.Contains("spawn at (", string.Join("\n", loose));

        // Secondary: a frozen copy that stays where the placeholder was.
        var frozen = Game.Show(output, 2);
        // The last matching line is the newest copy, which is the frozen one.
        Assert.Contains("kinematic", frozen.Where(l => l.TrimStart().StartsWith("Cake(Clone) (")).Last());
        Assert.Contains("spawn_frozen at (", string.Join("\n", frozen));

        // Choosing a tool removes the placeholder and its tooltips; the lit spawned cake plays its effects.
        var after = Game.Show(output, 3);
        text = string.Join("\n", after);
        // The hand tool is chosen in a tool menu opened and closed with tab. Choosing it removes
        // the placeholder, the spawn tool and both spawn tooltips.
        Assert.Equal("", Game.Line(after, "Cake(Clone) - SpawnPlaceholder"));
        Assert.Equal("", Game.Line(after, "SpawnTool"));
        Assert.Contains("| HandTool", Game.Line(after, "HandTool"));
        Assert.DoesNotContain("text=\"Spawn", text);
        Assert.Contains("playing", Game.Line(Game.Under(after, "Cake(Clone)"), "Fountain"));

        // The lit copy burns out and is destroyed; the frozen one stays.
        Assert.Single(Game.Show(output, 4), l => l.TrimStart().StartsWith("Cake(Clone) ("));
    }

    [Fact]
    public void PlaceholderIsNotLitByAFireButTheCakeSpawnedIntoItIs()
    {
        // The player turns and walks 35 frames toward the crate, then holds a placeholder near it
        // while the crate gets a fire force.
        var output = Game.Run(@"
            run 1
            set <Mouse>/delta 59 -5
            run 1
            set <Keyboard>/wasd 0 1
            run 35
            set <Keyboard>/wasd 0 0
            press <Keyboard>/i
            run 1
            release <Keyboard>/i
            run 1
            call CakesGrid/InventoryItemSlot(Clone) OnClick
            run 1
            call Crate ApplyFireForce 2000
            run 20
            call ""Cake(Clone) - SpawnPlaceholder/Fuse"" get_IsIgnited
            press <Mouse>/leftButton
            run 1
            release <Mouse>/leftButton
            run 5
            call FireworksManager/Cake(Clone)/Fuse get_IsIgnited
            call ""Cake(Clone) - SpawnPlaceholder/Fuse"" get_IsIgnited");
        Assert.DoesNotContain("Exception", output);
        // The placeholder's fuse stays unlit for 20 frames near the fire. A cake spawned there is
        // lit within 5 frames, while the placeholder still is not.
        Assert.Equal(new[] { "= false", "= true", "= false" }, Game.Answers(output));
    }
}
