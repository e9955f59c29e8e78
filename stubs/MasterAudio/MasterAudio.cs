// Stand-in for MasterAudio (audio asset): the speaker stand-in; it keeps a record of what plays (name, where, looped) for the host to print.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SoundGroupAttribute : Attribute { }

    public class AmbientSound : MonoBehaviour
    {
        [SoundGroup] public string AmbientSoundGroup;

        void OnEnable() => MasterAudio.Play(AmbientSoundGroup, transform, Vector3.zero, false, true);

        void OnDisable() => MasterAudio.StopSoundOfTransform(AmbientSoundGroup, transform);
    }

    public sealed class PlayingSound
    {
        readonly Vector3 _position;
        internal readonly bool Follows;
        internal readonly float End;

        internal PlayingSound(string group, Transform follow, Vector3 position, bool global, bool looped, float end)
        {
            Group = group; Follow = follow; _position = position; Global = global; Looped = looped; End = end;
            Follows = follow is not null;
        }

        public string Group { get; }
        public Transform Follow { get; }
        public Vector3 Position => Follows && Follow != null ? Follow.position : _position;
        public bool Global { get; }
        public bool Looped { get; }

        public string Describe()
        {
            var p = Position;
            var at = string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0}, {2:0.0})", p.x, p.y, p.z);
            var where = Global ? "global" : Follows ? "following " + Follow.name + " " + at : "at " + at;
            return Group + " " + where + (Looped ? " looped" : "");
        }
    }

    public static class MasterAudio
    {
        static readonly Dictionary<string, (bool Loop, float Length)> Groups = new Dictionary<string, (bool, float)>();
        static readonly List<PlayingSound> Sounds = new List<PlayingSound>();

        public static IReadOnlyList<PlayingSound> Playing
        {
            get
            {
                Sounds.RemoveAll(s => (!s.Looped && Time.time >= s.End) || (s.Follows && s.Follow == null));
                return Sounds;
            }
        }

        public static void DefineGroup(string group, bool loop, float lengthSeconds) => Groups[group] = (loop, lengthSeconds);

        public static void PlaySoundFollowTransform(string group, Transform follow) => Play(group, follow, Vector3.zero, false, false);

        public static void PlaySoundAtPosition(string group, Vector3 position) => Play(group, null, position, false, false);

        public static void PlaySoundGlobal(string group) => Play(group, null, Vector3.zero, true, false);

        public static void StopSoundOfTransform(string group, Transform follow)
            => Sounds.RemoveAll(s => s.Group == group && ReferenceEquals(s.Follow, follow));

        /// <summary>
        /// No audio plays here. Each call only adds an entry to Sounds, and Playing trims finished
        /// one-shots and sounds whose followed transform is gone. A group that was never defined
        /// counts as a one-second one-shot.
        /// </summary>
        internal static void Play(string group, Transform follow, Vector3 position, bool global, bool forceLoop)
        {
            if (string.IsNullOrEmpty(group)) return;
            (bool Loop, float Length) def = Groups.TryGetValue(group, out var d) ? d : (false, 1f);
            Sounds.Add(new PlayingSound(group, follow, position, global, def.Loop || forceLoop, Time.time + def.Length));
        }
    }
}
