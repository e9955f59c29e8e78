/*
 * Turns an object into something that burns. ApplyFireForce adds to a heat amount, and Update
 * cools it every second. The amount then sets how many fires should be burning. Fires come from
 * the object pool and are parented to random fire positions. When the target drops, the newest
 * fires are put out and returned to the pool. Once the amount reaches zero the component disables
 * itself, and the next ApplyFireForce turns it back on.
 */
using DestroyIt;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FlammableBehavior : MonoBehaviour, IFlammable {

	[Header("Flammable Settings")]
	[SerializeField, Tooltip("If more than this threshold of force is applied, this will burst into fire. If below fire will be put out.")] private float _flammableThreshold = 1000f;
	[SerializeField, Tooltip("This is the amount, per second, the flammable object till cool down.")] private float _flammableCooldownPerSecond = 50;

	[SerializeField] private Transform[] _potentialFirePositions;
	[SerializeField] private FireBehavior _firePrefab;
	[SerializeField] private FireBehavior _largeFirePrefab;

	private float _maxFlammableAmount;
	private float _currentFlammableAmount;
	private List<FireBehavior> _currentActiveFires = new List<FireBehavior>();

	private void Awake() {

		if (_firePrefab == null) {
			Debug.LogError("Missing Fire prefab", this);
		}

		if (_potentialFirePositions == null || _potentialFirePositions.Length == 0) {
			// With no positions set, the object's own transform is the single fire spot, so random
			// picks and counts never use an empty array.
			_potentialFirePositions = new Transform[] { transform };
		}

		// The cap is 2.5 times the threshold; a threshold of 1000 caps heat at 2500.
		_maxFlammableAmount = _flammableThreshold * 2.5f;
	}

	public void ApplyFireForce(float fireForce) {
		// Update disables the component at zero heat, so it must be re-enabled here or the heat
		// would never cool or spawn fires.
		enabled = true;
		_currentFlammableAmount = Mathf.Clamp(_currentFlammableAmount + fireForce, 0, _maxFlammableAmount);
	}

	private void Update() {
		UpdateCurrentFlammableAmount();
		UpdateNumberOfActiveFires();
	}

	private void UpdateNumberOfActiveFires() {
		// The difference between the target and the current count decides how many fires start or
		// stop this frame.
		var targetNumberOfFires = CalculateTargetNumberOfFires();

		if (targetNumberOfFires > _currentActiveFires.Count) {
			var numberOfNewFiresToStart = targetNumberOfFires - _currentActiveFires.Count;
			StartActiveFires(numberOfNewFiresToStart);
		}
		else if (targetNumberOfFires < _currentActiveFires.Count) {
			var numberOfFiresToStop = _currentActiveFires.Count - targetNumberOfFires;
			StartCoroutine(StopActiveFires(numberOfFiresToStop));
		}
	}

	/// <summary>
	/// All the fires are removed from the list and put out before waiting, so the next Update does
	/// not count them again. Each fire goes back to the pool only after its particles have died out.
	/// </summary>
	private IEnumerator StopActiveFires(int numberOfFiresToStop) {
		var firesToStop = new List<(FireBehavior fire, Coroutine extinguishing)>();

		for (var i = 0; i < numberOfFiresToStop; i++) {
			// Fires are taken from the end of the list, so the most recently started ones go out
			// first.
			var fireToStop = _currentActiveFires.LastOrDefault();
			if (fireToStop != null) {
				_currentActiveFires.Remove(fireToStop);
				firesToStop.Add((fireToStop, fireToStop.ExtinguishFire(false)));
			}
		}

		foreach (var fireToStop in firesToStop) {
			// Each fire is waited on in turn and pooled only once its own extinguish coroutine
			// ends.
			yield return fireToStop.extinguishing;
			ObjectPool.Instance.PoolObject(fireToStop.fire.gameObject);
		}
	}

	private void StartActiveFires(int numberOfFiresToStart) {

		for (var i = 0; i < numberOfFiresToStart; i++) {
			var firePrefab = GetFirePrefabToSpawn();
			// Positions are picked at random and may repeat, so several fires can share one
			// transform.
			var firePositionTransform = GetFirePositionTransform();

			var firePrefabInstance = ObjectPool.Instance.Spawn(firePrefab.gameObject, Vector3.zero, firePositionTransform.rotation, firePositionTransform).GetComponent<FireBehavior>();
			firePrefabInstance.IgniteFire();
			_currentActiveFires.Add(firePrefabInstance);
		}
	}

	private Transform GetFirePositionTransform() {
		return _potentialFirePositions[Random.Range(0, _potentialFirePositions.Length)];
	}

	private FireBehavior GetFirePrefabToSpawn() {

		// Integer division sets the switch point: with 5 positions, 5 / 2 = 2, so the third and
		// every later fire use the large prefab.
		if (_largeFirePrefab != null && _currentActiveFires.Count >= _potentialFirePositions.Length / 2) {
			return _largeFirePrefab;
		}

		return _firePrefab;
	}

	private int CalculateTargetNumberOfFires() {
		// Heat below the threshold means no fires.
		if (_currentFlammableAmount <= 0 || _currentFlammableAmount < _flammableThreshold) {
			return 0;
		}

		// Threshold 1000 gives 2500 - 500 = 2000, so at 2000 heat or more every position is meant
		// to burn.
		float fullFireFlammableAmount = _maxFlammableAmount - _flammableThreshold * 0.5f;

		if (_currentFlammableAmount >= fullFireFlammableAmount) {
			return _potentialFirePositions.Length;
		}

		// Between those bounds the count is the rounded heat-to-threshold ratio: 1400 gives 1, and
		// 1600 gives 2.
		return Mathf.RoundToInt(_currentFlammableAmount / _flammableThreshold);
	}

	private void UpdateCurrentFlammableAmount() {
		if (_currentFlammableAmount > 0) {
			// With a cooldown of 50 per second, heat of 1200 falls below a 1000 threshold after 4
			// seconds.
			_currentFlammableAmount = Mathf.Clamp(_currentFlammableAmount - _flammableCooldownPerSecond * Time.deltaTime, 0, 100000);
		} else {
			// The frame that sets this still runs UpdateNumberOfActiveFires, with a target of 0.
			enabled = false;
		}
	}
}
