/*
 * The final choice: it closes the end window through the base class, then opens the DesignerWindow
 * sequence.
 */
using UnityEngine;

public class EndWindowContentEndLast : EndWindowContentEnd
{
   [SerializeField]
   private DesignerWindow designerWindow;
   
   public override void ShowContent(EndWindow endWindow)
   {
      base.ShowContent(endWindow);
      DoLastThing();
   }

   private void DoLastThing()
   {
      this.designerWindow.OpenWindow();
   }
}
