/*
 * Plays scripted input against the game: it steps frames, presses mouse buttons and keys, sets
 * mouse deltas and calls methods on named objects, then checks the text each show step prints. One
 * test has the hand pick up, carry, drop and throw a box after charging the throw. One has the
 * physics gun grab, lift, rotate, snap, push, freeze and release a box. The last checks that the
 * hand refuses a box that is too heavy and one that is out of reach. Lines are picked from a show
 * by object name, so words such as no-gravity, kinematic and hidden are the ones the components'
 * Describe methods write.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class CarryTests
{
    /// <summary>
    /// Shows are read by index, counted from 0 over every show in the script, so 1 is the show Box
    /// after the 20-frame carry and 3 is the show after the charged throw.
    /// </summary>
    [Fact]
    public void HandPicksUpCarriesDropsAndThrowsHarderTheLongerItIsCharged()
    {
        var output = Game.Run(@"
            run 1
            call ToolMenu SelectHandTool
            set <Mouse>/delta -45 -20
            run 1
            press <Mouse>/leftButton
            run 1
            release <Mouse>/leftButton
            run 1
            show
            set <Mouse>/delta 45 0
            run 20
            show Box
            press <Mouse>/rightButton
            run 1
            release <Mouse>/rightButton
            run 30
            show
            set <Mouse>/delta 0 -5
            run 1
            press <Mouse>/leftButton
            run 1
            release <Mouse>/leftButton
            run 10
            press <Mouse>/leftButton
            run 20
            release <Mouse>/leftButton
            run 1
            show");
        var picked = Game.Show(output, 0);
        Assert.Contains("no-gravity", Game.Line(picked, "Box"));
        Assert.Equal("", Game.Line(picked, "ActionTool"));
        // The Box rests at (-2.50, 0.00, 2.50) in the last test, so the impact_wood entry at x
        // -2.5 comes from the box where it was picked up.
        Assert.Contains("impact_wood at (-2.5,", string.Join("\n", picked));

        // Turned to face +z: the box is held 3 m out along the view (camera y 1.6, 20 degrees down).
        var held = Game.Pos(Game.Line(Game.Show(output, 1), "Box"));
        // Worked: with the view 20 degrees down from 1.6 m, 3 m out gives y = 1.6 - 3 sin 20 ≈
        // 0.57 and z = 3 cos 20 ≈ 2.82, both inside these ranges, while x stays near 0.
        Assert.InRange(held[0], -0.05f, 0.05f);
        Assert.InRange(held[1], 0.5f, 0.65f);
        Assert.InRange(held[2], 2.75f, 2.9f);

        var dropped = Game.Show(output, 2);
        // It falls straight from the hold point to the ground, so x stays 0 and z keeps the 2.8 it
        // was held at.
        Assert.StartsWith("Box (0.00, 0.00, 2.8", Game.Line(dropped, "Box").Trim());
        Assert.DoesNotContain("no-gravity", Game.Line(dropped, "Box"));
        Assert.Contains("| ActionTool", Game.Line(dropped, "ActionTool"));

        // Picked up again and charged for 20 frames: 5 + 20 = 25 on half its mass of 2, 12.5 m/s forward
        // and down along the view (a quick release gives 2.5).
        var thrown = Game.Line(Game.Show(output, 3), "Box");
        Assert.DoesNotContain("no-gravity", thrown);
        // Worked: 12.5 m/s aimed 20 degrees below level has a forward z part of 12.5 cos 20 ≈
        // 11.7, which the next check needs to be above 11.
        Assert.InRange(MathF.Sqrt(Game.Pos(thrown, "velocity=").Sum(v => v * v)), 12.3f, 12.7f);
        Assert.True(Game.Pos(thrown, "velocity=")[2] > 11f, thrown);
        Assert.Contains("| ActionTool", Game.Line(Game.Show(output, 3), "ActionTool"));
    }

    /// <summary>
    /// Shows counted from 0: 1 is after lifting, 2 is the Player while E turns the box, 3 and 4 are
    /// the Box before and after scrolling, 5 is after the right click freezes it, and 6 is after it
    /// is grabbed and let go again.
    /// </summary>
    [Fact]
    public void PhysicsGunGrabsTurnsSnapsPushesFreezesAndDrops()
    {
        var output = Game.Run(@"
            run 1
            call ToolMenu SelectPhysicsTool
            set <Mouse>/delta -43 -20
            run 1
            press <Mouse>/leftButton
            run 3
            show
            set <Mouse>/delta 20 10
            run 30
            show Box
            press <Keyboard>/e
            run 1
            set <Mouse>/delta 20 0
            run 30
            show Player
            call Player get_eulerAngles
            call Box get_eulerAngles
            press <Keyboard>/leftCtrl
            set <Mouse>/delta 20 0
            run 100
            call Box get_eulerAngles
            release <Keyboard>/leftCtrl
            release <Keyboard>/e
            run 1
            show Box
            set <Mouse>/scroll/y 1
            run 30
            show Box
            press <Mouse>/rightButton
            run 1
            release <Mouse>/rightButton
            release <Mouse>/leftButton
            run 10
            show
            press <Mouse>/leftButton
            run 2
            release <Mouse>/leftButton
            run 2
            show");
        var grabbed = Game.Show(output, 0);
        var text = string.Join("\n", grabbed);
        Assert.Contains("LineRenderer material=Laserbeam points=(", Game.Line(grabbed, "Laserbeam"));
        // The beam's last point sits 0.40 above the Sphere, at the same x and z.
        Assert.EndsWith("(-2.25, 0.40, 2.41) | Laserbeam", Game.Line(grabbed, "Laserbeam"));
        Assert.StartsWith("Sphere (-2.25, 0.00, 2.41)", Game.Line(grabbed, "Sphere").Trim());
        Assert.Contains("text=\"Freeze\"", text);
        Assert.Contains("text=\"Rotate\"", text);
        Assert.Contains("text=\"Push / pull\"", text);
        Assert.DoesNotContain("text=\"Grab\"", text);
        Assert.Contains("laser_on at", text);

        // Turned 20 right and 10 up: it leaves the ground and comes along.
        var lifted = Game.Pos(Game.Line(Game.Show(output, 1), "Box"));
        Assert.True(lifted[1] > 0.4f && lifted[0] > -2f, string.Join(",", lifted));

        // Interact + mouse: the camera stays (yaw 337), the box turns away from the 20 it followed to.
        Assert.Contains("rotation-locked", Game.Line(Game.Show(output, 2), "Player"));
        var angles = Game.Answers(output).Select(a => Game.Pos(a)[1]).ToArray();
        // Worked: the yaw is -43 + 20 = -23 degrees, read back as 337; the further 20 given while
        // E is held does not turn the camera.
        Assert.Equal(337f, angles[0]);
        Assert.InRange(angles[1], 345f, 355f);
        // After 100 frames with left Ctrl held, the box's yaw lands exactly on 270, a multiple of
        // 90.
        Assert.Equal(270f, angles[2]);

        // Scrolling pushes it farther from the player.
        float Far(int n) { var p = Game.Pos(Game.Line(Game.Show(output, n), "Box")); return MathF.Sqrt(p[0] * p[0] + p[2] * p[2]); }
        // Far is the distance from the world origin in the x–z plane, with height ignored; the 0.2
        // margin needs a clear push rather than drift.
        Assert.True(Far(4) > Far(3) + 0.2f);

        var frozen = Game.Show(output, 5);
        Assert.Contains("kinematic", Game.Line(frozen, "Box"));
        Assert.Contains("hidden", Game.Line(frozen, "Laserbeam"));
        Assert.Contains("hidden", Game.Line(frozen, "PlacementMarker"));
        Assert.Equal("", Game.Line(frozen, "Sphere"));
        Assert.Contains("text=\"Grab\"", string.Join("\n", frozen));

        // Grabbed again and let go: no longer kinematic, it falls.
        var fell = Game.Line(Game.Show(output, 6), "Box");
        Assert.DoesNotContain("kinematic", fell);
        Assert.True(Game.Pos(fell, "velocity=")[1] < -0.2f, fell);
    }

    [Fact]
    public void HandRefusesTooHeavyAndOutOfReach()
    {
        var output = Game.Run(@"
            run 1
            call ToolMenu SelectHandTool
            set <Mouse>/delta -60 -17
            run 1
            call ActionTool get_CurrentLookingAtGameObject
            press <Mouse>/leftButton
            run 1
            release <Mouse>/leftButton
            run 2
            show
            set <Mouse>/delta 15 17
            run 1
            set <Keyboard>/wasd 0 -1
            run 50
            set <Keyboard>/wasd 0 0
            set <Mouse>/delta 0 -9
            run 2
            call ActionTool get_CurrentLookingAtGameObject
            press <Mouse>/leftButton
            run 1
            release <Mouse>/leftButton
            run 2
            show");
        Assert.Contains("= HeavyBox (GameObject)", output);
        Assert.Contains("= Box (GameObject)", output);
        // Only the heavy one says so; the far one is quietly left where it is.
        Assert.Single(Regex.Matches(output, "Cannot pickup"));
        // Worked: the final yaw is -60 + 15 = -45, the bearing of the Box at (-2.5, 0, 2.5) from
        // the origin, and the 50 frames of wasd 0 -1 take the player beyond reach; neither show
        // may hold a picked-up box.
        for (var n = 0; n < 2; n++)
        {
            var show = Game.Show(output, n);
            Assert.DoesNotContain("no-gravity", Game.Line(show, "HeavyBox"));
            Assert.StartsWith("Box (-2.50, 0.00, 2.50)", Game.Line(show, "Box").Trim());
            Assert.DoesNotContain("no-gravity", Game.Line(show, "Box"));
            Assert.Contains("| ActionTool", Game.Line(show, "ActionTool"));
            Assert.DoesNotContain("impact_wood", string.Join("\n", show));
        }
    }
}
