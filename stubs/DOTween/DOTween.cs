// Stand-in for DOTween (tweening library): transform tweens that really run frame by frame in the engine loop's tween phase.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Only LocalAxisAdd exists here. DOTween's RotateMode also has Fast, FastBeyond360 and
    /// WorldAxisAdd.
    /// </summary>
    public enum RotateMode { LocalAxisAdd }

    /// <summary>
    /// A tween here offers only WaitForCompletion. DOTween also gives each tween Kill, Pause, Play,
    /// OnComplete and its other controls.
    /// </summary>
    public class Tween
    {
        internal Component target;
        internal float duration, elapsed;
        internal Action<float> apply;
        internal bool active = true;

        public CustomYieldInstruction WaitForCompletion() => new Wait(this);

        class Wait : CustomYieldInstruction
        {
            readonly Tween _tween;
            public Wait(Tween tween) { _tween = tween; }
            public override bool keepWaiting => _tween.active;
        }
    }

    public class Tweener : Tween { }

    static class TweenManager
    {
        static readonly List<Tween> Tweens = new List<Tween>();

        static TweenManager() { EngineLoop.TweenPhase += Update; }

        internal static Tweener Add(Component target, float duration, Action<float> apply)
        {
            var t = new Tweener { target = target, duration = duration, apply = apply };
            Tweens.Add(t);
            return t;
        }

        static void Update()
        {
            foreach (var t in Tweens.ToArray())
            {
                if (!t.active) continue;
                if (t.target == null) { End(t); continue; }
                t.elapsed += Time.deltaTime;
                var p = t.duration > 0 ? Math.Min(1f, t.elapsed / t.duration) : 1f;
                t.apply(p);
                if (p >= 1f) End(t);
            }
        }

        static void End(Tween t) { t.active = false; Tweens.Remove(t); }

        internal static int Kill(Component target, bool complete)
        {
            var n = 0;
            foreach (var t in Tweens.ToArray())
            {
                if (!ReferenceEquals(t.target, target)) continue;
                if (complete) t.apply(1f);
                End(t);
                n++;
            }
            return n;
        }
    }

    public static class ShortcutExtensions
    {
        // DOTween's default ease, OutQuad.
        static Tweener Eased(Transform t, float duration, Action<float> set) => TweenManager.Add(t, duration, p => set(p * (2f - p)));

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
        {
            var s = t.position;
            return Eased(t, duration, e => t.position = Vector3.Lerp(s, endValue, e));
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration)
        {
            var s = t.localPosition;
            return Eased(t, duration, e => t.localPosition = Vector3.Lerp(s, endValue, e));
        }

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration)
        {
            var s = t.localPosition.x;
            return Eased(t, duration, e => { var p = t.localPosition; p.x = Mathf.Lerp(s, endValue, e); t.localPosition = p; });
        }

        /// <summary>
        /// mode is ignored, so every call adds endValue as Euler angles on the local axes.
        /// </summary>
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode)
        {
            var s = t.localRotation;
            return Eased(t, duration, e => t.localRotation = s * Quaternion.Euler(endValue * e));
        }

        public static Tweener DOScale(this Transform t, float endValue, float duration)
        {
            var s = t.localScale;
            return Eased(t, duration, e => t.localScale = Vector3.Lerp(s, Vector3.one * endValue, e));
        }

        public static Tweener DOShakeScale(this Transform t, float duration, float strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
            => t.DOShakeScale(duration, Vector3.one * strength, vibrato, randomness, fadeOut);

        // Shakes through vibrato * duration points (at least 2), each roughly opposite the last, turned by up to `randomness` degrees.
        public static Tweener DOShakeScale(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            var n = Math.Max(2, (int)(vibrato * duration));
            var r = randomness;
            var dir = Quaternion.Euler(UnityEngine.Random.Range(0f, 360f), UnityEngine.Random.Range(0f, 360f), 0) * Vector3.up;
            var offsets = new Vector3[n];
            for (var i = 0; i < n - 1; i++)
            {
                offsets[i] = new Vector3(strength.x * dir.x, strength.y * dir.y, strength.z * dir.z) * (fadeOut ? 1f - (float)i / n : 1f);
                dir = Quaternion.Euler(UnityEngine.Random.Range(-r, r), UnityEngine.Random.Range(-r, r), UnityEngine.Random.Range(-r, r)) * (dir * -1f);
            }
            return ScaleThrough(t, duration, offsets);
        }

        // Swings toward the punch and back vibrato * duration times (at least 2), the backswings scaled by elasticity, decaying to the start value.
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            var n = Math.Max(2, (int)(vibrato * duration));
            var offsets = new Vector3[n];
            for (var i = 0; i < n - 1; i++)
            {
                var a = 1f - (float)i / n;
                offsets[i] = punch * (i % 2 == 0 ? a : -a * elasticity);
            }
            return ScaleThrough(t, duration, offsets);
        }

        // Moves the scale from its start value through the offsets, equal time each, linearly; the last offset is zero.
        static Tweener ScaleThrough(Transform t, float duration, Vector3[] offsets)
        {
            var s = t.localScale;
            return TweenManager.Add(t, duration, p =>
            {
                var x = p * offsets.Length;
                var i = Math.Min((int)x, offsets.Length - 1);
                t.localScale = s + Vector3.Lerp(i == 0 ? Vector3.zero : offsets[i - 1], offsets[i], x - i);
            });
        }

        public static int DOKill(this Component target, bool complete = false) => TweenManager.Kill(target, complete);
    }
}
