/*
 * Equippable tool that toggles a Flashlight and keeps two tooltips in step, so the one on screen
 * names the next action.
 */
using UnityEngine;

public class FlashlightTool : BaseTool
{
    [SerializeField]
    private Flashlight _flashlight;

    [Header("Tooltips")]
    public TooltipMetadata TurnOnToolTip;
    public TooltipMetadata TurnOffToolTip;

    private void Start()
    {
        if (_flashlight == null)
        {
            Debug.LogError($"Missing flashlight for the flashlight tool", this);
        }
    }

    private void OnEnable()
    {
        TurnOnToolTip.Show();
    }

    private void OnDisable()
    {
        // Both tooltips are hidden because either one may be showing when the tool is put away.
        TurnOnToolTip.Hide();
        TurnOffToolTip.Hide();
    }

    public void Toggle()
    {
        // The tooltips are swapped before the flashlight changes state; the one shown afterwards
        // is the opposite action.
        if (_flashlight.IsTurnedOn)
        {
            TurnOffToolTip.Hide();
            TurnOnToolTip.Show();
            _flashlight.TurnOff(true);
        }
        else
        {
            TurnOffToolTip.Show();
            TurnOnToolTip.Hide();
            _flashlight.TurnOn();
        }
    }
}
