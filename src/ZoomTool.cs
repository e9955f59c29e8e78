/*
 * While the third action is held, eases the player camera's field of view toward 15. On release,
 * it eases back to the starting value. Each frame the camera is written only when the value has
 * changed.
 */
using FireworksGame.Input;
using UnityEngine;

public class ZoomTool : MonoBehaviour {

	[SerializeField] private Camera _playerCamera;
	private float _targetZoomFieldOfView = 15;
	private float _zoomSpeed = 10;

	private float _initialFieldOfView;
	private float _currentFieldOfView;

	private void Start() {
		if(_playerCamera == null) {
			Debug.LogError("Missing PlayerCamera, impossible to zoom without", this);
		}

		_initialFieldOfView = _currentFieldOfView = _playerCamera.fieldOfView;
	}

	private void Update() {

		if (InputManager.Instance.ThirdActionPressed) {
			// Each frame covers speed times deltaTime of the remaining gap. At 60 fps that is
			// 10/60 ≈ 0.167, so 60 moves to 52.5 on the first frame.
			_currentFieldOfView = Mathf.Lerp(_playerCamera.fieldOfView, _targetZoomFieldOfView, _zoomSpeed * Time.deltaTime);
		}
		else if(_currentFieldOfView != _initialFieldOfView) {
			_currentFieldOfView = Mathf.Lerp(_currentFieldOfView, _initialFieldOfView, _zoomSpeed * Time.deltaTime);
		}

		if(_currentFieldOfView != _playerCamera.fieldOfView) {
			_playerCamera.fieldOfView = _currentFieldOfView;
		}
	}
}
