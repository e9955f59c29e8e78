/*
 * One inventory slot. It shows an item's name and icon, and on click it broadcasts
 * ActivateSpawnTool with that item.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InventoryItemSlotUI : MonoBehaviour {

    public BaseEntityMetadata Item;
    public Image Icon;
    public TextMeshProUGUI NameLabel;

    void Start() {
        UpdateUI();
    }

    /// <summary>
    /// InventoryUIManager sets Item after Instantiate, so OnEnable first runs with no item. Start
    /// then fills the slot in.
    /// </summary>
    void OnEnable() {
        UpdateUI();
    }

    private void UpdateUI() {
        if(Item != null) {
            NameLabel.text = Item.ItemName;

            // If the item has no icon, the prefab's own sprite stays.
            if(Item.Icon != null) {
                Icon.sprite = Item.Icon;
            }
        }
    }

    public void OnClick() {
        Messenger.Broadcast("ActivateSpawnTool", new ActivateSpawnToolEvent(Item));
	}
}
