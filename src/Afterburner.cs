/*
 * Turns emission on or off for every ParticleSystem under this object and starts or stops a sound
 * group through Messenger broadcasts. It also records whether it is lit. Awake gathers the
 * particle systems and Start switches emission off. After that, Ignite and Extinguish change the
 * flag, the sound and the emission together.
 */
using UnityEngine;
using System;
using DarkTonic.MasterAudio;

[Obsolete("Use Thruster instead")]
public class Afterburner : MonoBehaviour
{
    private ParticleSystem[] _particleSystems;

    [SoundGroup]
    [SerializeField]
    string AfterburnerSound;

    bool _isIgnited;

    void Awake()
    {
        // GetComponentsInChildren also returns a ParticleSystem on this object itself. An empty
        // result only logs an error, and every later emission change then does nothing.
        _particleSystems = GetComponentsInChildren<ParticleSystem>();

        if (_particleSystems == null || _particleSystems.Length == 0)
        {
            Debug.LogError("Missing at least one ParticleSystem", this);
        }
    }

    void Start()
    {
        _isIgnited = false;
        SetEmissionOnParticleSystems(false);
    }

    public void Ignite()
    {
        _isIgnited = true;
        Messenger.Broadcast("PlaySound", new PlaySoundMessengerEvent(AfterburnerSound, transform, false, true));
        SetEmissionOnParticleSystems(true);
    }

    public void Extinguish()
    {
        _isIgnited = false;
        Messenger.Broadcast("StopSound", new StopSoundMessengerEvent(AfterburnerSound, transform));
        SetEmissionOnParticleSystems(false);
    }

    void SetEmissionOnParticleSystems(bool enableEmission)
    {
        foreach (var particleSystem in _particleSystems)
        {
            var emission = particleSystem.emission;
            emission.enabled = enableEmission;
        }
    }

    public bool IsIgnited { get { return _isIgnited; } }
}
