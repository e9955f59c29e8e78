using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Named messages between scripts that do not know each other. A message nobody listens to is
/// dropped; listeners are never removed.
/// </summary>
public static class Messenger
{
    private static readonly Dictionary<string, List<Delegate>> _listeners = new Dictionary<string, List<Delegate>>();

    public static void AddListener(string eventName, Action handler)
    {
        AddDelegate(eventName, handler);
    }

    public static void AddListener<T>(string eventName, Action<T> handler)
    {
        AddDelegate(eventName, handler);
    }

    public static void Broadcast(string eventName)
    {
        foreach (var handler in GetListeners(eventName))
        {
            if (handler is Action action)
            {
                action();
            }
            else
            {
                Debug.LogError($"Messenger: a listener of '{eventName}' expects an argument, but none was sent");
            }
        }
    }

    public static void Broadcast<T>(string eventName, T arg)
    {
        foreach (var handler in GetListeners(eventName))
        {
            if (handler is Action<T> action)
            {
                action(arg);
            }
            else
            {
                Debug.LogError($"Messenger: a listener of '{eventName}' does not take '{typeof(T)}'");
            }
        }
    }

    private static void AddDelegate(string eventName, Delegate handler)
    {
        if (!_listeners.TryGetValue(eventName, out var handlers))
        {
            handlers = new List<Delegate>();
            _listeners.Add(eventName, handlers);
        }

        handlers.Add(handler);
    }

    /// <summary>
    /// A copy, so listeners may add listeners while a message is delivered.
    /// </summary>
    private static Delegate[] GetListeners(string eventName)
    {
        return _listeners.TryGetValue(eventName, out var handlers) ? handlers.ToArray() : Array.Empty<Delegate>();
    }
}
