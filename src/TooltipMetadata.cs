/*
 * A tooltip asset with a description and named button icons. Show and Hide raise static actions
 * shared by every tooltip asset, so one listener can display any of them. If nothing is
 * subscribed, they do nothing.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "New Tooltip Metadata", menuName = "Fireworks/Tooltip metadata")]
public class TooltipMetadata : ScriptableObject {

	public string Description;
	public TooltipIconMetadata[] Buttons;
	/// <summary>
	/// Being static, these actions are not serialized and belong to no single asset.
	/// </summary>
	public static Action<TooltipMetadata> OnTooltipShown;
	public static Action<TooltipMetadata> OnTooltipHidden;

	[Serializable]
	public struct TooltipIconMetadata {
		public string Name;
		public Sprite Icon;
	}

	public void Show() {
		if (OnTooltipShown != null) {
			OnTooltipShown(this);
		}
	}

	public void Hide() {
		if (OnTooltipHidden != null) {
			OnTooltipHidden(this);
		}
	}
}
