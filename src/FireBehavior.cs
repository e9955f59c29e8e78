/*
 * Plays a fire's particles and turns on its ambient sound. While the fire is active, any collider
 * that stays in its trigger either gets ignition or takes damage, in amounts per second scaled by
 * frame time. ExtinguishFire stops emitting at once. It waits until the last particle has died,
 * then silences the sound and can destroy the object.
 */
using DarkTonic.MasterAudio;
using FireworksGame;
using System.Collections;
using UnityEngine;

public class FireBehavior : MonoBehaviour {
	private const float IgnitionAmountPerSecond = 50f;
	private const float EnvironmentDamagePerSecond = 100f;

	[SerializeField] private ParticleSystem _effect;

	private AmbientSound _sound;

	private void Awake() {
		if (_effect == null) {
			Debug.LogError("Missing effect", this);
		}

		_sound = GetComponent<AmbientSound>();
		if (_sound == null) {
			Debug.LogError("Missing ambientsound", this);
		}
	}

	public void IgniteFire() {
		StartAmbientSound();

		_effect.gameObject.SetActive(true);
		_effect.Play();
	}

	/// <summary>
	/// The coroutine is returned so callers can yield on it; FlammableBehavior waits on it before
	/// pooling the fire.
	/// </summary>
	public Coroutine ExtinguishFire(bool destroyObjectAfter) {
		_effect.Stop();
		return StartCoroutine(ExtinguishFireInternal(destroyObjectAfter));
	}

	private void OnTriggerStay(Collider other) {
		var ignitable = other.GetComponent<IIgniteable>();
		if (ignitable != null) {
			// Ignition wins over damage: the early return means an object that is both ignitable
			// and destructible only gets ignited. At 60 fps each frame adds about 50/60 ≈ 0.83.
			ignitable.Ignite(IgnitionAmountPerSecond * Time.deltaTime);
			return;
		}

		var destructible = other.GetComponent<IDestructible>();
		if (destructible != null) {
			destructible.ApplyDamage(EnvironmentDamagePerSecond * Time.deltaTime);
		}
	}

	private IEnumerator ExtinguishFireInternal(bool destroyObjectAfter) {
		// IsAlive stays true while any emitted particle remains, so this waits for the flames to
		// fade, not just for emission to stop.
		yield return new WaitWhile(() => _effect.IsAlive());

		StopAmbientSound();

		if (destroyObjectAfter) {
			Destroy(gameObject);
		}
	}

	private void StartAmbientSound() {
		_sound.enabled = true;
	}

	private void StopAmbientSound() {
		_sound.enabled = false;
	}
}
