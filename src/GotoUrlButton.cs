/*
 * Logs a UrlOpened analytics event that carries the configured Url, then opens that Url with
 * Application.OpenURL.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class GotoUrlButton : MonoBehaviour {
	public string Url;

	public void GotoUrl() {
		var eventName = "UrlOpened";
		Analytics.CustomEvent(eventName, new Dictionary<string, object>
		{
			{ "Url", Url }
		});

		Application.OpenURL(Url);
	}
}
