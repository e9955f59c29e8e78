/*
 * Exercises world objects through scripted runs: propane tank flight and explosion, blast damage,
 * the crate's heat-driven pooled fires, destructible damage, the afterburner and its lever, the
 * car, the mill, the light sensor and the skybox. Hp and Fires pull hit points and fire counts out
 * of a snapshot. The frame counts in each script place every show or call where the asserted state
 * should hold.
 */
using System.Globalization;
using System.Linq;
using Xunit;

public class WorldTests
{
    /// <summary>
    /// Takes the text between "hp=" and the next slash on the Crate line, so "hp=999/x" gives 999.
    /// </summary>
    static float Hp(string[] show) => float.Parse(Game.Line(show, "Crate").Split("hp=")[1].Split('/')[0], CultureInfo.InvariantCulture);

    /// <summary>
    /// Matching by line start after trimming indentation counts only clones of one prefab;
    /// LargeFire lines never start with "Fire(Clone)", so the two counts do not overlap.
    /// </summary>
    static int Fires(string[] show, string prefab = "") => show.Count(l => l.TrimStart().StartsWith(prefab + "Fire(Clone) "));

    [Fact]
    public void TorchedPropaneTankFliesOnItsThrusterThenExplodesAndIsDestroyed()
    {
        var output = Game.Run(@"
            run 1
            set <Mouse>/delta 45 -15
            run 1
            press <Mouse>/leftButton
            run 30
            release <Mouse>/leftButton
            run 1
            show
            run 100
            show
            run 20
            show
            run 120
            show");
        // The snapshots come 1, 101, 121 and 241 frames after the release: flying with its
        // thruster on, spent and frozen in the air, replaced by the explosion, then removed.
        var flying = Game.Show(output, 0);
        Assert.DoesNotMatch("kinematic|no-gravity", Game.Line(flying, "PropaneTank"));
        Assert.True(Game.Pos(Game.Line(flying, "PropaneTank"))[1] > 0f);
        Assert.Contains("emission=on", Game.Line(flying, "Thruster"));
        Assert.Contains(flying, l => l.StartsWith("  thruster_loop following Thruster"));
        var spent = Game.Show(output, 1);
        Assert.Contains("kinematic", Game.Line(spent, "PropaneTank"));
        Assert.InRange(Game.Pos(Game.Line(spent, "PropaneTank"))[1], 15f, 30f);
        Assert.DoesNotContain(spent, l => l.Contains("thruster_loop"));
        var exploded = Game.Show(output, 2);
        Assert.DoesNotContain(exploded, l => l.Contains("material=PropaneTank"));
        Assert.Contains("playing alive", Game.Line(exploded, "ExplosionEffect"));
        Assert.Contains("  explosion global", exploded);
        Assert.Equal("", Game.Line(Game.Show(output, 3), "PropaneTank"));

        // Lit far past the threshold by Ignite-all: explodes where it stands, or 1 in 5 flies.
        output = Game.Run(@"
            run 1
            call IgniteAllButton IgniteAll
            run 25
            show
            run 250
            show");
        var lit = Game.Show(output, 0);
        // Either branch passes because the outcome is random; an in-place blast must leave the
        // tank at its start (3, 0, 3), otherwise its thruster sound must be playing.
        if (lit.Contains("  explosion global")) Assert.Equal(new[] { 3f, 0f, 3f }, Game.Pos(Game.Line(lit, "PropaneTank")));
        else Assert.Contains(lit, l => l.StartsWith("  thruster_loop"));
        Assert.Equal("", Game.Line(Game.Show(output, 1), "PropaneTank"));
    }

    [Fact]
    public void ExplosionsPushBodiesDamageAndHeatTheCrateAndSound()
    {
        // The obsolete Explosion from its Start, then the tank's ExplosionBehavior.
        var output = Game.Run(@"
            run 1
            call OldExplosion SetActive true
            run 1
            show
            run 60
            show
            call PropaneTank/Explosion Explode
            run 1
            show");
        var old = Game.Show(output, 0);
        // The old explosion acts once its object is activated: the box ends past x -2.5, and the
        // crate loses under 100 points while its flammable component keeps no "(disabled)" suffix.
        Assert.True(Game.Pos(Game.Line(old, "Box"))[0] < -2.5f);
        Assert.InRange(Hp(old), 900f, 999f);
        Assert.EndsWith("| FlammableBehavior", Game.Line(old, "Crate"));
        Assert.Contains("  explosion global", old);
        var blast = Game.Show(output, 2);
        // Comparing with the snapshot taken just before Explode isolates the tank blast, which
        // must take over 40 points and start fires.
        Assert.True(Hp(blast) < Hp(Game.Show(output, 1)) - 40f);
        Assert.True(Fires(blast) > 0);
        Assert.Contains("  explosion global", blast);
    }

    [Fact]
    public void HeatStartsPooledFiresThatLightACakeAndBurnTheCrateThenCoolOff()
    {
        // A frozen cake spawned on the crate's top, where the fires burn.
        var output = Game.Run(@"
            set <Keyboard>/wasd 1 0
            run 47
            set <Keyboard>/wasd 0 1
            run 6
            set <Keyboard>/wasd 0 0
            set <Mouse>/delta 0 -13
            run 1
            press <Keyboard>/i
            run 1
            release <Keyboard>/i
            call CakesGrid/InventoryItemSlot(Clone) OnClick
            run 5
            press <Mouse>/rightButton
            run 1
            release <Mouse>/rightButton
            call ToolMenu SelectIgnitorTool
            call Crate ApplyFireForce 1250
            run 1
            show
            run 12
            call Cake(Clone)/Fuse get_IsIgnited
            run 140
            show");
        var burning = Game.Show(output, 0);
        var fires = burning.Where(l => l.Contains("| FireBehavior")).ToArray();
        Assert.NotEmpty(fires);
        // The fires sit at y 0.80 on the four corners made by x 4.75 or 5.25 and z 2.75 or 3.25;
        // pooled=0 shows every pooled fire in use.
        Assert.All(fires, l => Assert.Matches(@"\((4\.75|5\.25), 0\.80, (2\.75|3\.25)\)", l));
        Assert.Contains("pooled=0", Game.Line(burning, "ObjectPool"));
        Assert.Equal(new[] { "= true" }, Game.Answers(output));
        var cooled = Game.Show(output, 1);
        // After 140 more frames the crate has cooled: it has no fires of either size, at least
        // four are back in the pool, flammability is off and no fire_ line remains.
        Assert.Equal(0, Fires(cooled) + Fires(cooled, "Large"));
        Assert.Matches("pooled=[4-9]", Game.Line(cooled, "ObjectPool"));
        Assert.Contains("FlammableBehavior (disabled)", Game.Line(cooled, "Crate"));
        Assert.True(Hp(cooled) < 800f);
        Assert.DoesNotContain(cooled, l => l.Contains("fire_"));
    }

    [Fact]
    public void FireCountFollowsHeatAgainstThreshold()
    {
        // Threshold 500, cap 1250 (full from 1000), 4 positions; each frame cools 10 before counting.
        var script = "run 1";
        // Tracing heat after each frame's cooling: 505 drops to 495, below threshold, giving 0;
        // +16 gives 501 and 1 fire; +384 gives 875 and 2; +130 gives 995, still 2; +17 gives 1002,
        // past 1000, so all 4, two of them large.
        foreach (var heat in new[] { 505, 16, 384, 130, 17 }) script += $"\ncall Crate ApplyFireForce {heat}\nrun 1\nshow Crate";
        var output = Game.Run(script);
        var shows = Enumerable.Range(0, 5).Select(i => Game.Show(output, i)).ToArray();
        Assert.Equal(new[] { 0, 1, 2, 2, 4 }, shows.Select(s => Fires(s) + Fires(s, "Large")));
        Assert.Equal(2, Fires(shows[4], "Large"));
    }

    [Fact]
    public void CoolingFiresGoOutWithoutRestarting()
    {
        // From full heat the count falls 4, 2, 1, 0 while stopped fires are still dying out.
        var output = Game.Run("run 1\ncall Crate ApplyFireForce 1260" + string.Concat(Enumerable.Repeat("\nrun 1\nshow Crate", 80)));
        var burning = Enumerable.Range(0, 80).Select(i => Game.Show(output, i).Count(l => l.Contains("ParticleSystem playing"))).ToArray();
        // Distinct keeps first appearances in order, so the counts must step through exactly 4, 2,
        // 1, 0. Equality with the descending sort forbids any rise, which a restarted fire would
        // cause.
        Assert.Equal(new[] { 4, 2, 1, 0 }, burning.Distinct());
        Assert.Equal(burning.OrderByDescending(n => n), burning);
    }

    [Fact]
    public void DestructibleTakesDamageFromTheThresholdUpAndIsDestroyedAtZero()
    {
        var output = Game.Run(@"
            run 1
            call Crate DestroyItDestructibleWrapper.ApplyDamage 0.5
            call Crate DestroyItDestructibleWrapper.ApplyDamage 1
            show Crate
            call Crate get_IsDestroyed
            call Crate DestroyItDestructibleWrapper.ApplyDamage 999
            call Crate get_IsDestroyed
            run 1
            show");
        // IsDestroyed stays false after the small hits and turns true only after the 999 hit; one
        // frame later the crate is gone from the snapshot.
        Assert.Equal(999f, Hp(Game.Show(output, 0)));
        Assert.Equal(new[] { "= false", "= true" }, Game.Answers(output));
        Assert.Equal("", Game.Line(Game.Show(output, 1), "Crate"));
    }

    /// <summary>
    /// Shared by both afterburner tests: the loop follows the Afterburner at (3.0, 0.0, 12.0) and
    /// repeats.
    /// </summary>
    const string AfterburnerLoop = "  afterburner_loop following Afterburner (3.0, 0.0, 12.0) looped";

    [Fact]
    public void AfterburnerIgniteAndExtinguishSwitchItsFlameAndLoop()
    {
        var output = Game.Run(@"
            run 1
            call Afterburner Ignite
            run 1
            show
            call Afterburner Extinguish
            run 1
            show");
        Assert.Contains("playing alive emission=on", Game.Line(Game.Show(output, 0), "AfterburnerFlame"));
        Assert.Contains(AfterburnerLoop, Game.Show(output, 0));
        Assert.Contains("emission=off", Game.Line(Game.Show(output, 1), "AfterburnerFlame"));
        Assert.DoesNotContain(AfterburnerLoop, Game.Show(output, 1));
    }

    [Fact]
    public void InteractRaisesOnInteractAndTheLeverLightsTheAfterburner()
    {
        // Interacting with the lever must give the same flame and loop as calling Ignite directly.
        var show = Game.Show(Game.Run("run 1\ncall Interactable Interact\nrun 1\nshow"), 0);
        Assert.Contains("emission=on", Game.Line(show, "AfterburnerFlame"));
        Assert.Contains(AfterburnerLoop, show);
    }

    [Fact]
    public void CarTakesItsCentreOfMassFromTheMarkerAndWheelsFollowTheirColliders()
    {
        // The first snapshot precedes any frame, so the wheel is still at its scene height; after
        // one frame each wheel must match its collider exactly.
        var output = Game.Run("show Car\nrun 1\nshow Car\ncall Car get_centerOfMass");
        Assert.Equal(new[] { "= (0.00, 0.40, 0.00)" }, Game.Answers(output));
        Assert.Equal(0.30f, Game.Pos(Game.Line(Game.Show(output, 0), "WheelFrontLeft"))[1]);
        var after = Game.Show(output, 1);
        foreach (var wheel in new[] { "FrontLeft", "FrontRight", "RearLeft", "RearRight" })
            Assert.Equal(Game.Pos(Game.Line(after, "WheelCollider" + wheel)), Game.Pos(Game.Line(after, "Wheel" + wheel)));
    }

    [Fact]
    public void MillTurnsAboutItsAxisAtTwoAndAHalfToSevenAndAHalfDegreesASecond()
    {
        // Only z moves, and it reads just under 360 because the blades turn negatively. The 5 to
        // 15 degree range treats 100 frames as two seconds.
        var euler = Game.Pos(Game.Answers(Game.Run("run 100\ncall Blades get_localEulerAngles"))[0]);
        Assert.Equal(new[] { 0f, 0f }, euler.Take(2));
        Assert.InRange(360f - euler[2], 2.5f * 2f, 7.5f * 2f);
    }

    [Fact]
    public void LightSensorTurnsLightsOnWhenEnteredAndOff15SecondsLater()
    {
        var output = Game.Run(@"
            run 1
            show
            set <Keyboard>/wasd -1 0
            run 40
            set <Keyboard>/wasd 0 0
            show
            run 700
            show
            run 60
            show");
        // Walking left enters the sensor and plays light_on at (-5, 0, 0); the lights are still on
        // 700 frames after stopping and off 60 later, bracketing 15 seconds at that same frame
        // rate.
        Assert.Equal("", Game.Line(Game.Show(output, 0), "SensorLight1"));
        var on = Game.Show(output, 1);
        Assert.Contains("Light on", Game.Line(on, "SensorLight2"));
        Assert.Contains("  light_on at (-5.0, 0.0, 0.0)", on);
        Assert.Contains("Light on", Game.Line(Game.Show(output, 2), "SensorLight1"));
        var off = Game.Show(output, 3);
        Assert.Equal("", Game.Line(off, "SensorLight1"));
        Assert.Contains("  light_off at (-5.0, 0.0, 0.0)", off);
    }

    [Fact]
    public void SkyboxModuleTintsSkyAndGroundFromItsGradients()
    {
        // UpdateModule at 0.5 must set both skybox colours to these values to three decimals.
        Assert.Contains("skybox: Skybox _SkyTint=RGBA(0.225, 0.325, 0.600, 1.000) _GroundColor=RGBA(0.600, 0.450, 0.350, 1.000)",
            Game.Show(Game.Run("call Sky UpdateModule 0.5\nshow"), 0));
    }
}
