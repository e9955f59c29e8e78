/*
 * Lets the player pick up, drop and throw rigidbodies through ObjectPickup, switching the action
 * tool off via ToolsManager while something is held. The target comes from LookingAtGameObject
 * events. Releasing the primary action with empty hands picks the target up; while holding,
 * keeping the primary action pressed builds throw force and releasing it throws; the secondary
 * action drops.
 */
using FireworksGame.Input;
using UnityEngine;
using UnityEngine.Events;

public class HandTool : BaseTool
{
    [SerializeField] private ToolsManager _toolsManager;
    [SerializeField] private LookingAtGameObject _lookingAtGameObject;
    [HideInInspector] public UnityEvent OnPickedUpObject;
    [HideInInspector] public UnityEvent OnDroppedObject;

    public bool IsHoldingObject => _objectPickup.IsHoldingObject;

    ObjectPickup _objectPickup;
    /// <summary>
    /// Rigidbody mass limit; heavier bodies are refused with a log message.
    /// </summary>
    private float _maxPickupWeight = 20;
    private GameObject _currentLookingAtGameObject;

    private void Awake()
    {
        if(_lookingAtGameObject == null)
        {
            Debug.LogError($"{nameof(HandTool)}: Missing '{typeof(LookingAtGameObject)}'!");
            // Missing references disable the component so Update does not run against them.
            enabled = false;
        }

        _objectPickup = GetComponent<ObjectPickup>();
        if(_objectPickup == null)
        {
            Debug.LogError($"{nameof(HandTool)}: Missing '{typeof(ObjectPickup)}'!");
            enabled = false;
        }

        if(_toolsManager == null)
        {
            Debug.LogError($"{nameof(HandTool)}: Missing '{typeof(ToolsManager)}'!");
            enabled = false;
        }
    }

    private void Start()
    {
        // Relays ObjectPickup's own drop event, so drops from any path reach OnDroppedObject
        // listeners; OnPickedUpObject is raised in TryPickUpObject.
        _objectPickup.OnDroppedObject.AddListener(() => OnDroppedObject.Invoke());
    }

    private void OnEnable()
    {
		_lookingAtGameObject.OnLookingAtGameObjectChanged.AddListener(OnLookingAtGameObjectChanged);
		// Catches up with a target already in view when enabled, for which no change event would
		// fire.
		if(_lookingAtGameObject.CurrentLookingAtGameObject != null)
        {
            OnLookingAtGameObjectChanged(_lookingAtGameObject.CurrentLookingAtGameObject);
        }
	}

    private void OnDisable()
    {
        // Disabling the hand never leaves an object held, and it restores the action tool.
        TryDropObject();

        _lookingAtGameObject.OnLookingAtGameObjectChanged.RemoveListener(OnLookingAtGameObjectChanged);
    }

    private void OnLookingAtGameObjectChanged(GameObject lookingAtObject)
    {
        if (lookingAtObject != null)
        {
            _currentLookingAtGameObject = lookingAtObject;
        }
        else
        {
            _currentLookingAtGameObject = null;
        }
    }

    private void Update()
    {
        if(InputManager.Instance.PrimaryActionCanceled && !_objectPickup.IsHoldingObject)
        {
            TryPickUpObject();
            // Skips the throw checks below for this frame, so the release that did a pickup cannot
            // also throw.
            return;
        }
        else if(InputManager.Instance.SecondaryActionTriggered && _objectPickup.IsHoldingObject)
        {
            TryDropObject();
        }

        // Throw
        if(InputManager.Instance.PrimaryActionPressed && _objectPickup.IsHoldingObject)
        {
            // Force grows each frame the primary action reads as pressed while holding.
            _objectPickup.IncreaseThrowingForce();
        }
        if(InputManager.Instance.PrimaryActionCanceled && _objectPickup.IsHoldingObject)
        {
            TryThrowObject();
        }
    }

    private void TryPickUpObject()
    {
        // Needs an object in view, empty hands and reach as judged by ObjectPickup.
        if (_currentLookingAtGameObject != null && !_objectPickup.IsHoldingObject && _objectPickup.IsObjectWithinReach(_currentLookingAtGameObject.transform))
        {
            var lookAtRigidbody = _currentLookingAtGameObject.GetComponent<Rigidbody>();
            if(lookAtRigidbody != null && lookAtRigidbody.mass <= _maxPickupWeight)
            {
                _objectPickup.Pickup(lookAtRigidbody);
                OnPickedUpObject.Invoke();

                // The action tool stays off while holding; TryDropObject and TryThrowObject turn
                // it back on.
                _toolsManager.DisableActionTool();
            }
            else
            {
                Debug.Log("Cannot pickup");
            }
        }
    }

    private void TryDropObject()
    {
        if (_objectPickup != null && _objectPickup.IsHoldingObject)
        {
            _objectPickup.Drop();
        }

        // Runs even when nothing was held, as when called from OnDisable.
        _toolsManager.EnableActionTool();
    }

    private void TryThrowObject()
    {
        _objectPickup.Throw();
        _toolsManager.EnableActionTool();
    }
}
