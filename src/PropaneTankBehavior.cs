/*
 * A propane tank that collects ignition until a threshold runs out, then launches. It frees the
 * rigidbody and may fire its thruster until the thrust ends. Then it freezes, hides the model
 * after a short random delay and explodes. After the explosion finishes, it destroys itself.
 */
using FireworksGame;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class PropaneTankBehavior : MonoBehaviour, IIgniteable {

	[Header("General")]
	[SerializeField] private Transform _igitionPosition;
	[SerializeField] private GameObject _model;
	[SerializeField] private Thruster _thruster;
	[SerializeField] private ExplosionBehavior _explosion;

	[Header("Propane Settings")]
	[SerializeField] private float _ignitionThreshold = 5000;
	/// <summary>
	/// The overshoot limit: ignition that drives the remaining threshold below -500 skips the
	/// thruster, except on a random 20% chance.
	/// </summary>
	private float _ignitionThresholdForExplosion = -500;

	private Rigidbody _rigidbody;
	private bool _isIgnited;

	private void Awake() {
		if (_igitionPosition == null) {
			Debug.LogError("Missing Ignition position", this);
		}

		if (_thruster == null) {
			Debug.LogError("Missing Thruster - this is not gonna fly!", this);
		}

		if (_explosion == null) {
			Debug.LogError("Missing IExplosion", this);
		}

		_rigidbody = GetComponent<Rigidbody>();
		if (_rigidbody == null) {
			Debug.LogError("Missing Rigidbody", this);
		}
	}

	private void Start() {
		// This runs in Start so the rigidbody fetched in Awake is ready to hand to the thruster.
		_thruster.Setup(_rigidbody);
	}

	public void Ignite(float ignitionForce) {

		if (!_isIgnited) {
			// The threshold field is used up as the remaining amount. Starting at 5000, a single
			// 5300 leaves -300 and ignites.
			_ignitionThreshold -= ignitionForce;

			if (_ignitionThreshold < 0) {
				_isIgnited = true;
				StartCoroutine(LaunchInternal());
			}
		}
	}

	private IEnumerator LaunchInternal() {

		_rigidbody.isKinematic = false;
		_rigidbody.useGravity = true;

		// At -300 the tank thrusts because -300 > -500. At float.MaxValue ignition the tank only
		// thrusts if Random.Range returns 0.8 or more.
		if (_ignitionThreshold > _ignitionThresholdForExplosion || Random.Range(0f, 1f) >= 0.8f) {
			_thruster.TurnOn();

			yield return new WaitWhile(() => _thruster.IsThrusting);
		}

		// The tank is frozen so it explodes where the thrust ended.
		_rigidbody.isKinematic = true;

		yield return new WaitForSeconds(Random.Range(0f, 0.4f));
		_model.SetActive(false);
		_explosion.Explode();

		yield return new WaitWhile(() => _explosion.IsExploding);

		Destroy(gameObject);
	}

	public Transform IgnitePositionTransform => _igitionPosition;
}
