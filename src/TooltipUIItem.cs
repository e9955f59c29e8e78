/*
 * Shows one tooltip as its description text plus one icon for each of its buttons. Icon slots
 * beyond the button count stay hidden.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TooltipUIItem : MonoBehaviour
{
    [SerializeField]
    private Image[] _tooltipUIIconImages;

    [SerializeField]
    private TextMeshProUGUI _textLabel;

    void Awake()
    {
        // All icons start hidden, so slots past the tooltip's button count stay invisible.
        foreach (var t in _tooltipUIIconImages)
        {
            t.gameObject.SetActive(false);
        }
    }

    public void Setup(TooltipMetadata tooltip)
    {
        // Icon slot i takes button i's icon. With three slots and two buttons, the third slot
        // stays hidden.
        for (int i = 0; i < tooltip.Buttons.Length; i++)
        {
            var button = tooltip.Buttons[i];
            _tooltipUIIconImages[i].sprite = button.Icon;
            _tooltipUIIconImages[i].gameObject.SetActive(true);
        }

        _textLabel.text = tooltip.Description;
    }
}
