using DarkTonic.MasterAudio;
using UnityEngine;

/// <summary>
/// The sound a body makes when it is knocked, e.g. picked up.
/// </summary>
public class ImpactSoundEffect : MonoBehaviour
{
    [SerializeField, SoundGroup] private string _impactSound;

    public void PlaySingleImpactSound()
    {
        Messenger.Broadcast("PlaySoundAtVector3", new PlaySoundAtVector3MessengerEvent(_impactSound, transform.position));
    }
}
