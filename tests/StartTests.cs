/*
 * Runs one frame and checks the starting state in a single snapshot: gameplay input, a hidden
 * locked cursor, only the ignite tool in hand, and the menu and version labels.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void SceneComesUpInGamePlayWithTheIgniteToolInHand()
    {
        var show = Game.Show(Game.Run(@"
            run 1
            show"), 0);
        var text = string.Join("\n", show);

        Assert.Contains("context: GamePlay", text);
        Assert.Contains("cursor: locked=true visible=false", text);
        Assert.Contains("| IgniteTool", Game.Line(show, "IgniteTool"));
        foreach (var tool in new[] { "HandTool", "PhysicsTool", "FuseConnectorTool", "SpawnTool" })
            Assert.Equal("", Game.Line(show, tool));
        Assert.Contains("text=\"Tool menu\"", text);
        Assert.Contains("text=\"Inventory\"", text);
        Assert.Contains("text=\"v1.0.0\"", Game.Line(show, "VersionLabel"));
    }
}
