/*
 * Declares serializable UnityEvent subclasses for int, bool, int-and-float and Interactable
 * payloads, so these events can be stored on components and set up in the Inspector.
 */
using UnityEngine.Events;

namespace FireworksGame
{
    [System.Serializable]
    public class IntEvent : UnityEvent<int> { }

    [System.Serializable]
    public class BoolEvent : UnityEvent<bool> { }

    [System.Serializable]
    public class IntFloatEvent : UnityEvent<int, float> { }

    [System.Serializable]
    public class InteractableEvent : UnityEvent<Interactable> { }

    [System.Serializable]
    public class LookAtEvent : UnityEvent<Interactable> { }
}
