/*
 * Subscribes in Start to three Messenger sound messages and turns each one into a single
 * MasterAudio call. Gameplay scripts such as Thruster and ExplosionBehavior then only broadcast
 * events.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

/// <summary>
/// Takes the sound messages "PlaySound", "StopSound" and "PlaySoundAtVector3" to MasterAudio.
/// </summary>
public class MasterAudioMessengerBridge : MonoBehaviour
{
    /// <summary>
    /// The listeners are added in Start, so this bridge does not hear messages broadcast before its
    /// own Start has run.
    /// </summary>
    private void Start()
    {
        Messenger.AddListener<PlaySoundMessengerEvent>("PlaySound", OnPlaySound);
        Messenger.AddListener<StopSoundMessengerEvent>("StopSound", OnStopSound);
        Messenger.AddListener<PlaySoundAtVector3MessengerEvent>("PlaySoundAtVector3", OnPlaySoundAtVector3);
    }

    private void OnPlaySound(PlaySoundMessengerEvent args)
    {
        // IsGlobal is checked first. A message that is both global and asks to follow a transform
        // plays globally, with no position.
        if (args.IsGlobal)
        {
            MasterAudio.PlaySoundGlobal(args.SoundGroup);
        }
        else if (args.FollowTransform)
        {
            MasterAudio.PlaySoundFollowTransform(args.SoundGroup, args.Transform);
        }
        else
        {
            // Played where the transform is now; it stays there when the transform moves on.
            MasterAudio.PlaySoundAtPosition(args.SoundGroup, args.Transform.position);
        }
    }

    private void OnStopSound(StopSoundMessengerEvent args)
    {
        MasterAudio.StopSoundOfTransform(args.SoundGroup, args.Transform);
    }

    private void OnPlaySoundAtVector3(PlaySoundAtVector3MessengerEvent args)
    {
        if (args.IsGlobal)
        {
            MasterAudio.PlaySoundGlobal(args.SoundGroup);
        }
        else
        {
            MasterAudio.PlaySoundAtPosition(args.SoundGroup, args.Position);
        }
    }
}
