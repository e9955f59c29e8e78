using FireworksGame.Input;
using UnityEngine;

public class ToolsBobbing : MonoBehaviour
{
    [SerializeField]
    private Transform _playerTransform;
    private float _maxSpeedOnGround = 4f;
    private float _sprintSpeedModifier = 2f;
    private float _toolBobFactor;
    private Vector3 _lastCharacterPosition;
    
    private Vector3 _toolBobLocalPosition;
    private Vector3 _toolMainLocalPosition;

    public float bobFrequency = 10f;
    public float bobSharpness = 10f;
    public float defaultBobAmount = 0.05f;
    public float aimingBobAmount = 0.02f;
    
    private void Start()
    {
        if (_playerTransform == null)
        {
            Debug.LogError("Missing Player transform", this);
        }
        
        // The rest position is captured once, and the bob is added on top of it.
        _toolMainLocalPosition = transform.localPosition;
    }
    
    private void LateUpdate()
    {
        UpdateToolBobbing();
    }
    
    private void UpdateToolBobbing()
    {
        // When deltaTime is zero, as while paused, this is skipped to avoid dividing by zero.
        if (Time.deltaTime > 0f)
        {
            Vector3 deltaPosition = (_playerTransform.position - _lastCharacterPosition) / Time.deltaTime;
            float horizontalSpeed = 0f;

            // Speed is normalised against 4 * 2 = 8 units/s, so walking at 4 gives 0.5.
            horizontalSpeed = Mathf.Clamp01(deltaPosition.magnitude / (_maxSpeedOnGround * _sprintSpeedModifier));

            // Calculate vertical and horizontal weapon bobbing values based on charatcer movement
            _toolBobFactor = Mathf.Lerp(_toolBobFactor, horizontalSpeed, bobSharpness * Time.deltaTime);

            float bobAmount = defaultBobAmount;
            float frequency = bobFrequency;
            float hBobValue = Mathf.Sin(Time.time * frequency) * bobAmount * _toolBobFactor;
            // The vertical bob runs at twice the frequency and stays between 0 and bobAmount,
            // giving two dips per sideways sway.
            float vBobValue = ((Mathf.Sin(Time.time * frequency * 2f) * 0.5f) + 0.5f) * bobAmount * _toolBobFactor;

            // Apply weapon bobbing
            _toolBobLocalPosition.x = hBobValue;
            _toolBobLocalPosition.y = Mathf.Abs(vBobValue);
            
            transform.localPosition = _toolMainLocalPosition + _toolBobLocalPosition;

            // Set the weapon bob position to the last position of the character, so we can calculate movement speed by comparing it to the current one in the next frame
            _lastCharacterPosition = _playerTransform.position;
        }
    }
}
