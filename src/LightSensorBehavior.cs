/*
 * A motion sensor that switches a set of light objects on when something enters its trigger. It
 * plays a sound through the Messenger on each change. A countdown in milliseconds turns them off
 * with a sound once nothing has entered for the timeout.
 */
using DarkTonic.MasterAudio;
using FireworksGame;
using UnityEngine;

public class LightSensorBehavior : MonoBehaviour {

	/// <summary>
	/// 15 * 1000 ms is 15 seconds.
	/// </summary>
	[SerializeField] private float _timeOutInMilliseconds = 15 * 1000;

	[SerializeField, SoundGroup] private string _turnOnSound;
	[SerializeField, SoundGroup] private string _turnOffSound;
	[SerializeField]	private GameObject[] _lights;

	private float _currentTimeToTurnOff;
	private bool _isLightTurnedOn;

	private void Start() {
		if(_lights == null || _lights.Length == 0) {
			Debug.LogError("Missing lights", this);
		}

		// Calling SetLightState directly turns the lights off at start without playing the off
		// sound.
		SetLightState(false);
	}

	private void Update() {
		if(_currentTimeToTurnOff > 0) {
			// deltaTime is in seconds, so it is scaled by 1000 to match the millisecond timer.
			_currentTimeToTurnOff = Mathf.Clamp(_currentTimeToTurnOff - Time.deltaTime * 1000, 0, _timeOutInMilliseconds);
		}
		else if(_isLightTurnedOn) {
			TurnOffLights();
		}
	}

	private void OnTriggerEnter(Collider other) {
		if (!_isLightTurnedOn) {
			TurnOnLights();
		}

		// Every entry restarts the full countdown, so the lights stay on while things keep
		// entering.
		_currentTimeToTurnOff = _timeOutInMilliseconds;
	}

	private void TurnOffLights() {
		Messenger.Broadcast("PlaySoundAtVector3", new PlaySoundAtVector3MessengerEvent(_turnOffSound, this.transform.position, false));
		SetLightState(false);
	}

	private void TurnOnLights() {
		Messenger.Broadcast("PlaySoundAtVector3", new PlaySoundAtVector3MessengerEvent(_turnOnSound, this.transform.position, false));
		SetLightState(true);
	}

	private void SetLightState(bool turnedOn) {
		foreach (GameObject light in _lights) {
			light.SetActive(turnedOn);
		}

		_isLightTurnedOn = turnedOn;
	}
}
