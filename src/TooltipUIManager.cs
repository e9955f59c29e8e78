/*
 * Shows tooltip items in response to TooltipMetadata's static shown and hidden events. It creates
 * one item per tooltip from a prefab the first time that tooltip appears and reuses it afterwards.
 * Items are kept among their siblings in Description order. The subscription lasts only while this
 * component is enabled.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TooltipUIManager : MonoBehaviour
{
    [SerializeField]
    private GameObject _tooltipItemsParent;

    [SerializeField]
    private TooltipUIItem _tooltipUIItemPrefab;

    /// <summary>
    /// Keyed by the TooltipMetadata instance, so each tooltip gets at most one UI item however
    /// often it is shown or hidden.
    /// </summary>
    IDictionary<TooltipMetadata, TooltipUIItem> _tooltipItemCache = new Dictionary<TooltipMetadata, TooltipUIItem>();

    void Awake()
    {
        if (_tooltipItemsParent == null)
        {
            Debug.LogError("ToolTipItemsParent is null - that's not good!", this);
        }
    }

    void OnEnable()
    {
        // Only events raised while this component is enabled reach this manager.
        TooltipMetadata.OnTooltipShown += OnTooltipShown;

        TooltipMetadata.OnTooltipHidden += OnTooltipHidden;
    }

    void OnDisable()
    {
        TooltipMetadata.OnTooltipShown -= OnTooltipShown;

        TooltipMetadata.OnTooltipHidden -= OnTooltipHidden;
    }

    private void OnTooltipShown(TooltipMetadata tooltip)
    {
        UpdateTooltips(tooltip, true);
    }

    private void OnTooltipHidden(TooltipMetadata tooltip)
    {
        UpdateTooltips(tooltip, false);
    }

    private void UpdateTooltips(TooltipMetadata tooltip, bool show)
    {
        TooltipUIItem item = null;
        // A tooltip first seen through a hide event is still created, then set inactive below.
        if (!_tooltipItemCache.TryGetValue(tooltip, out item))
        {
            //Create new
            if (_tooltipItemsParent != null)
            {
                item = Instantiate(_tooltipUIItemPrefab, _tooltipItemsParent.transform);
                item.Setup(tooltip);
                _tooltipItemCache.Add(tooltip, item);

                SortToolTipsUIItems();
            }
        }

        if (item != null)
        {
            item.gameObject.SetActive(show);
        }
    }

    private void SortToolTipsUIItems()
    {
        // Orders all cached items by Description and sets their sibling indices to 0, 1, 2 and so
        // on, so items appear in that order under the parent.
        var sortedToolTipsList = _tooltipItemCache.Keys.OrderBy(x => x.Description).ToList();
        for (int i = 0; i < sortedToolTipsList.Count(); i++)
        {
            _tooltipItemCache[sortedToolTipsList[i]].transform.SetSiblingIndex(i);
        }
    }
}
