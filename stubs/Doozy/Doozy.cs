// Stand-in for Doozy UI (UI asset): named game-event messages and UIView with a visible state.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Doozy.Engine
{
    public class Message
    {
        static readonly Dictionary<string, List<Delegate>> Listeners = new Dictionary<string, List<Delegate>>();

        public static void AddListener<T>(string messageName, Action<T> callback) where T : Message
        {
            if (!Listeners.TryGetValue(messageName, out var list)) Listeners[messageName] = list = new List<Delegate>();
            list.Add(callback);
        }

        internal static void Send<T>(string messageName, T message) where T : Message
        {
            if (!Listeners.TryGetValue(messageName, out var list)) return;
            foreach (var d in list.ToArray())
                if (d is Action<T> a) a(message);
        }
    }

    public class GameEventMessage : Message
    {
        public static void SendEvent(string gameEvent) => Send(gameEvent, new GameEventMessage());
    }
}

namespace Doozy.Engine.UI
{
    public class UIView : MonoBehaviour
    {
        public string ShowEvent;
        public string HideEvent;
        public bool HideOnStart;

        public bool IsVisible { get; private set; } = true;

        void Awake()
        {
            if (!string.IsNullOrEmpty(ShowEvent)) Message.AddListener<GameEventMessage>(ShowEvent, m => { if (this) Show(); });
            if (!string.IsNullOrEmpty(HideEvent)) Message.AddListener<GameEventMessage>(HideEvent, m => { if (this) Hide(); });
            if (HideOnStart) Hide();
        }

        public void Show(bool animate = false) => SetVisible(true);

        public void Hide(bool animate = false) => SetVisible(false);

        /// <summary>
        /// Visibility changes at once by activating or deactivating every direct child. The
        /// argument to Show and Hide is ignored, so none of Doozy's show or hide animations run.
        /// </summary>
        void SetVisible(bool visible)
        {
            IsVisible = visible;
            for (var i = 0; i < transform.childCount; i++) transform.GetChild(i).gameObject.SetActive(visible);
        }

        public override string Describe() => IsVisible ? "visible=true" : "visible=false";
    }
}
