/*
 * One node of the end dialogue. It holds text and child nodes and takes its button label from its
 * GameObject name, which is set in Start. ShowContent hands the text and children to EndWindow.
 */
using UnityEngine;

public class EndWindowContent : MonoBehaviour
{
   private string btnName;
   [SerializeField, TextArea(minLines: 1, maxLines: 5)]
   private string content = string.Empty;
   [SerializeField]
   private EndWindowContent[] nextContents;

   /// <summary>
   /// The label is null until Start has run on this node.
   /// </summary>
   public string BtnName { get => btnName; }

   void Start()
   {
      Init();
   }

   private void Init()
   {
      this.btnName = transform.name;
   }

   public virtual void ShowContent(EndWindow endWindow)
   {
      endWindow.ShowContent(this.content, this.nextContents);
   }
}
