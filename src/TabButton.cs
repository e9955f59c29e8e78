using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A tab of a TabGroup; clicking it shows its highlight and raises OnTabSelected, and the group
/// deselects the others. The scene shows the first tab's highlight, as the group selects it at start.
/// </summary>
public class TabButton : MonoBehaviour
{
    [SerializeField, Tooltip("Shown while this tab is selected.")]
    private GameObject _selectedHighlight;

    public UnityEvent OnTabSelected;

    private void Awake()
    {
        if (_selectedHighlight == null)
        {
            Debug.LogError("Missing selected highlight on TabButton", this);
        }
    }

    /// <summary>
    /// Called by the tab's UI button.
    /// </summary>
    public void OnClick()
    {
        _selectedHighlight.SetActive(true);
        OnTabSelected.Invoke();
    }

    public void OnDeselected()
    {
        _selectedHighlight.SetActive(false);
    }
}
