/*
 * On its first frame, applies the required ExplosionPhysicsForceEffect's force once and broadcasts
 * a PlaySound message for the configured sound group at this transform.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using System;

[Obsolete("Use ExplosionBehavior instead")]
[RequireComponent(typeof(ExplosionPhysicsForceEffect))]
public class Explosion : MonoBehaviour
{
    [SoundGroup]
    [SerializeField]
    string ExplosionSound;

    ExplosionPhysicsForceEffect _explosionPhysicsForceEffect;

    void Awake()
    {
        _explosionPhysicsForceEffect = GetComponent<ExplosionPhysicsForceEffect>();
    }

    void Start()
    {
        // Awake looks the component up first, so Start can use it here.
        if (_explosionPhysicsForceEffect != null)
        {
            _explosionPhysicsForceEffect.ApplyExplosionForce(true, true, true);
        }

        Messenger.Broadcast("PlaySound", new PlaySoundMessengerEvent(ExplosionSound, transform, true, false));
    }
}
