/*
 * Spins the object around a local axis. The speed, in degrees per second, is drawn once in Awake
 * from 2.5 to 7.5, so each instance turns at its own rate.
 */
using UnityEngine;

public class MillRotationBehavior : MonoBehaviour {

	private float _rotationSpeed = 5f;
	[SerializeField] private Vector3 _rotateAxis = new Vector3(0, 0, -1);

	private void Awake() {
		_rotationSpeed = Random.Range(_rotationSpeed * 0.5f, _rotationSpeed * 1.5f);
	}

	private void Update() {
		transform.Rotate(_rotateAxis, _rotationSpeed * Time.deltaTime, Space.Self);
	}
}
