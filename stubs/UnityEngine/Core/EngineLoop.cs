// Stand-in for Unity's player loop (engine core): one fixed 0.02 s frame at a time, run by the host.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly List<GameObject> Objects = new List<GameObject>();
        static readonly List<(Object target, float time)> PendingDestroys = new List<(Object, float)>();

        /// <summary>The input devices apply their changes here; actions fire.</summary>
        public static event Action InputPhase;
        /// <summary>Tweens advance here, after the scripts' Update.</summary>
        public static event Action TweenPhase;
        /// <summary>One-frame values (deltas) go back to rest here.</summary>
        public static event Action EndOfFrame;

        public static IEnumerable<GameObject> AllGameObjects => Objects.ToArray();
        public static IEnumerable<GameObject> RootGameObjects => Objects.Where(o => o.transform.parent is null).ToArray();

        internal static void Register(GameObject go) => Objects.Add(go);

        static IEnumerable<MonoBehaviour> Running() =>
            Objects.ToArray().SelectMany(o => o.Components.OfType<MonoBehaviour>().ToArray());

        static void SendAll(string message)
        {
            foreach (var mb in Running())
                if (mb.Started && mb.OnEnableCalled && !mb.IsDestroyed) Lifecycle.Send(mb, message);
        }

        public static void RunFrame()
        {
            List<MonoBehaviour> starting;
            while ((starting = Running().Where(mb => !mb.Started && mb.OnEnableCalled && !mb.IsDestroyed).ToList()).Count > 0)
                foreach (var mb in starting.Where(mb => mb.OnEnableCalled && !mb.IsDestroyed))
                {
                    mb.Started = true;
                    Lifecycle.Send(mb, "Start");
                }
            // FixedUpdate is sent exactly once per RunFrame here, unlike Unity, which runs it zero
            // or several times per rendered frame to keep a fixed time step.
            SendAll("FixedUpdate");
            Physics.Step();
            InputPhase?.Invoke();
            SendAll("Update");
            TweenPhase?.Invoke();
            Coroutines.Step();
            SendAll("LateUpdate");
            ProcessDestroys();
            EndOfFrame?.Invoke();
            Time.time += Time.deltaTime;
            Time.frameCount++;
        }

        internal static void ScheduleDestroy(Object target, float delay)
        {
            if (target) PendingDestroys.Add((target, Time.time + delay));
        }

        static void ProcessDestroys()
        {
            var due = PendingDestroys.Where(p => p.time <= Time.time + 1e-4f).ToList();
            PendingDestroys.RemoveAll(due.Contains);
            foreach (var (target, _) in due)
            {
                if (!target) continue;
                if (target is GameObject go) DestroyGameObject(go);
                else if (target is Component c) DestroyComponent(c);
                else target.IsDestroyed = true;
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.activeInHierarchy) Lifecycle.Deactivate(go);
            MarkDestroyed(go);
            go.transform.parent?.Children.Remove(go.transform);
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (var child in go.transform.Children.ToArray()) MarkDestroyed(child.gameObject);
            foreach (var mb in go.Components.OfType<MonoBehaviour>().ToArray())
                if (mb.Awoken) Lifecycle.Send(mb, "OnDestroy");
            foreach (var c in go.Components) c.IsDestroyed = true;
            go.IsDestroyed = true;
            Objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                Lifecycle.Disable(mb);
                if (mb.Awoken) Lifecycle.Send(mb, "OnDestroy");
            }
            c.IsDestroyed = true;
            c.gameObject.Components.Remove(c);
        }
    }

    public static class Time
    {
        /// <summary>
        /// deltaTime is always 0.02 here, unlike Unity, where it is the measured length of the
        /// previous frame.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        /// <summary>
        /// The context is dropped here. In Unity it only links the Console entry to that object,
        /// while the overload below appends the context's name to the text, which Unity does not.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogError(object message, Object context) => LogError(context is null ? message : $"{message} ({context.name})");
        public static void LogException(Exception e) => Console.WriteLine("Exception: " + e);
    }
}
