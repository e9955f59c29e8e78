/*
 * Makes a set of tab buttons act as one group. Clicking a button deselects the other buttons and
 * shows only the page at the same list index. The first tab is selected on Start.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TabGroup : MonoBehaviour {

	[SerializeField] private List<TabButton> _tabButtons;
	private TabButton _selectedTabButton;

	[SerializeField] List<GameObject> _tabPages;

	void Start() {
		foreach (var tabButton in _tabButtons) {
			// The foreach variable is fresh on each pass, so each listener captures its own
			// button.
			tabButton.OnTabSelected.AddListener(() => OnTabSelected(tabButton));
		}

		// First() throws on an empty _tabButtons list.
		OnTabSelected(_tabButtons.First());
	}

	public void OnTabSelected(TabButton button) {
		_selectedTabButton = button;

		ResetTabs();
		ResetPages();

		// Pages pair with buttons by index, so _tabPages must be in the same order as _tabButtons.
		var pageIndex = _tabButtons.IndexOf(_selectedTabButton);
		_tabPages[pageIndex].SetActive(true);
	}

	private void ResetPages() {
		foreach(var tabPage in _tabPages) {
			tabPage.SetActive(false);
		}
	}

	private void ResetTabs() {
		foreach (var button in _tabButtons) {
			// Only the unselected buttons get OnDeselected; the selected one is left as it is.
			if (_selectedTabButton != null && _selectedTabButton == button) continue;

			button.OnDeselected();
		}
	}
}
