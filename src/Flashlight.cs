/*
 * Drives a flashlight made of three parts: a Light that is switched on and off, a switch part slid
 * along local X by DOTween, and a positional sound requested through a Messenger broadcast. Start
 * forces the light off and records the switch's rest position, and TurnOff slides the switch back
 * to that position.
 */
using DG.Tweening;
using UnityEngine;

public class Flashlight : MonoBehaviour
{
    /// <summary>
    /// The state is read straight from the Light, so any other code that enables the Light changes
    /// this too.
    /// </summary>
    public bool IsTurnedOn {
        get { return _light.enabled; }
    }

    [SerializeField]
    private Light _light;
    [SerializeField]
    [DarkTonic.MasterAudio.SoundGroup]
    private string _switchOnSound;
    [SerializeField]
    [DarkTonic.MasterAudio.SoundGroup]
    private string _switchOffSound;
    [SerializeField]
    private Transform _switch;

    private float _switchOnLocalPositionX = 0.0058f;
    /// <summary>
    /// Captured in Start from the switch's starting position; only its x is used.
    /// </summary>
    private Vector3 _switchOffLocalPosition;

    private void Start()
    {
        if (_light == null)
        {
            Debug.LogError("Missing light in flashlight - it doesn't work like that!", this);
        }
        if (_switch == null)
        {
            Debug.LogError("Missing flashlight switch in flashlight - it doesn't work without!", this);
        }

        _light.enabled = false;
        _switchOffLocalPosition = _switch.localPosition;
    }

    public void TurnOn()
    {
        Messenger.Broadcast("PlaySoundAtVector3", new PlaySoundAtVector3MessengerEvent(_switchOnSound, transform.position, false));

        _switch.DOLocalMoveX(_switchOnLocalPositionX, 0.07f);
        _light.enabled = true;
    }

    public void TurnOff(bool playSound)
    {
        if (playSound)
        {
            Messenger.Broadcast("PlaySoundAtVector3", new PlaySoundAtVector3MessengerEvent(_switchOffSound, transform.position, false));
        }

        _switch.DOLocalMoveX(_switchOffLocalPosition.x, 0.07f);
        _light.enabled = false;
    }

    private void OnDisable()
    {
        // Disabling the component turns the light off without a sound, so it doesn't stay lit
        // while disabled.
        TurnOff(playSound: false);
    }
}
