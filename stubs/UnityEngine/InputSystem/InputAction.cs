// Stand-in for the Input System package's InputAction and InputActionMap: one binding path each, fired in the engine loop's input phase.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    // Value actions check their control when enabled (a held control performs at the next input phase);
    // Button actions do not: a button held while enabling must be pressed again, as in the real system.
    public enum InputActionType { Value, Button }

    public class InputAction
    {
        public struct CallbackContext { }

        static readonly List<InputAction> s_Actions = new List<InputAction>();
        static int s_Phase;
        static InputAction() { EngineLoop.InputPhase += OnInputPhase; }

        readonly string m_Path;
        Vector2 m_Value; // the control's value seen at the last input phase
        bool m_InProgress; // performed and not canceled since
        int m_PerformedPhase = -1;

        public InputAction(string name = null, InputActionType type = default, string binding = null)
        {
            this.name = name;
            this.type = type;
            m_Path = binding;
            s_Actions.Add(this);
        }

        public string name { get; }
        public InputActionType type { get; }
        public bool enabled { get; private set; }
        public bool triggered => enabled && m_PerformedPhase == s_Phase;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public T ReadValue<T>() where T : struct
        {
            Vector2 v = m_InProgress ? m_Value : Vector2.zero;
            if (typeof(T) == typeof(Vector2)) return (T)(object)v;
            if (typeof(T) == typeof(float)) return (T)(object)v.x;
            throw new InvalidOperationException($"Cannot read value of type '{typeof(T).Name}' from action '{name}'");
        }

        public void Enable()
        {
            if (enabled) return;
            enabled = true;
            m_Value = type == InputActionType.Button ? InputDevices.Get(m_Path) : Vector2.zero;
        }

        public void Disable()
        {
            if (!enabled) return;
            enabled = false;
            m_PerformedPhase = -1;
            if (!m_InProgress) return;
            m_InProgress = false;
            canceled?.Invoke(new CallbackContext());
        }

        static void OnInputPhase()
        {
            s_Phase++;
            foreach (InputAction a in s_Actions.ToArray())
                if (a.enabled) a.Sample();
        }

        void Sample()
        {
            Vector2 v = InputDevices.Get(m_Path);
            if (v == m_Value) return;
            m_Value = v;
            if (v != Vector2.zero)
            {
                m_InProgress = true;
                m_PerformedPhase = s_Phase;
                performed?.Invoke(new CallbackContext());
            }
            else if (m_InProgress)
            {
                m_InProgress = false;
                canceled?.Invoke(new CallbackContext());
            }
        }
    }

    public class InputActionMap
    {
        readonly List<InputAction> m_Actions = new List<InputAction>();
        public InputAction AddAction(string name, InputActionType type = default, string binding = null)
        {
            var a = new InputAction(name, type, binding);
            m_Actions.Add(a);
            return a;
        }
        public void Enable() { foreach (InputAction a in m_Actions) a.Enable(); }
        public void Disable() { foreach (InputAction a in m_Actions) a.Disable(); }
    }
}
