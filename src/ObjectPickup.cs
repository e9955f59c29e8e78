/*
 * Holds a rigidbody at a point in front of the camera by driving it with physics. Pickup saves the
 * body's settings, turns gravity off and freezes rotation. FixedUpdate steers the body toward the
 * hold point and turns it with the player. Throw adds an impulse along the camera's view and then
 * calls Drop, which restores the saved settings and fires OnDroppedObject.
 */
using UnityEngine;
using UnityEngine.Events;

public class ObjectPickup : MonoBehaviour
{
    public bool IsHoldingObject { get; internal set; }

    [SerializeField]
    private Camera _camera;
    [SerializeField]
    private Transform _playerTransform;
    [SerializeField]
    private float _rotationSpeed = 5.0f;

    /// <summary>
    /// The hold point sits 2.5 units ahead of the camera's view centre. _maxHoldDistance limits
    /// both how far away an object can be picked up and how far a held object may stray.
    /// </summary>
    private float _holdingDistanceFromCamera = 2.5f;
    private float _defaultThrowingForce = 5.0f;
    private float _throwingForceIncreaseSpeed = 50.0f;
    private float _maxThrowingForce = 40.0f;
    private float _maxHoldDistance = 5f;

    private float _currentThrowingForce;

    private Rigidbody _grabbedRigidbody;
    private bool _grabbedRigidbodyWasKinematic;
    private bool _grabbedRigidbodyWasUsingGravity;
    private RigidbodyInterpolation _grabbedRigidbodyInitialInterpolationSetting;
    private Quaternion _grabbedRigidbodyRotationDifference;

    [HideInInspector]
    public UnityEvent OnDroppedObject;

    private void FixedUpdate()
    {
        // This runs before moving so a destroyed object is released instead of being dereferenced.
        ValidateIsHoldingObject();

        if (IsHoldingObject)
        {
            UpdatePickedUpObject();
        }
    }

    private void ValidateIsHoldingObject()
    {
        // The held object could for instance have been destroyed
        if (IsHoldingObject && _grabbedRigidbody == null)
        {
            Drop();
        }
    }

    private void UpdatePickedUpObject()
    {
        var desiredMoveLocation = GetPickupWorldPosition();
        var diffVector = (desiredMoveLocation - _grabbedRigidbody.transform.position);
        // This is the velocity that would close the gap in one physics step, plus 20 percent. For
        // example, a 0.1 gap with a 0.02 step gives 5, scaled to 6.
        Vector3 desiredVelocity = (diffVector / Time.fixedDeltaTime) * 1.2f;

        // Velocity is zeroed first so the VelocityChange force below sets the velocity rather than
        // adding to it.
        _grabbedRigidbody.velocity = Vector3.zero;

        // If we are too far away from the hold position, drop the grabbed object
        var distanceFromHoldPostion = Vector3.Distance(desiredMoveLocation, _grabbedRigidbody.transform.position);
        // If the object is blocked or knocked more than 5 units from the hold point, it is
        // released.
        if (distanceFromHoldPostion > _maxHoldDistance)
        {
            Drop();
            return;
        }
        else
        {
            _grabbedRigidbody.AddForce(desiredVelocity, ForceMode.VelocityChange);
        }

        // The stored offset is applied to the player's current rotation, so turning the player
        // carries the object's orientation with it.
        var desiredRotation = _playerTransform.rotation * _grabbedRigidbodyRotationDifference;
        _grabbedRigidbodyRotationDifference = Quaternion.Inverse(_playerTransform.rotation) * desiredRotation;
        _grabbedRigidbody.angularVelocity = Vector3.zero;
        // Each step covers fixedDeltaTime × _rotationSpeed of the remaining angle; with 0.02 × 5,
        // that is 10 percent per step.
        _grabbedRigidbody.MoveRotation(Quaternion.Lerp(_grabbedRigidbody.rotation, desiredRotation, Time.fixedDeltaTime * _rotationSpeed));
    }

    public void Pickup(Rigidbody lookingAtRigidbody)
    {
        // Reach is measured from the hold point in front of the camera, not from the player.
        if (!IsObjectWithinReach(lookingAtRigidbody.transform))
        {
            Debug.Log("Cannot pickup '" + lookingAtRigidbody.name + "' too far away sadly");
            return;
        }

        IsHoldingObject = true;

        _grabbedRigidbody = lookingAtRigidbody;
        _grabbedRigidbodyWasKinematic = _grabbedRigidbody.isKinematic;
        _grabbedRigidbodyInitialInterpolationSetting = _grabbedRigidbody.interpolation;
        _grabbedRigidbodyWasUsingGravity = _grabbedRigidbody.useGravity;
        // Stores the object's rotation relative to the player, for use in UpdatePickedUpObject.
        _grabbedRigidbodyRotationDifference = Quaternion.Inverse(_playerTransform.rotation) * _grabbedRigidbody.rotation;

        _grabbedRigidbody.useGravity = false;
        // Frozen rotation keeps collisions from spinning the object; it is turned only by
        // MoveRotation.
        _grabbedRigidbody.freezeRotation = true;
        _grabbedRigidbody.isKinematic = false;
        _grabbedRigidbody.interpolation = RigidbodyInterpolation.Interpolate;
        // The throw charge restarts at the default with each pickup.
        _currentThrowingForce = _defaultThrowingForce;

        TryPlayPickupSound();
    }

    public bool IsObjectWithinReach(Transform target)
    {
        return Vector3.Distance(GetPickupWorldPosition(), target.position) < _maxHoldDistance;
    }

    private Vector3 GetPickupWorldPosition()
    {
        return _camera.ViewportToWorldPoint(Vector3.one * 0.5f) + _camera.transform.forward * _holdingDistanceFromCamera;
    }

    private void TryPlayPickupSound()
    {
        var pickupSound = _grabbedRigidbody.GetComponent<ImpactSoundEffect>();
        if (pickupSound != null)
        {
            pickupSound.PlaySingleImpactSound();
        }
    }

    public void IncreaseThrowingForce()
    {
        // Charges at 50 per second, clamped between 5 and 40; starting from 5, the maximum is
        // reached after 0.7 seconds of calls.
        float newThrowForce = _currentThrowingForce + _throwingForceIncreaseSpeed * Time.deltaTime;
        _currentThrowingForce = Mathf.Clamp(newThrowForce, _defaultThrowingForce, _maxThrowingForce);
    }

    public void Throw()
    {
        if (_grabbedRigidbody != null)
        {
            // The impulse scales with half the mass, so the velocity gained is half the charge
            // whatever the mass; the default of 5 adds 2.5 along the view.
            _grabbedRigidbody.AddForce(_camera.transform.forward * (_currentThrowingForce * (_grabbedRigidbody.mass * 0.5f)), ForceMode.Impulse);
            Drop();
        }
    }

    public void Drop()
    {
        // The flag is cleared before the null check, so Drop also resets state when the body is
        // already gone.
        IsHoldingObject = false;

        if (_grabbedRigidbody != null)
        {
            _grabbedRigidbody.useGravity = _grabbedRigidbodyWasUsingGravity;
            _grabbedRigidbody.freezeRotation = false;
            _grabbedRigidbody.isKinematic = false;
            _grabbedRigidbody.interpolation = _grabbedRigidbodyInitialInterpolationSetting;
            _grabbedRigidbody = null;
        }

        // This fires on every Drop call, even when nothing was being held.
        OnDroppedObject.Invoke();
    }
}
