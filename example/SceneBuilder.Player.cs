// The player: body, camera, tool holder and every tool. The torch and the spawn tool are active in the
// scene (ToolsManager equips slot 3 and puts the spawn tool away at Start); the other slot tools are
// inactive until chosen.
using cakeslice;
using FireworksGame.Input;
using TMPro;
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;

public static partial class SceneBuilder
{
    /// <summary>
    /// Local offset of every slot tool from the tool holder: to the right, below and ahead of the
    /// camera. The flashlight uses -ToolX to sit at the mirrored spot on the left.
    /// </summary>
    const float ToolX = 0.25f, ToolY = -0.25f, ToolZ = 0.5f;

    /// <summary>
    /// BuildWorld reads this to hand the physics gun its placement marker, so BuildPlayer has to
    /// run before BuildWorld.
    /// </summary>
    static PhysicsTool _physicsTool;

    /// <summary>
    /// Objects that others point at are created before the Set calls that use them: controller,
    /// camera, outline effect, tool manager and the shared look-at component. Set names each field
    /// as a string, so the string has to match the target component's own field name. SetTips reads
    /// from Tips, so BuildTooltips must already have run.
    /// </summary>
    static void BuildPlayer(GameObject scene)
    {
        var player = Obj("Player", scene);
        Add<Player>(player);
        // The input bridge updates before the controller, so a look delta turns the view the same frame.
        Add<InputFpControllerBridge>(player);
        // The controller is kept in a variable so its physics-tool bridge and its camera field
        // below can refer to it.
        var controller = Add<FirstPersonController>(player);
        Set(Add<PhysicsToolFPControllerBridge>(player), "_fpsController", controller);
        // The last argument matches half the 1.8 height, the same pattern as the other boxes, so
        // the box's bottom sits at the player's origin.
        Box(player, 0.6f, 1.8f, 0.6f, 0.9f);

        // The camera is at eye height, 1.6 above the feet and inside the 1.8-tall body.
        var cameraGo = Obj("Camera", player, 0, 1.6f, 0);
        var camera = Add<Camera>(cameraGo);
        // The outline effect goes on the camera object, and the highlighter on the action tool is
        // given a reference to it.
        var outlineEffect = Add<OutlineEffect>(cameraGo);
        Set(Add<ZoomTool>(cameraGo), "_playerCamera", camera);
        // This points the first-person controller at the camera created here.
        Set(controller, "m_Camera", camera);

        // Every tool is a child of this holder under the camera, so the tools follow the view. The
        // bobbing component reads the player's transform, not the camera's.
        var holder = Obj("ToolHolder", cameraGo);
        Set(Add<ToolsBobbing>(holder), "_playerTransform", player.transform);
        // The manager is created before the tools because the hand tool needs a reference to it.
        // Its own fields are filled at the end, once every tool exists.
        var toolsManager = Add<ToolsManager>(holder);

        // Action tool: what the view centre rests on, shared by the other tools.
        var actionGo = Obj("ActionTool", holder);
        // A single look-at component is shared. The hand, torch and fuse tools are all given this
        // same instance, with a 10-unit reach limited to LookMask.
        var looking = Add<LookingAtGameObject>(actionGo);
        Set(looking, "_interactDistance", 10f);
        Set(looking, "_mask", LookMask);
        Set(looking, "_camera", camera);
        var highlighter = Add<ObjectHighlighter>(actionGo);
        Set(highlighter, "_outlineEffect", outlineEffect);
        // The action tool is not a numbered slot. It goes to the manager in its own field.
        var actionTool = Add<ActionTool>(actionGo);

        // Slot 1: hand.
        var handGo = Obj("HandTool", holder, ToolX, ToolY, ToolZ);
        Mesh(Obj("HandModel", handGo), "Glove");
        // Pickup is given both the camera and the player transform.
        var pickup = Add<ObjectPickup>(handGo);
        Set(pickup, "_camera", camera);
        Set(pickup, "_playerTransform", player.transform);
        // The hand and the manager refer to each other. This works because the manager already
        // exists.
        var hand = Add<HandTool>(handGo);
        Set(hand, "_toolsManager", toolsManager);
        Set(hand, "_lookingAtGameObject", looking);

        // Slot 2: physics gun with its beam (its placement marker is a world object).
        var physicsGo = Obj("PhysicsTool", holder, ToolX, ToolY, ToolZ);
        Mesh(Obj("PhysicsGunModel", physicsGo), "PhysicsGun");
        // The beam start point is 0.3 ahead of the gun's origin. The switch transform is 0.05
        // above it.
        var laserStart = Obj("LaserStartPoint", physicsGo, 0, 0, 0.3f);
        var physicsSwitch = Obj("Switch", physicsGo, 0, 0.05f, 0);
        var beamGo = Obj("Laserbeam", physicsGo);
        Add<LineRenderer>(beamGo).material = new Material("Laserbeam");
        Set(Add<Laserbeam>(beamGo), "_attachEffectPrefab", _laserHitPrefab);
        var physics = Add<PhysicsTool>(physicsGo);
        Set(physics, "_camera", camera);
        Set(physics, "_grabLayer", LookMask);
        Set(physics, "_laserStartPoint", laserStart.transform);
        Set(physics, "_switchOnSound", "laser_on");
        Set(physics, "_switchOffSound", "laser_off");
        Set(physics, "_switch", physicsSwitch.transform);
        // PlayerTransform is set as a property, not through a named field like the others.
        physics.PlayerTransform = player.transform;
        _physicsTool = physics;
        // Each name is both a Tips key and a field of PhysicsTool. A name missing from Tips throws
        // KeyNotFoundException inside SetTips.
        SetTips(physics, "GrabTooltip", "FreezeToolTip", "BeginRotateToolTip", "RotateToolTip", "RotateSnappedToolTip", "DistanceToolTip");

        // Slot 3: torch.
        var igniteGo = Obj("IgniteTool", holder, ToolX, ToolY, ToolZ);
        var torchGo = Obj("Torch", igniteGo);
        Mesh(Obj("TorchModel", torchGo), "Torch");
        // The flame and the ignition point share the same spot, 0.3 ahead of the torch origin.
        var flame = Particles(Obj("TorchFlame", torchGo, 0, 0, 0.3f), true, 1f, 0.3f);
        var ignitionPoint = Obj("IgnitionPoint", torchGo, 0, 0, 0.3f);
        // TorchTool sits on the Torch child, and IgniteTool on the parent holds it as its active
        // torch.
        var torch = Add<TorchTool>(torchGo);
        Set(torch, "_torchBeginSound", "torch_begin");
        Set(torch, "_torchOnSound", "torch_loop");
        Set(torch, "_torchEndSound", "torch_end");
        Set(torch, "_torchEffect", flame);
        Set(torch, "_torchIgnitionPoint", ignitionPoint.transform);
        Set(torch, "_ignitionForcePerSecond", 100f);
        var ignite = Add<IgniteTool>(igniteGo);
        Set(ignite, "_activeTorchTool", torch);
        Set(ignite, "_lookingAtGameObject", looking);
        SetTips(ignite, "IgniteToolTip");

        // Slot 4: fuse connector.
        var fuseGo = Obj("FuseConnectorTool", holder, ToolX, ToolY, ToolZ);
        // Two points, drawn 0.01 wide at both ends. The tool assigns the positions at run time.
        var fuseLine = Add<LineRenderer>(fuseGo);
        fuseLine.positionCount = 2;
        fuseLine.startWidth = fuseLine.endWidth = 0.01f;
        var tip = Obj("Tip", fuseGo, 0, 0, 0.25f);
        var tipRenderer = Mesh(tip, "FuseTip");
        // The fuse-type label floats 0.1 above the tool.
        var typeLabel = Add<TextMeshProUGUI>(Obj("FuseTypeLabel", fuseGo, 0, 0.1f, 0));
        var fuseTool = Add<FuseConnectorTool>(fuseGo);
        Set(fuseTool, "_fuseTypeText", typeLabel);
        Set(fuseTool, "_fuseConnectionStripSound", "fuse_connect");
        Set(fuseTool, "_fuseTypeSelectedSound", "fuse_type_select");
        Set(fuseTool, "_fuseConnectionPointAtTool", tip.transform);
        Set(fuseTool, "_lookingAtGameObject", looking);
        Set(fuseTool, "_fuseConnectionPrefab", _fuseConnectionPrefab);
        Set(fuseTool, "_fuseConnectionTypes", _fuseTypes);
        Set(fuseTool, "_fuseToToolLineRenderer", fuseLine);
        Set(fuseTool, "_toolTipRenderer", tipRenderer);
        SetTips(fuseTool, "BeginConnectFuseTooltip", "CancelConnectFuseTooltip", "DetachConnectedFusesToolTip", "SwitchFuseTypeToolTip");

        // Spawn tool (shown by the inventory).
        var spawnGo = Obj("SpawnTool", holder, ToolX, ToolY, ToolZ);
        var spawnTip = Obj("SpawnToolTip", spawnGo, 0, 0, 0.3f);
        Mesh(spawnTip, "SpawnTip");
        // LaserPointer is added with no fields set.
        Add<LaserPointer>(spawnGo);
        var spawn = Add<SpawnTool>(spawnGo);
        Set(spawn, "_camera", camera);
        Set(spawn, "_spawnPlaceholderEffectMaterial", new Material("SpawnPlaceholder"));
        Set(spawn, "_toolTip", spawnTip);
        Set(spawn, "_defaultSpawnSound", "spawn");
        Set(spawn, "_freezeSpawnSound", "spawn_frozen");
        SetTips(spawn, "SpawnNormalToolTip", "SpawnFrozenToolTip");

        // Flashlight (always at hand in the GamePlay context).
        var flashlightToolGo = Obj("FlashlightTool", holder, -ToolX, ToolY, ToolZ);
        var flashlightGo = Obj("Flashlight", flashlightToolGo);
        Mesh(Obj("FlashlightModel", flashlightGo), "Flashlight");
        var light = Add<Light>(Obj("FlashlightLight", flashlightGo, 0, 0, 0.2f));
        var flashlightSwitch = Obj("FlashlightSwitch", flashlightGo, 0, 0.03f, 0);
        var flashlight = Add<Flashlight>(flashlightGo);
        Set(flashlight, "_light", light);
        Set(flashlight, "_switchOnSound", "flashlight_on");
        Set(flashlight, "_switchOffSound", "flashlight_off");
        Set(flashlight, "_switch", flashlightSwitch.transform);
        var flashlightTool = Add<FlashlightTool>(flashlightToolGo);
        Set(flashlightTool, "_flashlight", flashlight);
        SetTips(flashlightTool, "TurnOnToolTip", "TurnOffToolTip");

        // The action, spawn and flashlight tools are wired separately from the numbered slots.
        Set(toolsManager, "_actionTool", actionTool);
        Set(toolsManager, "_spawnerTool", spawn);
        Set(toolsManager, "_flashlightTool", flashlightTool);
        // The slot tools in order 1 to 4: hand, physics gun, torch and fuse connector.
        Set(toolsManager, "_toolItems", new BaseTool[] { hand, physics, ignite, fuseTool });

        // Slots 1, 2 and 4 are switched off only after all the wiring above. Slot 3, the spawn
        // tool and the flashlight stay active.
        handGo.SetActive(false);
        physicsGo.SetActive(false);
        fuseGo.SetActive(false);
        // This runs last so that every child created above, models included, ends up on
        // PlayerLayer.
        SetLayerRecursively(player, PlayerLayer);
    }
}
