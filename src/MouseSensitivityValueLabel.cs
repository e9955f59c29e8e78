/*
 * Keeps a slider snapped to one decimal place and shows that value as text. It re-checks every
 * frame.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MouseSensitivityValueLabel : MonoBehaviour
{
	public Slider Slider;

	private TMP_Text _textLabel;

	private void Awake() {
		_textLabel = GetComponent<TMP_Text>();
	}

	private void Update() {
		Refresh();
	}

	private void Refresh() {
		// A value of 1.26 becomes "1.3". That value is written back to the slider without raising
		// onValueChanged, and shown in the label.
		string valueAsString = Slider.value.ToString("0.0");
		float from1decimal = float.Parse(valueAsString);
		Slider.SetValueWithoutNotify(from1decimal);

		_textLabel.text = valueAsString;
	}
}
