/*
 * Forwards PlayerLockRotationRequest messages to the first-person controller, so its LockRotation
 * follows the physics tool's rotation mode.
 */
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;

public class PhysicsToolFPControllerBridge : MonoBehaviour
{
    [SerializeField] private FirstPersonController _fpsController;
    
    private void Start()
    {
        if (_fpsController == null)
        {
            Debug.LogError("PhysicsToolFPControllerBridge is missing FirstPersonController", this);
            return;
        }
        
        // The listener is only registered when a controller is assigned.
        Messenger.AddListener<MessengerEventBool>("PlayerLockRotationRequest", OnLockRotationRequest);
    }
    
    private void OnLockRotationRequest(MessengerEventBool args)
    {
        _fpsController.LockRotation = args.Value;
    }
}
