/*
 * A firework inventory entry, created from the Fireworks asset menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Firework Item", menuName = "Fireworks/Firework Item")]
public class FireworkItem : BaseEntityMetadata {
}
