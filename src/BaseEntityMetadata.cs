/*
 * Asset data for a placeable item: its icon, prefab and display name.
 */
using UnityEngine;

public class BaseEntityMetadata : ScriptableObject {

    public Sprite Icon;
    public GameObject PrefabGameObject;
    public string ItemName = "Untitled";
}
