/*
 * Remembers where the player stood at Start. RespawnAtStartPosition moves the player back there
 * and resets FirstPersonController movement if that component is present.
 */
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;

public class Player : MonoBehaviour {

	private Vector3 _initialSpawnPosition;

	private void Start() {
		_initialSpawnPosition = transform.position;
	}

	public void RespawnAtStartPosition() {
		transform.position = _initialSpawnPosition;

		FirstPersonController firstPersonController = GetComponent<FirstPersonController>();
		if(firstPersonController != null) {
			firstPersonController.ResetMovement();
		}
	}
}
