/*
 * Lets wheel colliders drive the car physics and makes the visible wheel meshes follow them. Start
 * moves the rigidbody's centre of mass to a marker transform. Each frame, Update copies every
 * collider's world pose onto its matching wheel transform.
 */
using UnityEngine;

public class CarBehavior : MonoBehaviour {

	[Header("General")]
	[SerializeField] private Transform _centerOfMass;

	[Header("Wheel Transforms")]
	[SerializeField] private Transform _wheelTransformFrontLeft;
	[SerializeField] private Transform _wheelTransformFrontRight;
	[SerializeField] private Transform _wheelTransformRearLeft;
	[SerializeField] private Transform _wheelTransformRearRight;

	[Header("Wheel Colliders")]
	[SerializeField] private WheelCollider _wheelColliderFrontLeft;
	[SerializeField] private WheelCollider _wheelColliderFrontRight;
	[SerializeField] private WheelCollider _wheelColliderRearLeft;
	[SerializeField] private WheelCollider _wheelColliderRearRight;

	private Rigidbody _rigidbody;

	/// <summary>
	/// These are reused as the out targets of GetWorldPose, so no new locals are needed on each
	/// call.
	/// </summary>
	private Vector3 _wheelPositionHolder = Vector3.zero;
	private Quaternion _wheelQuaternionHolder = Quaternion.identity;

	private void Start() {
		_rigidbody = GetComponent<Rigidbody>();

		if(_rigidbody == null) {
			Debug.LogError("Missing rigidbody", this);
		}

		// Rigidbody.centerOfMass is measured in the body's local space, so the marker's
		// localPosition is used rather than its world position.
		_rigidbody.centerOfMass = _centerOfMass.localPosition;
	}

	private void Update() {
		UpdateWheel(_wheelColliderFrontLeft, _wheelTransformFrontLeft);
		UpdateWheel(_wheelColliderFrontRight, _wheelTransformFrontRight);
		UpdateWheel(_wheelColliderRearLeft, _wheelTransformRearLeft);
		UpdateWheel(_wheelColliderRearRight, _wheelTransformRearRight);
	}

	private void UpdateWheel(WheelCollider wheelCollider, Transform wheelTransform) {
		// GetWorldPose includes suspension travel, steering and spin, so the mesh matches the
		// simulated wheel exactly.
		wheelCollider.GetWorldPose(out _wheelPositionHolder, out _wheelQuaternionHolder);
		wheelTransform.position = _wheelPositionHolder;
		wheelTransform.rotation = _wheelQuaternionHolder;
	}
}
