// The scene's UI: HUD canvases, inventory, tool menu and in-game menu (hidden views as the game expects
// them), plus the tooltip assets.
using System.Collections.Generic;
using System.Linq;
using Doozy.Engine.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public static partial class SceneBuilder
{
    // Tooltip assets by the name of the field that holds them.
    static readonly Dictionary<string, TooltipMetadata> Tips = new Dictionary<string, TooltipMetadata>();

    /// <summary>
    /// Must run before BuildPlayer and BuildUI, because SetTips looks these names up. Each button
    /// label is also the key for its icon.
    /// </summary>
    static void BuildTooltips()
    {
        Tip("ToolMenuToggleToolTip", "Tool menu", "Tab");
        Tip("InventoryToggleToolTip", "Inventory", "I");
        Tip("IgniteToolTip", "Ignite", "LMB");
        Tip("TurnOnToolTip", "Turn on flashlight", "F");
        Tip("TurnOffToolTip", "Turn off flashlight", "F");
        Tip("BeginConnectFuseTooltip", "Connect fuse", "LMB");
        Tip("CancelConnectFuseTooltip", "Cancel fuse connection", "RMB");
        Tip("DetachConnectedFusesToolTip", "Detach fuses", "RMB");
        Tip("SwitchFuseTypeToolTip", "Switch fuse type", "Scroll");
        Tip("GrabTooltip", "Grab", "LMB");
        Tip("FreezeToolTip", "Freeze", "RMB");
        Tip("BeginRotateToolTip", "Rotate", "E");
        Tip("RotateToolTip", "Rotate object", "Mouse");
        Tip("RotateSnappedToolTip", "Snap rotation", "E", "Ctrl");
        Tip("DistanceToolTip", "Push / pull", "Scroll");
        Tip("SpawnNormalToolTip", "Spawn", "LMB");
        Tip("SpawnFrozenToolTip", "Spawn frozen", "RMB");
    }

    /// <summary>
    /// The asset is given its key as its name. Calling Tip again with the same name replaces the
    /// earlier entry. It gets one button per label, in the order given, each with the sprite that
    /// Icon returns for that label. For example, "RotateSnappedToolTip" gets E then Ctrl. With no
    /// labels the Buttons array is empty.
    /// </summary>
    static void Tip(string name, string description, params string[] buttons)
    {
        var tip = ScriptableObject.CreateInstance<TooltipMetadata>();
        tip.name = name;
        tip.Description = description;
        tip.Buttons = buttons.Select(b => new TooltipMetadata.TooltipIconMetadata { Name = b, Icon = Icon(b) }).ToArray();
        Tips[name] = tip;
    }

    /// <summary>
    /// Each string is used twice, as the Tips key and as the field name on the component. An
    /// unknown key throws KeyNotFoundException before Set is reached, so a new tooltip needs both a
    /// Tip call and a field of the same name.
    /// </summary>
    static void SetTips(Component component, params string[] fields)
    {
        foreach (var field in fields) Set(component, field, Tips[field]);
    }

    /// <summary>
    /// The HUD is built first, then the three hidden menus. Each menu is a sibling under the same
    /// UI root.
    /// </summary>
    static void BuildUI(GameObject scene)
    {
        var ui = Obj("UI", scene);

        // HUD canvases: look-at info, tooltips list and version; the crosshair.
        var hud = Obj("HUD", ui);
        var hudCanvas = Add<Canvas>(hud);
        // This info view is added directly rather than through View, so HideOnStart is not set on
        // it here. The player UI manager is given both the view and its label.
        var infoView = Add<UIView>(Obj("InfoView", hud));
        var infoPanel = Obj("InfoPanel", infoView.gameObject);
        Add<Image>(infoPanel).sprite = Icon("InfoPanel");
        var infoLabel = Add<TextMeshProUGUI>(Obj("InfoLabel", infoPanel));
        var tooltips = Obj("Tooltips", hud);
        var tooltipItems = Obj("TooltipItems", tooltips);
        // Tooltip items are created under TooltipItems from the given prefab. The manager itself
        // sits on the parent Tooltips object.
        var tooltipManager = Add<TooltipUIManager>(tooltips);
        Set(tooltipManager, "_tooltipItemsParent", tooltipItems);
        Set(tooltipManager, "_tooltipUIItemPrefab", _tooltipItemPrefab);
        var version = Obj("VersionLabel", hud);
        Add<TextMeshProUGUI>(version);
        Add<VersionLabel>(version);
        // The crosshair has its own canvas and sits beside the HUD, not inside it.
        var crosshair = Obj("CrosshairHUD", ui);
        var crosshairCanvas = Add<Canvas>(crosshair);
        Add<Image>(Obj("Crosshair", crosshair)).sprite = Icon("Crosshair");

        // PlayerUIManager sits above the canvases so that hiding the HUD does not hide it.
        var playerUI = Add<PlayerUIManager>(ui);
        Set(playerUI, "_interactableInfoLabel", infoLabel);
        Set(playerUI, "_interactableInfoView", infoView);
        // Both canvases are listed, so hiding the HUD through PlayerUIManager covers the crosshair
        // as well as the info and tooltip canvas.
        Set(playerUI, "_hudCanvases", new[] { hudCanvas, crosshairCanvas });
        SetTips(playerUI, "ToolMenuToggleToolTip", "InventoryToggleToolTip");

        BuildInventory(ui);
        BuildToolMenu(ui);
        BuildIngameMenu(ui);
    }

    /// <summary>
    /// Every menu view is built here with HideOnStart set, so each one starts hidden. Its show and
    /// hide event names are stored exactly as passed.
    /// </summary>
    static UIView View(GameObject parent, string name, string showEvent, string hideEvent)
    {
        var view = Add<UIView>(Obj(name, parent));
        view.ShowEvent = showEvent;
        view.HideEvent = hideEvent;
        view.HideOnStart = true;
        return view;
    }

    static void BuildInventory(GameObject ui)
    {
        var canvas = Obj("InventoryCanvas", ui);
        Add<Canvas>(canvas);
        // The inventory view lives under its own canvas and answers to ShowInventory and
        // HideInventory.
        var view = View(canvas, "InventoryView", "ShowInventory", "HideInventory");
        var panel = Obj("InventoryPanel", view.gameObject);
        // A local helper. Each grid is a new child of the inventory panel, holding a
        // GridLayoutGroup.
        GridLayoutGroup Grid(string name) => Add<GridLayoutGroup>(Obj(name, panel));
        // The six category grids and the slot prefab are assigned as public properties, not
        // through Set.
        var inventory = Add<InventoryUIManager>(view.gameObject);
        inventory.RocketsInventoryGrid = Grid("RocketsGrid");
        inventory.CakesInventoryGrid = Grid("CakesGrid");
        inventory.FirecrackersInventoryGrid = Grid("FirecrackersGrid");
        inventory.NoveltiesInventoryGrid = Grid("NoveltiesGrid");
        inventory.TubesInventoryGrid = Grid("TubesGrid");
        inventory.PropItemsInventoryGrid = Grid("PropsGrid");
        inventory.InventoryItemSlotPrefab = _slotPrefab;
    }

    static void BuildToolMenu(GameObject ui)
    {
        var canvas = Obj("ToolMenuCanvas", ui);
        Add<Canvas>(canvas);
        // The tool menu view answers to ShowToolMenu and HideToolMenu.
        var view = View(canvas, "ToolMenuView", "ShowToolMenu", "HideToolMenu");
        var menu = Obj("ToolMenu", view.gameObject);
        // Each tuple holds the object name, which is also the icon key, then the tool name and
        // description shown in the tooltip. The last entry, "No tool", stands for putting
        // everything away.
        foreach (var (name, tool, description) in new[] {
            ("HandToolButton", "Hand", "Pick up, carry and throw light objects."),
            ("PhysicsToolButton", "Physics gun", "Grab, move, turn and freeze objects from afar."),
            ("IgniteToolButton", "Torch", "Light fuses and other flammable things."),
            ("FuseToolButton", "Fuse connector", "Link fuses so one firework lights the next."),
            ("NoToolButton", "No tool", "Put every tool away.") })
        {
            var buttonGo = Obj(name, menu);
            Add<Image>(buttonGo).sprite = Icon(name);
            var button = Add<ToolMenuButton>(buttonGo);
            Set(button, "_toolName", tool);
            Set(button, "_toolDescription", description);
        }
        // One tooltip view is shared by all the buttons and handed to the ToolMenuManager on the
        // menu.
        var tooltip = Obj("ToolTooltip", menu);
        var panel = Obj("ToolTooltipPanel", tooltip);
        var tooltipView = Add<ToolMenuButtonTooltipView>(tooltip);
        Set(tooltipView, "_panel", panel);
        Set(tooltipView, "_toolNameText", Add<TextMeshProUGUI>(Obj("ToolName", panel)));
        Set(tooltipView, "_toolDescriptionText", Add<TextMeshProUGUI>(Obj("ToolDescription", panel)));
        Set(Add<ToolMenuManager>(menu), "_toolMenuButtonTooltipView", tooltipView);
    }

    static void BuildIngameMenu(GameObject ui)
    {
        var canvas = Obj("MenuCanvas", ui);
        Add<Canvas>(canvas);
        // These event names are passed exactly as given, including the "Id" suffix.
        var view = View(canvas, "IngameMenuView", "ShowIngameMenuId", "HideIngameMenuId");
        var menu = Obj("IngameMenu", view.gameObject);

        var tabs = Obj("Tabs", menu);
        var pagesRoot = Obj("Pages", menu);
        var tabButtons = new List<TabButton>();
        var pages = new List<GameObject>();
        // The tab order Settings, Controls, About fixes the page indexes 0, 1 and 2 used below.
        foreach (var name in new[] { "Settings", "Controls", "About" })
        {
            var tab = Obj(name + "Tab", tabs);
            Add<Image>(tab).sprite = Icon(name + "Tab");
            var highlight = Obj("Highlight", tab);
            Add<Image>(highlight).sprite = Icon("TabHighlight");
            // Count is 0 only on the first pass, so only the Settings tab starts with its
            // highlight on.
            highlight.SetActive(tabButtons.Count == 0);
            var tabButton = Add<TabButton>(tab);
            Set(tabButton, "_selectedHighlight", highlight);
            tabButtons.Add(tabButton);
            // Each page is added at the same index as its tab button, so TabGroup's two lists pair
            // up by position.
            pages.Add(Obj(name + "Page", pagesRoot));
        }
        var tabGroup = Add<TabGroup>(tabs);
        Set(tabGroup, "_tabButtons", tabButtons);
        Set(tabGroup, "_tabPages", pages);

        // pages[0] is the Settings page because of the order in the loop above.
        BuildSettingsPage(pages[0]);
        // The controls page is plain text. It describes the same keys that DefaultControls binds.
        Add<TextMeshProUGUI>(Obj("ControlsText", pages[1])).text =
            "WASD move, Shift run, Space jump, mouse look, LMB/RMB/MMB actions, E interact, Ctrl snap, wheel modifier, F flashlight, I inventory, Tab tools, H hide HUD";
        Add<TextMeshProUGUI>(Obj("AboutText", pages[2])).text = "A first-person fireworks sandbox.";

        var igniteAll = Obj("IgniteAllButton", menu);
        Add<Image>(igniteAll).sprite = Icon("IgniteAllButton");
        // IgniteAllButton is added with no fields set.
        Add<IgniteAllButton>(igniteAll);
        var link = Obj("LinkButton", menu);
        Add<Image>(link).sprite = Icon("LinkButton");
        Add<GotoUrlButton>(link).Url = "https://example.org/fireworks-sandbox";
    }

    /// <summary>
    /// This creates the mixer and stores it in Mixer, which Show also prints. MasterVolume is
    /// exposed with a starting value of 0.
    /// </summary>
    static void BuildSettingsPage(GameObject page)
    {
        Mixer = ScriptableObject.CreateInstance<AudioMixer>();
        Mixer.name = "MasterMixer";
        Mixer.ExposeParameter("MasterVolume", 0f);

        var quality = Add<TMP_Dropdown>(Obj("QualityDropdown", page));
        var resolution = Add<TMP_Dropdown>(Obj("ResolutionDropdown", page));
        var fullscreen = Add<Toggle>(Obj("FullscreenToggle", page));
        var motionBlur = Add<Toggle>(Obj("MotionBlurToggle", page));
        // Sensitivity runs from 0.1 to 10 and starts at 1. SetValueWithoutNotify sets it without
        // raising onValueChanged, so no listener fires while the scene is being built.
        var sensitivity = Add<Slider>(Obj("SensitivitySlider", page));
        sensitivity.minValue = 0.1f;
        sensitivity.maxValue = 10f;
        sensitivity.SetValueWithoutNotify(1f);
        var sensitivityLabel = Obj("SensitivityValueLabel", page);
        Add<TextMeshProUGUI>(sensitivityLabel);
        // The label component reads this slider, and the TextMeshProUGUI on the same object is the
        // text it shows.
        Add<MouseSensitivityValueLabel>(sensitivityLabel).Slider = sensitivity;
        // Volume runs from 0 to 1 and starts at full, again without notifying.
        var volume = Add<Slider>(Obj("VolumeSlider", page));
        volume.minValue = 0f;
        volume.maxValue = 1f;
        volume.SetValueWithoutNotify(1f);

        // All controls are assigned as properties once they all exist, together with the mixer
        // created above.
        var settings = Add<SettingUIManager>(page);
        settings.QualityDropDown = quality;
        settings.ResolutionDropDown = resolution;
        settings.FullscreenToggle = fullscreen;
        settings.MotionBlurToggle = motionBlur;
        settings.MouseSensitivitySlider = sensitivity;
        settings.MasterVolumeSlider = volume;
        settings.MasterAudioMixer = Mixer;
    }
}
