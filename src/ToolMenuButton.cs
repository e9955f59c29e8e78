/*
 * A tool menu button that reports pointer enter and exit through two callbacks. It passes itself
 * to the listener, which can then read the button's serialized name and description.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ToolMenuButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
   public Action<ToolMenuButton> OnPointerEntered;

   public Action<ToolMenuButton> OnPointerExited;

   [SerializeField]
   private string _toolName = "Unnamed tool";

   [SerializeField]
   private string _toolDescription = "Unwritten description";

   public string ToolName { get { return _toolName; } }

   public string ToolDescription { get { return _toolDescription; } }

   public void OnPointerEnter(PointerEventData eventData)
   {
      // With no subscriber, the pointer event is dropped.
      if (OnPointerEntered != null)
      {
         OnPointerEntered(this);
      }
   }

   public void OnPointerExit(PointerEventData eventData)
   {
      if (OnPointerExited != null)
      {
         OnPointerExited(this);
      }
   }
}
