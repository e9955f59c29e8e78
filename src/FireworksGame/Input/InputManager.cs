/*
 * Turns Unity Input System actions into values and events that gameplay code reads. The first
 * instance registers itself as the shared instance in Awake and creates the generated controls
 * object. Start subscribes callbacks that set held-state flags and raise UnityEvents, then
 * switches to the GamePlay context. SetContext enables or disables action maps and the cursor lock
 * for each context, then notifies listeners. Update samples axes and one-frame triggers,
 * FixedUpdate samples movement, and LateUpdate clears the canceled flags so each is visible only
 * within the frame it was set.
 */
using UnityEngine.Events;
using UnityEngine;
using System;
using UnityEngine.InputSystem;

namespace FireworksGame.Input
{
    public class InputManager : MonoBehaviour
    {
        /// <summary>
        /// Generated controls wrapper created in Awake. Start and SetContext dereference it, so it
        /// must exist before either runs.
        /// </summary>
        private DefaultControls _defaultControls;

        /// <summary>
        /// Holds the first instance that ran Awake. A later instance destroys its own GameObject
        /// instead of replacing this one.
        /// </summary>
        private static InputManager _instance;

        #region Properties

        /// <summary>
        /// Stays null until some InputManager's Awake has run.
        /// </summary>
        public static InputManager Instance 
        { 
            get
            {
                return _instance;
            }
        }

        public InputContext CurrentContext
        {
            get
            {
                return _currentInputContext;
            }
        }
        private InputContext _currentInputContext;

        public bool IsRunning { get; private set; }

        /// <summary>
        /// Update overwrites this each frame, so the starting value is seen only before the first
        /// Update.
        /// </summary>
        public Vector2 LookDelta { get; private set; } = new Vector2(.5f, .5f);
        /// <summary>
        /// Copied from GlobalSettings in Start and kept in sync through its change event.
        /// </summary>
        public float LookDeltaSensitivity { get; private set; }

        public Vector2 Movement { get; private set; } = Vector2.zero;

        public bool Jump { get; private set; }

        /// <summary>
        /// Pressed flags track held state: set by the performed callback, cleared by the canceled
        /// callback.
        /// </summary>
        public bool InteractActionPressed { get; private set; }
        /// <summary>
        /// Triggered flags come from the action's triggered value in Update, so they are true for
        /// one frame only.
        /// </summary>
        public bool InteractActionTriggered { get; private set; }
        /// <summary>
        /// Canceled flags are set by the cancel callback and reset in LateUpdate, giving a
        /// one-frame release signal.
        /// </summary>
        public bool InteractActionCanceled { get; private set; }

        public bool PrimaryActionPressed { get; private set; }
        public bool PrimaryActionTriggered { get; private set; }
        public bool PrimaryActionCanceled { get; private set; }

        public bool SecondaryActionPressed { get; private set; }
        public bool SecondaryActionTriggered { get; private set; }
        public bool ThirdActionPressed { get; private set; }
        public bool ThirdActionTriggered { get; private set; }
        public bool RotateActionPressed { get; private set; }
        
        public bool RotateSnapTriggered { get; private set; }
        public bool RotateSnapPressed { get; private set; }
        public bool RotateSnapCanceled { get; private set; }

        /// <summary>
        /// Read as a float each Update, so an analog binding can report partial values.
        /// </summary>
        public float Modifier { get; private set; }

        public Vector2 RotateAxisDelta { get; private set; } = Vector2.zero;

        public bool UIBackButtonTriggered { get; private set; }

        #endregion

        #region UnityEvents

        [HideInInspector]
        public UnityEvent OnHideUITriggered;

        [HideInInspector]
        public UnityEvent OnInventoryButtonTriggered;

        [HideInInspector]
        public UnityEvent OnToolMenuButtonStateChanged;

        [HideInInspector]
        public UnityEvent OnFlashlightToggled;

        #endregion

        // Events

        [HideInInspector]
        public Action<InputContext> OnInputContextChanged;

        private void Awake()
        {
            if (_instance != null && _instance != this)
            {
                Destroy(gameObject);
            }
            else
            {
                _instance = this;
            }

            _defaultControls = new DefaultControls();
        }

        /// <summary>
        /// Callbacks are attached here rather than in Awake, after the controls object exists. Only
        /// the actions that need held or release state get both performed and canceled handlers.
        /// </summary>
        private void Start()
        {
            _defaultControls.Player.Running.performed += _ =>
            {
                IsRunning = true;
            };

            _defaultControls.Player.Running.canceled += _ =>
            {
                IsRunning = false;
            };

            _defaultControls.Player.PrimaryAction.performed += _ =>
            {
                PrimaryActionPressed = true;
            };

            // Releasing clears the held flag and raises the one-frame canceled flag in the same
            // callback.
            _defaultControls.Player.PrimaryAction.canceled += _ =>
            {
                PrimaryActionPressed = false;
                PrimaryActionCanceled = true;
            };

            _defaultControls.Player.Interact.performed += _ =>
            {
                InteractActionPressed = true;
            };

            _defaultControls.Player.Interact.canceled += _ =>
            {
                InteractActionCanceled = true;
                InteractActionPressed = false;
            };

            _defaultControls.Player.SecondaryAction.performed += _ =>
            {
                SecondaryActionPressed = true;
            };
            _defaultControls.Player.SecondaryAction.canceled += _ =>
            {
                SecondaryActionPressed = false;
            };

            _defaultControls.Player.ThirdAction.performed += _ =>
            {
                ThirdActionPressed = true;
            };
            _defaultControls.Player.ThirdAction.canceled += _ =>
            {
                ThirdActionPressed = false;
            };

            _defaultControls.Player.RotateSnap.performed += _ =>
            {
                RotateSnapPressed = true;
            };

            _defaultControls.Player.RotateSnap.canceled += _ =>
            {
                RotateSnapPressed = false;
                RotateSnapCanceled = true;
            };

            _defaultControls.Player.Flashlight.performed += _ =>
            {
                OnFlashlightToggled?.Invoke();
            };

            _defaultControls.UI.HideHUD.performed += _ => 
            {
                OnHideUITriggered?.Invoke();
            };

            _defaultControls.Player.Inventory.performed += _ =>
            {
                OnInventoryButtonTriggered?.Invoke();
            };

            _defaultControls.Player.ToolMenu.performed += _ =>
            {
                OnToolMenuButtonStateChanged?.Invoke();
            };

            LookDeltaSensitivity = GlobalSettings.LookSensitivity;
            GlobalSettings.OnLookSensitivityChanged += (float newSens) =>
            {
                LookDeltaSensitivity = newSens;
                Debug.Log($"LookDeltaSensitivity changed to '{newSens}'");
            };

            // The action maps only become active once this call enables them.
            SetContext(InputContext.GamePlay);
        }

        /// <summary>
        /// Records the context, reconfigures which actions are live and whether the cursor is
        /// locked, then raises OnInputContextChanged.
        /// </summary>
        public void SetContext(InputContext context)
        {
            _currentInputContext = context;

            switch (_currentInputContext)
            {
                case InputContext.GamePlay:
                    _defaultControls.Player.Enable();
                    _defaultControls.UI.Enable();
                    SetCursorLocked(true);
                    break;
                // The menu turns off both maps entirely, so none of the polled properties change
                // until the context changes again.
                case InputContext.GameMenu:
                    _defaultControls.Player.Disable();
                    _defaultControls.UI.Disable();
                    SetCursorLocked(false);
                    break;
                // Both maps are disabled first, then only Movement and Inventory are re-enabled.
                // The player can still walk and close the inventory, but cannot look or use
                // actions.
                case InputContext.GameInventory:
                    _defaultControls.Player.Disable();
                    _defaultControls.UI.Disable();
                    _defaultControls.Player.Movement.Enable();
                    _defaultControls.Player.Inventory.Enable();
                    SetCursorLocked(false);
                    break;
                // Only these specific actions and the UI map are disabled. The rest of the Player
                // map keeps whatever state the previous context left it in. For example, coming
                // from GamePlay, Movement and PrimaryAction stay enabled.
                case InputContext.GameToolMenu:
                    _defaultControls.Player.Look.Disable();
                    _defaultControls.Player.Inventory.Disable();
                    _defaultControls.Player.Flashlight.Disable();
                    _defaultControls.UI.Disable();
                    SetCursorLocked(false);
                    break;
                default:
                    // An unrecognised value changes no actions or cursor state, yet listeners
                    // below are still notified.
                    Debug.LogError($"Unknown InputContext: '{_currentInputContext}'");
                    break;
            }

            // Raised after the maps are reconfigured, so listeners see the new action state.
            OnInputContextChanged?.Invoke(context);
        }

        private void SetCursorLocked(bool isLocked)
        {
            // A locked cursor is also hidden, and an unlocked one is shown.
            Cursor.lockState = (isLocked) ? CursorLockMode.Locked : CursorLockMode.None;
            Cursor.visible = !isLocked;
        }

        private void FixedUpdate()
        {
            // Sampled per physics step, so FixedUpdate consumers read a value refreshed at their
            // own rate.
            Movement = _defaultControls.Player.Movement.ReadValue<Vector2>();
        }

        private void Update()
        {
            // Raw look input is scaled by sensitivity. For example, (2, -1) at sensitivity 0.5
            // gives (1, -0.5).
            LookDelta = _defaultControls.Player.Look.ReadValue<Vector2>() * LookDeltaSensitivity;
            RotateAxisDelta = _defaultControls.Player.RotateAxis.ReadValue<Vector2>();
            // triggered is true only in the frame the action fired, so these reset automatically
            // on the next Update.
            Jump = _defaultControls.Player.Jump.triggered;
            InteractActionTriggered = _defaultControls.Player.Interact.triggered;
            PrimaryActionTriggered = _defaultControls.Player.PrimaryAction.triggered;
            SecondaryActionTriggered = _defaultControls.Player.SecondaryAction.triggered;
            ThirdActionTriggered = _defaultControls.Player.ThirdAction.triggered;
            RotateSnapTriggered = _defaultControls.Player.RotateSnap.triggered;
            Modifier = _defaultControls.Player.Modifier.ReadValue<float>();
            UIBackButtonTriggered = _defaultControls.UI.Back.triggered;
        }

        /// <summary>
        /// Runs after all Update calls, so every script has had a chance to read the canceled flags
        /// this frame before they are cleared.
        /// </summary>
        private void LateUpdate()
        {
            RotateSnapCanceled = false;
            PrimaryActionCanceled = false;
            InteractActionCanceled = false;
        }
    }
}
