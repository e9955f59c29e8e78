using UnityEngine;

/// <summary>
/// Holds a body at the pointer, _distance in front of this transform and turned as it is, by
/// driving its velocity each physics step, so the body carries the pointer's motion.
/// </summary>
public class LaserPointer : MonoBehaviour
{
    [SerializeField] private float _distance = 2f;

    private Rigidbody _grabbedRigidbody;
    private bool _grabbedRigidbodyWasKinematic;
    private bool _grabbedRigidbodyWasUsingGravity;

    public void Grab(GameObject target)
    {
        Drop();

        _grabbedRigidbody = target.GetComponent<Rigidbody>();
        if (_grabbedRigidbody == null)
        {
            Debug.LogError($"LaserPointer: '{target.name}' has no Rigidbody to hold", this);
            return;
        }

        // Restored on Drop.
        _grabbedRigidbodyWasKinematic = _grabbedRigidbody.isKinematic;
        _grabbedRigidbodyWasUsingGravity = _grabbedRigidbody.useGravity;

        _grabbedRigidbody.isKinematic = false;
        _grabbedRigidbody.useGravity = false;
    }

    public void Drop()
    {
        if (_grabbedRigidbody != null)
        {
            _grabbedRigidbody.isKinematic = _grabbedRigidbodyWasKinematic;
            _grabbedRigidbody.useGravity = _grabbedRigidbodyWasUsingGravity;
        }

        _grabbedRigidbody = null;
    }

    private void FixedUpdate()
    {
        // The held body may have been destroyed.
        if (_grabbedRigidbody == null)
        {
            return;
        }

        // The velocity that reaches the pointer in one physics step.
        var pointerPosition = transform.position + transform.forward * _distance;
        _grabbedRigidbody.velocity = (pointerPosition - _grabbedRigidbody.position) / Time.fixedDeltaTime;
        _grabbedRigidbody.angularVelocity = Vector3.zero;
        _grabbedRigidbody.MoveRotation(transform.rotation);
    }
}
