/*
 * Drives the game with Game.Run scripts of frames, input changes, snapshots and calls, and checks
 * walking, running, jumping, mouse look, zoom, tool sway and respawn. Each test reads back
 * numbered show blocks with Game.Show and Game.Line, and call results with Game.Answers. The order
 * of the show and call lines in a script therefore fixes the indexes the assertions use.
 */
using System.Globalization;
using System.Linq;
using Xunit;

public class MovementTests
{
    [Fact]
    public void KeysWalkRunAndJumpAndTheMouseTurns()
    {
        var output = Game.Run(@"
            run 1
            set <Keyboard>/wasd 0 1
            run 10
            show Player
            press <Keyboard>/leftShift
            run 10
            show Player
            release <Keyboard>/leftShift
            set <Keyboard>/wasd 0 0
            run 2
            press <Keyboard>/space
            run 5
            show Player
            release <Keyboard>/space
            run 60
            show Player
            set <Mouse>/delta 10 -5
            run 1
            call Player get_eulerAngles
            call Camera get_localEulerAngles");
        // Both values are z coordinates, and the second snapshot still includes the walked
        // distance, so ran is only what the ten sprint frames added. For example, walked 0.8
        // requires more than 1.2 further.
        float walked = Game.Pos(Game.Line(Game.Show(output, 0), "Player"))[2], ran = Game.Pos(Game.Line(Game.Show(output, 1), "Player"))[2] - walked;
        Assert.InRange(walked, 0.5f, 1.1f);
        Assert.True(ran > 1.5f * walked, $"walked {walked}, ran {ran}");
        Assert.Contains("running grounded", Game.Line(Game.Show(output, 1), "Player"));
        // Five frames after the jump press the player must be above 0.3. Sixty frames after
        // release it must be back at exactly zero height.
        Assert.True(Game.Pos(Game.Line(Game.Show(output, 2), "Player"))[1] > 0.3f);
        Assert.Contains("airborne", Game.Line(Game.Show(output, 2), "Player"));
        Assert.Equal(0f, Game.Pos(Game.Line(Game.Show(output, 3), "Player"))[1]);
        Assert.Contains("walking grounded", Game.Line(Game.Show(output, 3), "Player"));

        // The body turned right by 10, the camera pitched down by 5.
        Assert.Equal(new[] { "= (0.00, 10.00, 0.00)", "= (5.00, 0.00, 0.00)" }, Game.Answers(output));
    }

    [Fact]
    public void HoldingZoomEasesTheFieldOfViewTo15AndBack()
    {
        // Each answer looks like "= 42.50", and Substring(2) drops the prefix before parsing.
        var v = Game.Answers(Game.Run(@"
            run 1
            press <Mouse>/middleButton
            run 1
            call Camera get_fieldOfView
            run 40
            call Camera get_fieldOfView
            release <Mouse>/middleButton
            run 1
            call Camera get_fieldOfView
            run 100
            call Camera get_fieldOfView")).Select(a => float.Parse(a.Substring(2), CultureInfo.InvariantCulture)).ToArray();
        // One frame into a press or release the value must lie strictly between 15 and 60, which
        // shows an ease rather than a snap.
        Assert.InRange(v[0], 15.5f, 59.5f);
        Assert.InRange(v[1], 15f, 15.05f);
        Assert.InRange(v[2], 15.5f, 59.5f);
        Assert.InRange(v[3], 59.99f, 60f);
    }

    [Fact]
    public void WalkingSwaysTheToolHolderAndStandingLeavesItAtRest()
    {
        var v = Game.Answers(Game.Run(@"
            run 20
            call ToolHolder get_localPosition
            set <Keyboard>/wasd 0 1
            run 7
            call ToolHolder get_localPosition
            run 6
            call ToolHolder get_localPosition
            set <Keyboard>/wasd 0 0
            run 50
            call ToolHolder get_localPosition")).Select(a => Game.Pos(a)).ToArray();
        Assert.Equal(new[] { 0f, 0f, 0f }, v[0]);
        // Any non-zero coordinate across the two walking samples passes, so one sample taken as
        // the sway crosses zero cannot fail the test.
        Assert.Contains(v[1].Concat(v[2]), c => c != 0f);
        Assert.Equal(new[] { 0f, 0f, 0f }, v[3]);
    }

    [Fact]
    public void RespawnPutsThePlayerBackAtItsStartWithMovementStopped()
    {
        var output = Game.Run(@"
            run 1
            set <Keyboard>/wasd 1 1
            run 20
            press <Keyboard>/space
            run 3
            set <Keyboard>/wasd 0 0
            release <Keyboard>/space
            run 2
            show Player
            call Player RespawnAtStartPosition
            run 30
            show Player");
        Assert.Contains("airborne", Game.Line(Game.Show(output, 0), "Player"));
        // The respawn is called mid-jump, so an exact origin 30 frames later fails if leftover
        // velocity kept moving the player.
        Assert.Contains("Player (0.00, 0.00, 0.00)", Game.Line(Game.Show(output, 1), "Player"));
        Assert.Contains("grounded", Game.Line(Game.Show(output, 1), "Player"));
    }
}
