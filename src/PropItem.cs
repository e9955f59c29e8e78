/*
 * A prop inventory entry, created from the Fireworks asset menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Prop Item", menuName = "Fireworks/Prop Item")]
public class PropItem : BaseEntityMetadata {
}
