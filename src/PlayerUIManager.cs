/*
 * Drives the player HUD. It shows the name of the object being looked at, toggles the HUD
 * canvases, the inventory and the tool menu, and keeps the InputManager context in step with
 * whichever menu is open. Input events, messenger messages and Doozy game-event messages reach it
 * through listeners registered in Start. Each toggle switches the input context, sends a Doozy
 * show or hide event, and shows or hides both toggle tooltips together, so those tooltips
 * disappear while the inventory or tool menu is open.
 */
using Doozy.Engine.UI;
using FireworksGame.Input;
using TMPro;
using UnityEngine;

public class PlayerUIManager : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI _interactableInfoLabel;

    [SerializeField]
    private UIView _interactableInfoView;

    [SerializeField]
    private Canvas[] _hudCanvases;

    [Header("Tooltips")]
    public TooltipMetadata ToolMenuToggleToolTip;

    public TooltipMetadata InventoryToggleToolTip;

    #region Types

    /// <summary>
    /// The in-game menu ids are only listened for in this class, while the inventory and tool menu
    /// ids are only sent.
    /// </summary>
    public abstract class EventIds
    {
        public const string ShowIngameMenu = "ShowIngameMenuId";

        public const string HideIngameMenu = "HideIngameMenuId";

        public const string ShowInventory = "ShowInventory";

        public const string HideInventory = "HideInventory";

        public const string ShowToolMenu = "ShowToolMenu";

        public const string HideToolMenu = "HideToolMenu";
    }

    #endregion Types

    /// <summary>
    /// Starts true because the canvases begin shown. Each hide-UI press flips it and applies the
    /// new value to every canvas.
    /// </summary>
    private bool _isHudShown = true;

    private Player _player;

    private void Awake()
    {
        _player = FindObjectOfType<Player>();
        if (_player == null)
        {
            Debug.LogError("Unable to find Player something is wrong");
        }

        if (_interactableInfoLabel == null)
        {
            Debug.LogError("InteractableInfoLabel cannot be null");
        }

        // The label and view start hidden until a look-at message reports an object.
        _interactableInfoLabel.gameObject.SetActive(false);
        _interactableInfoView.Hide(true);
    }

    private void Start()
    {
        // The look-at message carries the object being looked at. A null ObjectInfo hides both the
        // label and the view.
        Messenger.AddListener<MessengerEventObjectInfo>("PlayerLookAtObject", UpdateInteractableInfoUI);
        Messenger.AddListener("ToggleInventory", () => ToggleInventory());

        // Opening and closing the in-game menu switch input to the menu context and back to
        // gameplay.
        Doozy.Engine.Message.AddListener<Doozy.Engine.GameEventMessage>(EventIds.HideIngameMenu, callback => { InputManager.Instance.SetContext(InputContext.GamePlay); });
        Doozy.Engine.Message.AddListener<Doozy.Engine.GameEventMessage>(EventIds.ShowIngameMenu, callback => { InputManager.Instance.SetContext(InputContext.GameMenu); });

        InputManager.Instance.OnHideUITriggered.AddListener(() =>
        {
            // With no canvases assigned, the press is ignored and _isHudShown is left unchanged.
            if (_hudCanvases != null)
            {
                _isHudShown = !_isHudShown;
                foreach (var canvase in _hudCanvases)
                {
                    canvase.gameObject.SetActive(_isHudShown);
                }
            }
        });

        InputManager.Instance.OnInventoryButtonTriggered.AddListener(() =>
        {
            ToggleInventory();
        });

        InputManager.Instance.OnToolMenuButtonStateChanged.AddListener(() =>
        {
            ToggleToolsMenu();
        });

        // The toggles below hide these tooltips while a menu is open and show them again on
        // closing.
        ToolMenuToggleToolTip.Show();
        InventoryToggleToolTip.Show();
    }

    private void ToggleToolsMenu()
    {
        // Opens only from GamePlay. From any other context, including the inventory or the in-game
        // menu, a press returns to GamePlay and sends HideToolMenu.
        if (InputManager.Instance.CurrentContext == InputContext.GamePlay)
        {
            InputManager.Instance.SetContext(InputContext.GameToolMenu);
            Doozy.Engine.GameEventMessage.SendEvent(EventIds.ShowToolMenu);
            ToolMenuToggleToolTip.Hide();
            InventoryToggleToolTip.Hide();
        }
        else
        {
            InputManager.Instance.SetContext(InputContext.GamePlay);
            Doozy.Engine.GameEventMessage.SendEvent(EventIds.HideToolMenu);
            ToolMenuToggleToolTip.Show();
            InventoryToggleToolTip.Show();
        }
    }

    private void ToggleInventory()
    {
        // Closes only when the inventory is the current context. From any other context, such as
        // the tool menu, it opens the inventory and replaces that context without sending
        // HideToolMenu.
        if (InputManager.Instance.CurrentContext == InputContext.GameInventory)
        {
            InputManager.Instance.SetContext(InputContext.GamePlay);
            Doozy.Engine.GameEventMessage.SendEvent(EventIds.HideInventory);
            ToolMenuToggleToolTip.Show();
            InventoryToggleToolTip.Show();
        }
        else
        {
            InputManager.Instance.SetContext(InputContext.GameInventory);
            Doozy.Engine.GameEventMessage.SendEvent(EventIds.ShowInventory);
            ToolMenuToggleToolTip.Hide();
            InventoryToggleToolTip.Hide();
        }
    }

    private void UpdateInteractableInfoLabel(MessengerEventObjectInfo eventArgs)
    {
        if (_interactableInfoLabel == null)
        {
            return;
        }

        // A null ObjectInfo means nothing is looked at, so the label is hidden. Otherwise the
        // label shows the object's Name.
        if (eventArgs.ObjectInfo != null)
        {
            _interactableInfoLabel.gameObject.SetActive(true);
            _interactableInfoLabel.text = eventArgs.ObjectInfo.Name;
        }
        else
        {
            _interactableInfoLabel.gameObject.SetActive(false);
        }
    }

    private void UpdateInteractableInfoView(MessengerEventObjectInfo eventArgs)
    {
        if (eventArgs.ObjectInfo != null)
        {
            // Shown and hidden without animation, so the view follows the look target at once.
            _interactableInfoView.Show(animate: false);
        }
        else
        {
            _interactableInfoView.Hide(animate: false);
        }
    }

    /// <summary>
    /// Updates the label and the view from the same message, so the two stay in step.
    /// </summary>
    private void UpdateInteractableInfoUI(MessengerEventObjectInfo eventArgs)
    {
        UpdateInteractableInfoLabel(eventArgs);
        UpdateInteractableInfoView(eventArgs);
    }
}
