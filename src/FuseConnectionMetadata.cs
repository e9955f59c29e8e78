/*
 * An asset for one fuse connection type: its material, its display name and how fast it burns in
 * metres per second.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Fuse Connection Type", menuName = "Fireworks/Fuse Connection Type")]
public class FuseConnectionMetadata : ScriptableObject {

	public Material Material;
	public string TypeName = "Unnamed fuse connection type";
	public float BurnRateInMeterPerSecond = 1f;
}
