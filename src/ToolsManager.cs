/*
 * Switches which player tool is active. The four menu tools sit in _toolItems as slots 1 to 4, and
 * the spawn, flashlight and action tools are handled apart. Tool menu and spawn requests arrive
 * through Messenger events. Flashlight toggles and input context changes come from InputManager.
 * Selecting any slot first deactivates every tool, including the spawner, so one is active at a
 * time.
 */
using FireworksGame.Input;
using UnityEngine;

public class ToolsManager : MonoBehaviour {

	[Header("Special Tools")]
	[SerializeField] private ActionTool _actionTool;
	[SerializeField] private SpawnTool _spawnerTool;
	[SerializeField] private FlashlightTool _flashlightTool;

	[Space]
	[SerializeField] private BaseTool[] _toolItems;

	private BaseTool _currentSelectedTool;

	private void Start() {
		// Slot 4 is activated and then deactivated again when slot 3 is selected, so slot 3 ends
		// up active.
		SelectToolItemByIndex(4);
		SelectToolItemByIndex(3);

		Messenger.AddListener<ToolMenuItemSelectedMessengerEvent>("ToolMenuItemSelected", OnToolMenuItemSelected);
		Messenger.AddListener<ActivateSpawnToolEvent>("ActivateSpawnTool", ActivateSpawnTool);

		InputManager.Instance.OnFlashlightToggled.AddListener(() => ToggleFlashlight());
		InputManager.Instance.OnInputContextChanged += (context) => OnInputContextChanged(context);
	}

	private void OnInputContextChanged(InputContext context) {
		// The flashlight works only in the GamePlay context and is turned off in any other.
		if (context == InputContext.GamePlay) {
			_flashlightTool.enabled = true;
		}
		else {
			_flashlightTool.enabled = false;
		}
	}

	private void ToggleFlashlight() {
		_flashlightTool.Toggle();
	}

	private void ActivateSpawnTool(ActivateSpawnToolEvent eventArgs) {
		// All tools are hidden first so the spawner is the only one showing the chosen item.
		DisableAllToolItems();
		_spawnerTool.Show(eventArgs.Item);
	}

	private void OnToolMenuItemSelected(ToolMenuItemSelectedMessengerEvent args) {
		// Menu types map to 1-based slots: hand 1, physics 2, ignitor 3, fuse connection 4. None
		// only hides every tool.
		switch (args.Type) {
			case ToolMenuItemSelectedMessengerEvent.ToolMenuItemType.HandTool:
				SelectToolItemByIndex(1);
				break;
			case ToolMenuItemSelectedMessengerEvent.ToolMenuItemType.PhysicsTool:
				SelectToolItemByIndex(2);
				break;
			case ToolMenuItemSelectedMessengerEvent.ToolMenuItemType.IgnitorTool:
				SelectToolItemByIndex(3);
				break;
			case ToolMenuItemSelectedMessengerEvent.ToolMenuItemType.FuseConnectionTool:
				SelectToolItemByIndex(4);
				break;
			case ToolMenuItemSelectedMessengerEvent.ToolMenuItemType.None:
				DisableAllToolItems();
				break;
		}
	}

	private void SelectToolItemByIndex(int itemSlotIndex) {
		// Slots are 1-based, so slot 4 needs at least four entries. If there are fewer, nothing
		// changes and the current tool stays.
		if (_toolItems.Length >= itemSlotIndex) {
			DisableAllToolItems();

			_currentSelectedTool = _toolItems[itemSlotIndex - 1];
			_currentSelectedTool.gameObject.SetActive(true);
		}
	}

	private void DisableAllToolItems() {
		foreach (BaseTool toolItem in _toolItems) {
			toolItem.gameObject.SetActive(false);
		}

		// The spawner is outside _toolItems, so it is hidden separately.
		_spawnerTool.gameObject.SetActive(false);
	}

	public void EnableActionTool() {
		_actionTool.Enable();
	}

	public void DisableActionTool() {
		_actionTool.Disable();
	}
}
