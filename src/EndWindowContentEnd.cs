/*
 * A leaf choice that closes the end window instead of showing more text.
 */
using UnityEngine;

/// <summary> 关闭窗口 </summary>
public class EndWindowContentEnd : EndWindowContent
{
   public override void ShowContent(EndWindow endWindow)
   {
      endWindow.CloseWindow();
   }
}
