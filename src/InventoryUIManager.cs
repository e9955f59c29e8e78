/*
 * On Awake, fills each category grid with one slot per BaseEntityMetadata asset loaded from the
 * matching Resources folder. Adding an asset to one of these folders adds a slot with no code
 * change. A folder with no matching assets leaves its grid empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryUIManager : MonoBehaviour
{
	[Header("Inventory Grids")]
	public GridLayoutGroup RocketsInventoryGrid;
	public GridLayoutGroup CakesInventoryGrid;
	public GridLayoutGroup FirecrackersInventoryGrid;
	public GridLayoutGroup NoveltiesInventoryGrid;
	public GridLayoutGroup TubesInventoryGrid;
	public GridLayoutGroup PropItemsInventoryGrid;

	[Space]
	[Header("UI Prefabs")]
	public InventoryItemSlotUI InventoryItemSlotPrefab;

	private void Awake() {
		PopulateGrid("InventoryItems/Rockets", RocketsInventoryGrid);
		PopulateGrid("InventoryItems/Cakes", CakesInventoryGrid);
		PopulateGrid("InventoryItems/Firecrackers", FirecrackersInventoryGrid);
		PopulateGrid("InventoryItems/Novelties", NoveltiesInventoryGrid);
		PopulateGrid("InventoryItems/Tubes", TubesInventoryGrid);
        PopulateGrid("InventoryItems/Props", PropItemsInventoryGrid);
    }

	private void PopulateGrid(string itemToPopulateResourceFoldername, GridLayoutGroup grid) {

		// LoadAll<BaseEntityMetadata> also returns assets of derived types such as FireworkItem
		// and PropItem.
		foreach (var toolItem in Resources.LoadAll<BaseEntityMetadata>(itemToPopulateResourceFoldername)) {
			// Slots are parented straight to the grid transform, so the GridLayoutGroup arranges
			// them.
			var instance = Instantiate(InventoryItemSlotPrefab, grid.transform);
			// Item is assigned after instantiation; the slot shows it once its Start runs.
			instance.Item = toolItem;
		}
	}
}
