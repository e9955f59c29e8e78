// The game's input actions, as the engine's action-asset generator would emit them (compact): maps Player and UI.
using UnityEngine.InputSystem;

/// <summary>
/// Both maps are built when this class is created. Nothing reads input until Enable is called on a
/// map.
/// </summary>
public class DefaultControls
{
    public PlayerActions Player { get; } = new PlayerActions();
    public UIActions UI { get; } = new UIActions();

    public class PlayerActions
    {
        /// <summary>
        /// Each map is private to its wrapper class and can only be switched on or off as a whole.
        /// </summary>
        readonly InputActionMap m_Map = new InputActionMap();
        public InputAction Movement { get; }
        public InputAction Look { get; }
        public InputAction Running { get; }
        public InputAction Jump { get; }
        public InputAction PrimaryAction { get; }
        public InputAction SecondaryAction { get; }
        public InputAction ThirdAction { get; }
        public InputAction Interact { get; }
        public InputAction RotateSnap { get; }
        public InputAction RotateAxis { get; }
        public InputAction Modifier { get; }
        public InputAction Flashlight { get; }
        public InputAction Inventory { get; }
        public InputAction ToolMenu { get; }

        /// <summary>
        /// Each action gets one binding. Value actions carry a value such as a delta or a scroll
        /// amount, and Button actions carry presses.
        /// </summary>
        public PlayerActions()
        {
            Movement = m_Map.AddAction("Movement", InputActionType.Value, "<Keyboard>/wasd");
            // Look and RotateAxis are both bound to the mouse delta, so every mouse movement feeds
            // both.
            Look = m_Map.AddAction("Look", InputActionType.Value, "<Mouse>/delta");
            Running = m_Map.AddAction("Running", InputActionType.Button, "<Keyboard>/leftShift");
            Jump = m_Map.AddAction("Jump", InputActionType.Button, "<Keyboard>/space");
            PrimaryAction = m_Map.AddAction("PrimaryAction", InputActionType.Button, "<Mouse>/leftButton");
            SecondaryAction = m_Map.AddAction("SecondaryAction", InputActionType.Button, "<Mouse>/rightButton");
            ThirdAction = m_Map.AddAction("ThirdAction", InputActionType.Button, "<Mouse>/middleButton");
            Interact = m_Map.AddAction("Interact", InputActionType.Button, "<Keyboard>/e");
            RotateSnap = m_Map.AddAction("RotateSnap", InputActionType.Button, "<Keyboard>/leftCtrl");
            RotateAxis = m_Map.AddAction("RotateAxis", InputActionType.Value, "<Mouse>/delta");
            // Only the vertical scroll axis is read.
            Modifier = m_Map.AddAction("Modifier", InputActionType.Value, "<Mouse>/scroll/y");
            Flashlight = m_Map.AddAction("Flashlight", InputActionType.Button, "<Keyboard>/f");
            Inventory = m_Map.AddAction("Inventory", InputActionType.Button, "<Keyboard>/i");
            ToolMenu = m_Map.AddAction("ToolMenu", InputActionType.Button, "<Keyboard>/tab");
        }

        /// <summary>
        /// Enables every action in the map at once. Disable does the same in reverse.
        /// </summary>
        public void Enable() => m_Map.Enable();
        public void Disable() => m_Map.Disable();
    }

    public class UIActions
    {
        readonly InputActionMap m_Map = new InputActionMap();
        public InputAction HideHUD { get; }
        public InputAction Back { get; }

        /// <summary>
        /// The UI map is separate from Player, so HideHUD and Back can be on while the Player map
        /// is off.
        /// </summary>
        public UIActions()
        {
            HideHUD = m_Map.AddAction("HideHUD", InputActionType.Button, "<Keyboard>/h");
            Back = m_Map.AddAction("Back", InputActionType.Button, "<Keyboard>/escape");
        }

        public void Enable() => m_Map.Enable();
        public void Disable() => m_Map.Disable();
    }
}
