/*
 * Connects every child ToolMenuButton to one tooltip view: hovering a button shows its tooltip and
 * leaving it hides the view. Each public Select method broadcasts a ToolMenuItemSelected messenger
 * event that carries the chosen tool type.
 */
using UnityEngine;

public class ToolMenuManager : MonoBehaviour
{
   [SerializeField]
   private ToolMenuButtonTooltipView _toolMenuButtonTooltipView;

   private void Start()
   {
       // Only buttons that are children at Start are hooked up. Without includeInactive,
       // GetComponentsInChildren skips inactive children.
       var toolMenuButtons = GetComponentsInChildren<ToolMenuButton>();

       foreach (var toolMenuButton in toolMenuButtons)
       {
            toolMenuButton.OnPointerEntered += (ToolMenuButton button) =>
            {
                _toolMenuButtonTooltipView.Show(button);
            };

            toolMenuButton.OnPointerExited += (ToolMenuButton button) =>
            {
                _toolMenuButtonTooltipView.Hide();
            };
       }

       // Hidden at start, so no tooltip shows before a button is hovered.
       _toolMenuButtonTooltipView.Hide();
   }

   private void OnEnable()
   {
       // Each re-enable hides a tooltip left over from the last hover, for example when the menu
       // was closed while the pointer was over a button.
       if (_toolMenuButtonTooltipView != null)
       {
           _toolMenuButtonTooltipView.Hide();
       }
    }

   public void SelectNoneTool()
   {
        SelectToolMenuItem(ToolMenuItemSelectedMessengerEvent.ToolMenuItemType.None);
   }

   public void SelectHandTool()
   {
        SelectToolMenuItem(ToolMenuItemSelectedMessengerEvent.ToolMenuItemType.HandTool);
   }

    public void SelectPhysicsTool()
    {
        SelectToolMenuItem(ToolMenuItemSelectedMessengerEvent.ToolMenuItemType.PhysicsTool);
    }

    public void SelectIgnitorTool()
    {
        SelectToolMenuItem(ToolMenuItemSelectedMessengerEvent.ToolMenuItemType.IgnitorTool);
    }

    public void SelectFuseConnectionTool()
    {
        SelectToolMenuItem(ToolMenuItemSelectedMessengerEvent.ToolMenuItemType.FuseConnectionTool);
    }

   private void SelectToolMenuItem(ToolMenuItemSelectedMessengerEvent.ToolMenuItemType type)
   {
        // Every selection, None included, goes out under the same message name, and only the type
        // differs.
        Messenger.Broadcast<ToolMenuItemSelectedMessengerEvent>("ToolMenuItemSelected", new ToolMenuItemSelectedMessengerEvent(type));
   }
}
