/*
 * Gives a rigidbody a timed burst of thrust. Setup must hand over the body first. TurnOn starts
 * particle emission, a looped sound that follows this transform, and the countdown. Each
 * FixedUpdate then pushes the body and counts down until TurnOff stops emission and sends
 * StopSound for the same group and transform. A running burst cannot be extended, because TurnOn
 * is ignored while thrusting.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

/// <summary>
/// Pushes a rigidbody along this transform's up axis for a set time, with its particles emitting and
/// a looped sound following it.
/// </summary>
public class Thruster : MonoBehaviour
{
    [Header("Thrust Settings")]
    [SerializeField, Tooltip("Acceleration along transform.up while thrusting, whatever the mass.")]
    private float _thrustAcceleration = 20f;
    [SerializeField] private float _thrustTime = 3f;

    [Header("Sounds")]
    [SerializeField, SoundGroup] private string _thrustSound;

    private ParticleSystem[] _particleSystems;
    private Rigidbody _rigidbody;
    private float _remainingThrustTime;

    public bool IsThrusting { get; private set; }

    private void Awake()
    {
        _particleSystems = GetComponentsInChildren<ParticleSystem>();
        if (_particleSystems == null || _particleSystems.Length == 0)
        {
            Debug.LogError("Missing at least one ParticleSystem", this);
        }

        // Nothing emits until TurnOn.
        SetEmissionOnParticleSystems(false);
    }

    public void Setup(Rigidbody body)
    {
        _rigidbody = body;
    }

    public void TurnOn()
    {
        if (IsThrusting)
        {
            return;
        }

        if (_rigidbody == null)
        {
            Debug.LogError("Thruster has no Rigidbody to push - call Setup first", this);
            return;
        }

        IsThrusting = true;
        _remainingThrustTime = _thrustTime;
        SetEmissionOnParticleSystems(true);
        Messenger.Broadcast("PlaySound", new PlaySoundMessengerEvent(_thrustSound, transform, false, true));
    }

    private void FixedUpdate()
    {
        if (!IsThrusting)
        {
            return;
        }

        // transform.up is read on every physics step, so the push turns as the thruster turns.
        // With the defaults and a fixed direction, the body gains 20 × 3 = 60 units per second of
        // speed over a burst.
        _rigidbody.AddForce(transform.up * _thrustAcceleration, ForceMode.Acceleration);

        // The countdown runs in fixed steps. A 3 s burst with a 0.02 s step lasts about 150 steps.
        // A thrust time of zero or less still gives one push before TurnOff.
        _remainingThrustTime -= Time.fixedDeltaTime;
        if (_remainingThrustTime <= 0f)
        {
            TurnOff();
        }
    }

    private void TurnOff()
    {
        IsThrusting = false;
        SetEmissionOnParticleSystems(false);
        Messenger.Broadcast("StopSound", new StopSoundMessengerEvent(_thrustSound, transform));
    }

    private void SetEmissionOnParticleSystems(bool enableEmission)
    {
        foreach (var particleSystem in _particleSystems)
        {
            var emission = particleSystem.emission;
            emission.enabled = enableEmission;

            // Emission only shows on a playing system; when it stops, the particles left die out.
            if (enableEmission && !particleSystem.isPlaying)
            {
                particleSystem.Play();
            }
        }
    }
}
