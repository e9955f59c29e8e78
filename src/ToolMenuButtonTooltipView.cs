/*
 * Fills a tooltip panel with a tool button's name and description when shown, and deactivates the
 * panel when hidden.
 */
using TMPro;
using UnityEngine;

public class ToolMenuButtonTooltipView : MonoBehaviour
{
    [SerializeField] private GameObject _panel;
    [SerializeField] private TMP_Text _toolNameText;
    [SerializeField] private TMP_Text _toolDescriptionText;
    
    private void Start()
    {
        // A missing reference is only logged here, and Show and Hide still use these fields
        // afterward.
        if (_panel == null || _toolNameText == null || _toolDescriptionText == null)
        {
            Debug.LogError("Hold your hourses! Something in 'ToolMenuButtonTooltipView' is null that shouldn't be", this);
        }
    }
    
    /// <summary>
    /// Each call overwrites both texts, so the panel shows whichever button was passed last.
    /// </summary>
    public void Show(ToolMenuButton button)
    {
        _panel.SetActive(true);
        _toolNameText.text = button.ToolName;
        _toolDescriptionText.text = button.ToolDescription;
    }
    
    public void Hide()
    {
        _panel.SetActive(false);
    }
}
