/*
 * TurnOn starts the flame effect and sounds, and TurnOff stops them and eases the torch back to
 * rest. While on, Update moves the torch so its ignition point sits on the target's ignite
 * position, and feeds the target ignition scaled by frame time. SetTarget resolves the IIgniteable
 * on a given transform.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;

public class TorchTool : MonoBehaviour
{
    [Header("Sounds")]
    [SoundGroup, SerializeField] private string _torchBeginSound;
    [SoundGroup, SerializeField] private string _torchOnSound;
    [SoundGroup, SerializeField] private string _torchEndSound;

    [Header("Effects")]
    [SerializeField] private ParticleSystem _torchEffect;
    [SerializeField] private Transform _torchIgnitionPoint;
    /// <summary>
    /// Rest position in local space, captured in Start; TurnOff and a lost target tween back to it.
    /// </summary>
    Vector3 _initialLocalPosition;

    [Header("TorchTool Settings")]
    [SerializeField] private float _ignitionForcePerSecond = 100f;

    IIgniteable _currentTarget;
    /// <summary>
    /// A target farther than this from the ignition point is neither followed nor ignited.
    /// </summary>
    private float _torchMaxMoveDistance = 5f;

    public bool IsTurnedOn { get; private set; }

    private void Start()
    {
        if(_torchEffect == null)
        {
            Debug.LogError("Missing Torch Effect on TorchTool", this);
        }

        if(_torchIgnitionPoint == null)
        {
            Debug.LogError("Missing Torch Ignition Point on TorchTool", this);
        }

        // The effect starts cleared, so the flame shows only after TurnOn.
        _torchEffect.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        _initialLocalPosition = transform.localPosition;
	}

    public void TurnOn()
    {
        var psmEvent = new PlaySoundMessengerEvent(_torchBeginSound, transform, false, true);
        Messenger.Broadcast("PlaySound", psmEvent);

        _torchEffect.Play();

        var psmEvent2 = new PlaySoundMessengerEvent(_torchOnSound, transform, false, true);
        Messenger.Broadcast("PlaySound", psmEvent2);

        IsTurnedOn = true;
    }

    public void TurnOff()
    {
        // Sounds and the return tween run only when on, so extra calls such as from OnDisable stay
        // silent but still leave IsTurnedOn false.
        if (IsTurnedOn)
        {
            var smEvent = new StopSoundMessengerEvent(_torchOnSound, transform);
            Messenger.Broadcast("StopSound", smEvent);

            _torchEffect.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
            transform.DOLocalMove(_initialLocalPosition, 0.1f);

            var psmEvent = new PlaySoundMessengerEvent(_torchEndSound, transform, false, false);
            Messenger.Broadcast("PlaySound", psmEvent);
        }

        IsTurnedOn = false;
    }

    public void SetTarget(Transform target)
    {
        if (target != null)
        {
            _currentTarget = target.GetComponent<IIgniteable>();
        }
        else
        {
            _currentTarget = null;
        }
    }

    private void Update()
    {
        if (IsTurnedOn)
        {
            if (_currentTarget != null)
            {
                var target = _currentTarget.IgnitePositionTransform;
                
                if (Vector3.Distance(_torchIgnitionPoint.position, target.position) <= _torchMaxMoveDistance)
                {
                    // Offset from the ignition point to the torch pivot; adding it to the target
                    // position puts the ignition point, not the pivot, on the target.
                    var positionOffset = transform.position - _torchIgnitionPoint.position;
                    transform.DOMove(target.position + positionOffset, 0.1f);
                    // Scaled by frame time so the total is _ignitionForcePerSecond per second; at
                    // 100 and 60 fps each frame gives about 1.67.
                    _currentTarget.Ignite(_ignitionForcePerSecond * Time.deltaTime);
                }
            }
            else
            {
                // Without a target, the torch tweens back to rest while still burning.
                transform.DOLocalMove(_initialLocalPosition, 0.1f);
            }
        }
    }

    private void OnDisable()
    {
        // Disabling the torch always shuts it off.
        TurnOff();
    }
}
