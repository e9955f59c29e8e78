// Stand-in for Unity's rendering parts (engine): cameras, renderers, lights, materials and sprites hold only
// the state a frame would draw, each able to describe itself in one line.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        /// <summary>
        /// Fixed at 16:9 in this stub; Unity derives aspect from the screen or render target and
        /// lets it be set.
        /// </summary>
        public float aspect => 16f / 9f;

        Vector3 ViewportDirection(Vector3 p)
        {
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return transform.rotation * new Vector3((2 * p.x - 1) * tan * aspect, (2 * p.y - 1) * tan, 1f);
        }
        /// <summary>
        /// The ray starts at the camera's position, while Unity's ray starts on the near clip
        /// plane.
        /// </summary>
        public Ray ViewportPointToRay(Vector3 position) => new Ray(transform.position, ViewportDirection(position));
        public Vector3 ViewportToWorldPoint(Vector3 position) => transform.position + ViewportDirection(position) * position.z;
        public override string Describe() => $"fov={fieldOfView.ToString("0.0", CultureInfo.InvariantCulture)}";
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; }
        public override string Describe() => (enabled ? "" : "hidden ") + (material is null ? "" : $"material={material.name}");
    }

    public class MeshRenderer : Renderer { }

    public class ParticleSystemRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        readonly List<Vector3> _points = new List<Vector3>();
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public int positionCount
        {
            get => _points.Count;
            set { while (_points.Count < value) _points.Add(Vector3.zero); if (_points.Count > value) _points.RemoveRange(value, _points.Count - value); }
        }
        public void SetPosition(int index, Vector3 position) => _points[index] = position;
        public void SetPositions(Vector3[] positions)
        {
            for (int i = 0; i < Mathf.Min(positions.Length, _points.Count); i++) _points[i] = positions[i];
        }
        public override string Describe() => base.Describe() + " points=" + string.Join(" ", _points);
    }

    public class Light : Behaviour
    {
        public override string Describe() => enabled ? "on" : "off";
    }

    public class Shader : Object
    {
        static readonly List<string> Ids = new List<string>();
        public static int PropertyToID(string name)
        {
            if (!Ids.Contains(name)) Ids.Add(name);
            return Ids.IndexOf(name);
        }
        internal static string NameOf(int id) => Ids[id];
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();

        public Material(string name) { this.name = name; }
        public void SetColor(string name, Color value) => _colors[name] = value;
        public void SetTextureOffset(int nameID, Vector2 value) => _offsets[Shader.NameOf(nameID)] = value;
        /// <summary>Stand-in only: the material's name and the values set on it.</summary>
        public string Describe() => name + string.Concat(_colors.Select(c => $" {c.Key}={c.Value}")) + string.Concat(_offsets.Select(o => $" {o.Key}.offset={o.Value}"));
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    /// <summary>Particles are not simulated: the system knows when it emits and until when its particles live.</summary>
    public class ParticleSystem : Component
    {
        public bool playOnAwake = true;
        float _duration = 5f, _lifetime = 5f, _start, _aliveUntil = -1f;
        bool _loop = true, _played, _playing, _emission = true;

        public struct MainModule
        {
            internal ParticleSystem System;
            public float duration { get => System._duration; set => System._duration = value; }
            public bool loop { get => System._loop; set => System._loop = value; }
            public float startLifetime { get => System._lifetime; set => System._lifetime = value; }
        }
        public struct EmissionModule
        {
            internal ParticleSystem System;
            public bool enabled { get => System._emission; set => System.SetEmission(value); }
        }
        public MainModule main => new MainModule { System = this };
        public EmissionModule emission => new EmissionModule { System = this };

        /// <summary>
        /// Before any Play or Stop, a playOnAwake system counts as playing since time 0, because
        /// _start is still 0, not since its object woke as in Unity.
        /// </summary>
        bool Playing => _played ? _playing : playOnAwake;
        float EmitEnd => _loop ? float.PositiveInfinity : _start + _duration;
        public bool isPlaying => Playing && Time.time < EmitEnd;

        public bool IsAlive(bool withChildren = true) =>
            Time.time < (Playing && _emission ? Mathf.Max(_aliveUntil, EmitEnd + _lifetime) : _aliveUntil)
            || withChildren && Children().Any(c => c.IsAlive(false));

        IEnumerable<ParticleSystem> Children() => GetComponentsInChildren<ParticleSystem>().Where(c => c != this);

        public void Play(bool withChildren = true)
        {
            _played = _playing = true;
            _start = Time.time;
            if (withChildren) foreach (var c in Children()) c.Play(false);
        }

        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            EndEmission();
            _played = true;
            _playing = false;
            if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) _aliveUntil = -1f;
            if (withChildren) foreach (var c in Children()) c.Stop(false, stopBehavior);
        }

        void EndEmission()
        {
            if (Playing && _emission) _aliveUntil = Mathf.Max(_aliveUntil, Mathf.Min(Time.time, EmitEnd) + _lifetime);
        }

        void SetEmission(bool value)
        {
            if (!value) EndEmission();
            _emission = value;
        }

        public override string Describe() =>
            (isPlaying ? "playing" : "stopped") + (IsAlive(false) ? " alive" : " dead") + (_emission ? " emission=on" : " emission=off");
    }
}
