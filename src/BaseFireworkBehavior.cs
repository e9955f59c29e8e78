/*
 * Base class for a firework that launches when its fuse finishes burning and then removes itself
 * with a shake-and-shrink animation. Start subscribes a handler to the fuse's completion event,
 * and that handler runs the subclass's LaunchInternal coroutine. OnDestroy unsubscribes it again.
 * Subclasses call DestroyFirework when their effect is over, and OnDestroyed listeners are told
 * before the object is destroyed.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;

public abstract class BaseFireworkBehavior : MonoBehaviour, IHaveObjectInfo
{
    [Header("General")]
    [SerializeField]
    private FireworkItem _metadata;
    [SerializeField]
    protected Fuse _fuse;

    private GameObject _gameObject;

    private Action _launchHandler;

    public Action<BaseFireworkBehavior> OnDestroyed;

    protected abstract IEnumerator LaunchInternal();

    protected virtual void Awake()
    {
        _gameObject = gameObject;
    }

    protected virtual void Start()
    {
        _launchHandler = () =>
        {
            StartCoroutine(LaunchInternal());

        };
        _fuse.OnFuseCompleted += _launchHandler;
    }

    protected virtual void OnDestroy()
    {
        // The handler is only created in Start, so this guard covers an object destroyed before
        // Start ran.
        if (_fuse != null && _launchHandler != null)
        {
            _fuse.OnFuseCompleted -= _launchHandler;
        }
    }

    /// <summary>
    /// Destroy the firework.
    /// </summary>
    protected virtual void DestroyFirework()
    {
        StartCoroutine(DestroyFireworkAnimated());
    }

    private IEnumerator DestroyFireworkAnimated()
    {
        yield return transform.DOShakeScale(.3f, .5f, 5, 50, true).WaitForCompletion();
        yield return transform.DOScale(0, UnityEngine.Random.Range(.1f, .2f)).WaitForCompletion();

        OnDestroyed?.Invoke(this);

        Destroy(gameObject);
    }

    public string Name => _metadata.ItemName;

    public GameObject GameObject => _gameObject;
}
