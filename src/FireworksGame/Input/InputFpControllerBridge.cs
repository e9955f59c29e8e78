/*
 * Copies the InputManager's look, run, jump and movement state onto the first
 * FirstPersonController found in the scene, once per frame.
 */
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;

namespace FireworksGame.Input
{
    public class InputFpControllerBridge : MonoBehaviour
    {
        FirstPersonController _fpsController;

        void Start()
        {
            // Searches the whole scene, not only this GameObject, so the bridge need not sit on
            // the controller.
            _fpsController = FindObjectOfType<FirstPersonController>();
            if (_fpsController == null)
            {
                Debug.LogError("InputFpControllerBridge is missing FirstPersonController", this);
                return;
            }
        }

        // Update is called once per frame
        private void Update()
        {
            _fpsController.MouseLook.MouseXAxis = InputManager.Instance.LookDelta.x;
            _fpsController.MouseLook.MouseYAxis = InputManager.Instance.LookDelta.y;
            // The controller takes walking, so the running input is inverted.
            _fpsController.IsWalking = !InputManager.Instance.IsRunning;
            _fpsController.Jump = InputManager.Instance.Jump;
        }

        private void FixedUpdate()
        {
            // Movement is copied on the physics step, while look, run and jump are copied in
            // Update on every rendered frame.
            _fpsController.Movement = InputManager.Instance.Movement;
        }
    }
}
