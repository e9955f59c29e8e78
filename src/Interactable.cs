/*
 * Named object whose Interact call fires the OnInteract UnityEvent; the event is hidden from the
 * Inspector.
 */
using UnityEngine;
using UnityEngine.Events;

public class Interactable : MonoBehaviour, IInteractable
{
    [HideInInspector]
    public UnityEvent OnInteract;
    public string Name = "Dummy item name";

    public void Interact()
    {
        if (OnInteract != null)
        {
            OnInteract.Invoke();
        }
    }
}
