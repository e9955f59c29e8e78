// Stand-in for Unity's coroutine scheduler and yield instructions (engine core).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> _predicate;
        public WaitWhile(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting => _predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal Func<bool> Waiting;
        internal int ResumeFrame;
        internal bool Done;
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> Active = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { Owner = owner };
            co.Stack.Push(routine);
            Active.Add(co);
            Advance(co);
            return co;
        }

        internal static void Stop(Coroutine co)
        {
            if (co == null) return;
            co.Done = true;
            Active.Remove(co);
        }

        internal static void Step()
        {
            foreach (var co in Active.ToList())
            {
                if (co.Done) continue;
                if (co.Owner.IsDestroyed || !co.Owner.gameObject.activeInHierarchy) { Stop(co); continue; }
                if (co.ResumeFrame > Time.frameCount || (co.Waiting != null && co.Waiting())) continue;
                Advance(co);
            }
        }

        /// <summary>Runs the routine up to its next yield and records what it waits for.</summary>
        static void Advance(Coroutine co)
        {
            co.Waiting = null;
            while (co.Stack.Count > 0)
            {
                var top = co.Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(co); return; }
                if (!more) { co.Stack.Pop(); continue; }
                // Unity's WaitForFixedUpdate, WaitForEndOfFrame and WaitUntil are not offered
                // here. Any other yielded value, null included, resumes on the next frame.
                switch (top.Current)
                {
                    case WaitForSeconds w:
                        var until = Time.time + w.Seconds;
                        co.Waiting = () => Time.time < until - 1e-4f;
                        break;
                    case Coroutine other:
                        co.Waiting = () => !other.Done;
                        break;
                    case CustomYieldInstruction custom:
                        if (!custom.keepWaiting) continue;
                        co.Waiting = () => custom.keepWaiting;
                        break;
                    case IEnumerator nested:
                        co.Stack.Push(nested);
                        continue;
                }
                co.ResumeFrame = Time.frameCount + 1;
                return;
            }
            co.Done = true;
            Active.Remove(co);
        }
    }
}
