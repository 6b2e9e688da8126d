/*
 * A node that forwards selection to another node, so several buttons can lead to one shared node.
 */
using UnityEngine;

public class EndWindowContentLinkOtherContent : EndWindowContent
{
   [SerializeField]
   private EndWindowContent linkContent;

   public override void ShowContent(EndWindow endWindow)
   {
      this.linkContent.ShowContent(endWindow);
   }
}
