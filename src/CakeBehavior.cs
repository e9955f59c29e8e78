/*
 * A firework that plays all its particle effects on launch and destroys itself once every one has
 * finished. Awake stops and hides the effects, so nothing shows until the fuse completes.
 * Ignition, the ignite position and the connection point are all forwarded to the inherited fuse.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class CakeBehavior : BaseFireworkBehavior, IHaveFuse, IIgniteable, IHaveFuseConnectionPoint
{
    [Header("Cake Settings")]
    [SerializeField]
    private ParticleSystem[] _effects;

    private Rigidbody _rigidbody;

    protected override void Awake()
    {
        base.Awake();

        _rigidbody = GetComponent<Rigidbody>();
        if (_rigidbody == null)
            Debug.LogError("Missing Rigidbody on rocket", this);

        if (_effects == null || _effects.Length == 0)
            Debug.LogError("Missing particle effects in CakeBehavior!");

        StopAllEffects();
    }


    protected override void Start()
    {
        base.Start();
    }

    protected override IEnumerator LaunchInternal()
    {
        foreach (var particle in _effects)
        {
            particle.gameObject.SetActive(true);
            particle.Play(true);
        }

        // Waits while any system still has live particles or is still playing. An empty effects
        // array ends the wait at once.
        yield return new WaitWhile(() => _effects.Any(x => x.IsAlive()) || _effects.Any(x => x.isPlaying));

        DestroyFirework();
    }

    private void StopAllEffects()
    {
        foreach (var particle in _effects)
        {
            particle.Stop();
            particle.gameObject.SetActive(false);
        }
    }

    #region IHaveFuse
    public Fuse GetFuse() => _fuse;
    #endregion

    #region IIgniteable

    public void Ignite(float ignitionForce)
    {
        _fuse.Ignite(ignitionForce);
    }

    public Transform IgnitePositionTransform => _fuse.IgnitePositionTransform;

    #endregion

    #region IHaveFuseConnectionPoint

    public FuseConnectionPoint ConnectionPoint => _fuse.ConnectionPoint;

    #endregion
}
