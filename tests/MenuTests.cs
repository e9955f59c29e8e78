/*
 * Checks the menus and HUD keys from scripted play. These cover the tool menu and tool equipping,
 * the flashlight toggle, sorted tooltips with their icons, hiding the HUD, the in-game menu
 * events, settings that change the screen, quality, look and volume, tab pages, and the link
 * button. Each state is tied to an input context and cursor mode. Scripts are written on one line
 * and split by the Run helper, and snapshots are read in the order of their show commands.
 */
using System.Linq;
using Xunit;

public class MenuTests
{
    // Runs a script written on one line, commands separated by "; ".
    static string Run(string script) => Game.Run(script.Replace("; ", "\n"));
    /// <summary>
    /// The key is down for one frame and up for one. The trailing run 1 lets the release act before
    /// the next command.
    /// </summary>
    static string Tap(string key) => $"press <Keyboard>/{key}; run 1; release <Keyboard>/{key}; run 1";
    static string Text(string[] show) => string.Join("\n", show);
    /// <summary>
    /// Returns the text after text= on each tooltip label line, quotes included, in display order.
    /// </summary>
    static string[] Labels(string[] show) =>
        show.Where(l => l.TrimStart().StartsWith("Label ")).Select(l => l.Split("text=")[1]).ToArray();

    [Fact]
    public void ToolMenuKeyOpensMenuShowsHoverTooltipEquipsSlotsAndCloses()
    {
        // Each selection has its own frame and snapshot, so snapshots 2 to 6 follow the order
        // Hand, Physics, FuseConnection, None, Ignitor.
        var selects = string.Concat(new[] { "Hand", "Physics", "FuseConnection", "None", "Ignitor" }
            .Select(t => $"call ToolMenu Select{t}Tool; run 1; show ToolHolder; "));
        var output = Run($"run 1; {Tap("tab")}; set <Keyboard>/wasd 0 1; set <Mouse>/delta 30 0; run 5; " +
            "set <Keyboard>/wasd 0 0; call Player get_eulerAngles; call HandToolButton OnPointerEnter; show; " +
            $"call HandToolButton OnPointerExit; show ToolMenu; {selects}{Tap("tab")}; show");
        // With the tool menu open, W moves the player but the mouse turns nothing. Hovering shows
        // Hand's name and description, and pointer exit removes the tooltip panel.
        var open = Game.Show(output, 0);
        Assert.Contains("context: GameToolMenu\n", Text(open));
        Assert.Contains("cursor: locked=false visible=true", Text(open));
        Assert.Contains("visible=true", Game.Line(open, "ToolMenuView"));
        Assert.DoesNotContain("(0.00, 0.00, 0.00)", Game.Line(open, "Player")); // moved
        Assert.Contains("> call Player get_eulerAngles\n= (0.00, 0.00, 0.00)", output); // not turned
        Assert.Empty(Labels(open));
        Assert.Contains("text=\"Hand\"", Game.Line(open, "ToolName"));
        Assert.Contains("text=\"Pick up, carry and throw light objects.\"", Game.Line(open, "ToolDescription"));
        Assert.Equal("", Game.Line(Game.Show(output, 1), "ToolTooltipPanel"));

        // None equips nothing, so at i = 3 all four tools must be absent. Otherwise only the
        // matching tool is present.
        var equipped = new[] { "HandTool", "PhysicsTool", "FuseConnectorTool", null, "IgniteTool" };
        for (var i = 0; i < equipped.Length; i++)
            foreach (var tool in new[] { "HandTool", "PhysicsTool", "IgniteTool", "FuseConnectorTool" })
                Assert.Equal(tool == equipped[i], Game.Line(Game.Show(output, 2 + i), tool) != "");

        // Snapshot 7 is taken after the second tab closes the menu and the gameplay tooltips
        // return in alphabetical order.
        var closed = Game.Show(output, 7);
        Assert.Contains("context: GamePlay", Text(closed));
        Assert.Contains("cursor: locked=true visible=false", Text(closed));
        Assert.Contains("visible=false", Game.Line(closed, "ToolMenuView"));
        Assert.Equal(new[] { "\"Inventory\"", "\"Tool menu\"", "\"Turn on flashlight\"" }, Labels(closed));
    }

    [Fact]
    public void FlashlightKeyTogglesLightAndIsOffInToolMenu()
    {
        var output = Run($"run 1; {Tap("f")}; run 4; call FlashlightSwitch get_localPosition; show; " +
            $"{Tap("f")}; run 4; call FlashlightSwitch get_localPosition; show; {Tap("tab")}; run 10; {Tap("f")}; show");
        // Only the first seven characters are compared. The switch moves to x 0.01 when on and
        // back to 0.00 when off.
        Assert.Equal(new[] { "= (0.01", "= (0.00" }, output.Split('\n').Where(l => l.StartsWith("= (")).Select(l => l[..7]));
        var on = Game.Show(output, 0);
        Assert.Contains("Light on", Game.Line(on, "FlashlightLight"));
        Assert.Contains("flashlight_on at", Text(on));
        // The last tooltip's text follows the light's state.
        Assert.Equal("\"Turn off flashlight\"", Labels(on).Last());

        var off = Game.Show(output, 1);
        Assert.Contains("Light off", Game.Line(off, "FlashlightLight"));
        Assert.Contains("flashlight_off at", Text(off));
        Assert.Equal("\"Turn on flashlight\"", Labels(off).Last());

        // In the tool menu the flashlight tool is disabled, and F neither lights it nor plays the
        // on sound.
        var menu = Game.Show(output, 2);
        Assert.Contains("FlashlightTool (disabled)", Game.Line(menu, "FlashlightTool"));
        Assert.Contains("Light off", Game.Line(menu, "FlashlightLight"));
        Assert.Empty(Labels(menu));
        Assert.DoesNotContain("flashlight_on", Text(menu));
    }

    [Fact]
    public void TooltipsAppearOnceSortedWithTheirIconsAndHiddenOnesGo()
    {
        // Tab twice opens and closes the menu before Physics is selected. Then the left button is
        // held and E pressed for two frames.
        var output = Run($"run 1; {Tap("tab")}; {Tap("tab")}; call ToolMenu SelectPhysicsTool; set <Mouse>/delta -45 -20; " +
            "run 1; press <Mouse>/leftButton; run 5; press <Keyboard>/e; run 2; show Tooltips; release <Keyboard>/e; run 2; show Tooltips");
        var rotating = Game.Show(output, 0);
        // Each label appears once, sorted alphabetically.
        Assert.Equal(new[] { "\"Freeze\"", "\"Inventory\"", "\"Push / pull\"", "\"Rotate object\"", "\"Snap rotation\"",
            "\"Tool menu\"", "\"Turn on flashlight\"" }, Labels(rotating));
        // Snap rotation has two icons, E then Ctrl, before its label, which is why there are eight
        // icons for seven labels.
        Assert.Contains("Icon1 (0.00, 0.00, 0.00) | Image sprite=E\n      Icon2 (0.00, 0.00, 0.00) | Image sprite=Ctrl\n" +
            "      Label (0.00, 0.00, 0.00) | TextMeshProUGUI text=\"Snap rotation\"", Text(rotating));
        Assert.Equal(8, rotating.Count(l => l.Contains("| Image sprite=")));

        // After E is released, the rotate-only tooltips go and a plain Rotate label takes their
        // place.
        var released = Labels(Game.Show(output, 1));
        Assert.Contains("\"Rotate\"", released);
        Assert.DoesNotContain("\"Rotate object\"", released);
        Assert.DoesNotContain("\"Snap rotation\"", released);
    }

    [Fact]
    public void HideHudKeyHidesEveryHudCanvasAndShowsThemAgain()
    {
        // Each tap of H toggles both HUD canvases.
        var output = Run($"run 1; {Tap("h")}; show UI; {Tap("h")}; show UI");
        foreach (var canvas in new[] { "HUD", "CrosshairHUD" })
        {
            Assert.Equal("", Game.Line(Game.Show(output, 0), canvas));
            Assert.Contains("Canvas", Game.Line(Game.Show(output, 1), canvas));
        }
        // MenuCanvas is not hidden along with the HUD.
        Assert.Contains("Canvas", Game.Line(Game.Show(output, 0), "MenuCanvas"));
    }

    [Fact]
    public void IngameMenuEventsSwitchBetweenGameMenuAndGamePlay()
    {
        // Events switch contexts directly. In the menu, W and the mouse do nothing, and after
        // hiding it the same mouse delta turns the view.
        var output = Run("run 1; event ShowIngameMenuId; set <Keyboard>/wasd 0 1; set <Mouse>/delta 30 0; run 5; show; " +
            "event HideIngameMenuId; set <Keyboard>/wasd 0 0; set <Mouse>/delta 30 0; run 1; show");
        var menu = Game.Show(output, 0);
        Assert.Contains("context: GameMenu", Text(menu));
        Assert.Contains("cursor: locked=false visible=true", Text(menu));
        Assert.Contains("visible=true", Game.Line(menu, "IngameMenuView"));
        // Neither moved nor turned while in GameMenu.
        Assert.Contains("Player (0.00, 0.00, 0.00)", Game.Line(menu, "Player"));
        Assert.Contains("IgniteTool (0.25, 1.35, 0.50)", Game.Line(menu, "IgniteTool"));

        var play = Game.Show(output, 1);
        Assert.Contains("context: GamePlay", Text(play));
        Assert.Contains("cursor: locked=true visible=false", Text(play));
        Assert.Contains("visible=false", Game.Line(play, "IngameMenuView"));
        Assert.DoesNotContain("IgniteTool (0.25, 1.35, 0.50)", Game.Line(play, "IgniteTool")); // turned
    }

    [Fact]
    public void SettingsListOptionsAndApplyChangesScreenQualityLookAndVolume()
    {
        // The new values only take effect on Apply, and the closing mouse delta then measures the
        // new sensitivity.
        var output = Run("run 1; event ShowIngameMenuId; run 2; show SettingsPage; call QualityDropdown set_value 1; " +
            "call ResolutionDropdown set_value 0; call FullscreenToggle set_isOn false; call MotionBlurToggle set_isOn false; " +
            "call SensitivitySlider set_value 2.46; call VolumeSlider set_value 0.1; run 1; call SettingsPage Apply; run 1; " +
            "show SettingsPage; event HideIngameMenuId; run 1; set <Mouse>/delta 10 0; run 1; call Player get_eulerAngles; show");
        var page = Game.Show(output, 0);
        Assert.Contains("options=[Very Low|Low|Medium|High|Very High|Ultra]", Game.Line(page, "QualityDropdown"));
        Assert.Contains("value=1 options=[1280x720|1920x1080|2560x1440]", Game.Line(page, "ResolutionDropdown"));
        // The starting sensitivity reads 1.0, and resolution index 1 is 1920x1080.
        Assert.Contains("text=\"1.0\"", Game.Line(page, "SensitivityValueLabel"));

        var applied = Game.Show(output, 1);
        // 2.46 is shown and stored with one decimal as 2.5. A 10-unit mouse delta then turns the
        // player 10 × 2.5 = 25 degrees.
        Assert.Contains("text=\"2.5\"", Game.Line(applied, "SensitivityValueLabel"));
        Assert.EndsWith("Slider value=2.5", Game.Line(applied, "SensitivitySlider").TrimEnd());
        Assert.Contains("LookDeltaSensitivity changed to '2.5'", output);
        Assert.Contains("= (0.00, 25.00, 0.00)", output);
        var after = Text(Game.Show(output, 2));
        // Resolution index 0 is 1280x720, and quality index 1 is Low. Slider volume 0.1 shows as
        // -20.0 on the master volume.
        Assert.Contains("screen: 1280x720 fullscreen=Windowed", after);
        Assert.Contains("quality: Low", after);
        Assert.Contains("MasterVolume=-20.0", after);
        Assert.Contains("settings: look=2.5 motionBlur=false volume=0.1", after);
    }

    [Fact]
    public void FirstTabShowsAtStartAndClickingATabShowsOnlyItsPage()
    {
        // Settings is the first tab. Clicking Controls hides the Settings and About pages and
        // shows the controls text.
        var output = Run("run 1; event ShowIngameMenuId; run 1; show IngameMenu; call ControlsTab OnClick; run 1; show IngameMenu");
        var start = Game.Show(output, 0);
        var clicked = Game.Show(output, 1);
        Assert.Contains("SettingUIManager", Game.Line(start, "SettingsPage"));
        Assert.Equal("", Game.Line(start, "ControlsPage"));
        Assert.NotEqual("", Game.Line(Game.Under(start, "SettingsTab"), "Highlight"));
        Assert.Equal("", Game.Line(clicked, "SettingsPage"));
        Assert.Equal("", Game.Line(clicked, "AboutPage"));
        Assert.NotEqual("", Game.Line(Game.Under(clicked, "ControlsPage"), "ControlsText"));
        Assert.NotEqual("", Game.Line(Game.Under(clicked, "ControlsTab"), "Highlight"));
        // Each snapshot has exactly one Highlight, so only the selected tab is highlighted.
        Assert.All(new[] { start, clicked }, show => Assert.Single(show, l => l.Contains("Highlight")));
    }

    [Fact]
    public void LinkButtonSendsAnalyticsEventAndOpensUrl()
    {
        // One GotoUrl call both sends the analytics event and records the same address as opened.
        var text = Text(Game.Show(Run("run 1; event ShowIngameMenuId; run 1; call LinkButton GotoUrl; show"), 0));
        Assert.Contains("analytics: UrlOpened(Url=https://example.org/fireworks-sandbox)", text);
        Assert.Contains("urls: https://example.org/fireworks-sandbox", text);
    }
}
