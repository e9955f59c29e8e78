/*
 * Runs a one-shot explosion. Explode plays the particle effect, applies force through the required
 * ExplosionPhysicsForceEffect and broadcasts a PlaySound message for the Messenger listeners. A
 * coroutine then holds IsExploding true until every particle has died, so Explode calls made in
 * that time do nothing.
 */
using DarkTonic.MasterAudio;
using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the explosion effect and sound and pushes, damages and heats what is near; IsExploding
/// lasts until the effect has died out.
/// </summary>
[RequireComponent(typeof(ExplosionPhysicsForceEffect))]
public class ExplosionBehavior : MonoBehaviour
{
    [SerializeField] private ParticleSystem _effect;
    [SerializeField, SoundGroup] private string _explosionSound;

    private ExplosionPhysicsForceEffect _explosionPhysicsForceEffect;

    public bool IsExploding { get; private set; }

    private void Awake()
    {
        _explosionPhysicsForceEffect = GetComponent<ExplosionPhysicsForceEffect>();
        if (_explosionPhysicsForceEffect == null)
        {
            Debug.LogError("Missing ExplosionPhysicsForceEffect", this);
        }

        if (_effect == null)
        {
            Debug.LogError("Missing explosion effect", this);
        }

        // Nothing shows before Explode.
        _effect.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
    }

    public void Explode()
    {
        // A second Explode before the effect ends is ignored. It does not restart the particles,
        // push again or replay the sound.
        if (IsExploding)
        {
            return;
        }

        IsExploding = true;

        _effect.Play(true);
        _explosionPhysicsForceEffect.ApplyExplosionForce(true, true, true);
        Messenger.Broadcast("PlaySound", new PlaySoundMessengerEvent(_explosionSound, transform, true, false));

        StartCoroutine(WaitForEffectToEnd());
    }

    private IEnumerator WaitForEffectToEnd()
    {
        // IsAlive also counts child particle systems, so the flag clears only after the last
        // particle of the whole effect is gone.
        yield return new WaitWhile(() => _effect.IsAlive());

        IsExploding = false;
    }
}
