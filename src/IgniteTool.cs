/*
 * Drives a TorchTool from player input. The torch burns while the primary action is held and shuts
 * off on release. Its target is set to the looked-at object only when that object has an
 * IIgniteable component, which also toggles the ignite tooltip.
 */
using FireworksGame.Input;
using UnityEngine;

public class IgniteTool : BaseTool
{
    [SerializeField] private TorchTool _activeTorchTool;
    [SerializeField] private LookingAtGameObject _lookingAtGameObject;

    [Header("Tooltips")]
    public TooltipMetadata IgniteToolTip;

    private void Awake()
    {
        if (_activeTorchTool == null)
        {
            Debug.LogError("Missing a torch - can't lit anything!", this);
        }

        if (_lookingAtGameObject == null)
        {
            Debug.LogError("Missing a LookingAtGameObject", this);
        }
    }

    private void OnEnable()
    {
        _lookingAtGameObject.OnLookingAtGameObjectChanged.AddListener(OnLookingAtGameObjectChanged);

        // Applies a target already in view on enable, since no change event would fire for it.
        if (_lookingAtGameObject.CurrentLookingAtGameObject != null)
        {
            OnLookingAtGameObjectChanged(_lookingAtGameObject.CurrentLookingAtGameObject);
        }
        PlayEquipAnimation();
    }

    private void OnDisable()
    {
        _lookingAtGameObject.OnLookingAtGameObjectChanged.RemoveListener(OnLookingAtGameObjectChanged);

        IgniteToolTip.Hide();
    }

    private void OnLookingAtGameObjectChanged(GameObject lookAtGameObject)
    {
        // Objects without IIgniteable clear the target, so the torch returns to rest instead of
        // following them.
        if (lookAtGameObject != null && lookAtGameObject.GetComponent<IIgniteable>() != null)
        {
            _activeTorchTool.SetTarget(lookAtGameObject.transform);
            IgniteToolTip.Show();
        }
        else
        {
            _activeTorchTool.SetTarget(null);
            IgniteToolTip.Hide();
        }
    }

    private void Update()
    {
        // Toggle on
        if (InputManager.Instance.PrimaryActionPressed && !_activeTorchTool.IsTurnedOn)
        {
            // The IsTurnedOn checks make TurnOn and TurnOff run once per press and release rather
            // than every frame.
            _activeTorchTool.TurnOn();
        }
        // Toggle off
        else if (!InputManager.Instance.PrimaryActionPressed && _activeTorchTool.IsTurnedOn)
        {
            _activeTorchTool.TurnOff();
        }
    }
}
