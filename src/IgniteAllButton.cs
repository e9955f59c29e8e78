/*
 * Ignites every IIgniteable found under the FireworksManager's transform, passing float.MaxValue
 * as the ignition amount.
 */
using FireworksGame;
using UnityEngine;

public class IgniteAllButton : MonoBehaviour {
	public void IgniteAll() {
		var igniteables = FireworksManager.Instance.transform.GetComponentsInChildren<IIgniteable>();

		foreach(var igniteable in igniteables) {
			igniteable.Ignite(float.MaxValue);
		}
	}
}
