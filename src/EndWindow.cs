/*
 * Runs a branching text dialogue. The end button opens the window, and the configured root
 * EndWindowContent calls back ShowContent with its text and child nodes. A button is cloned from
 * the template for each child, and clicking one shows that child, which replaces the text and
 * rebuilds the buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class EndWindow : MonoBehaviour
{
   [SerializeField]
   private EndController endController;
   [SerializeField]
   private GameObject bg;
   [SerializeField]
   private EndWindowContent endWindowContent;
   [SerializeField]
   private Text text;
   [SerializeField]
   private Button btnTemplate;
   private List<Button> curBtns;

   void Start()
   {
      Init();
   }

   private void Init()
   {
      // The template stays inactive, so only clones are ever visible.
      this.btnTemplate.gameObject.SetActive(false);
      this.endController.EndBtn.onClick.AddListener(OnEndBtnClick);
      CloseWindow();
   }

   private void OnEndBtnClick()
   {
      // The end button is swapped back to the settings button while the dialogue runs.
      this.endController.EndBtn.gameObject.SetActive(false);
      this.endController.SettingBtn.gameObject.SetActive(true);
      OpenWindow();
   }

   public void CloseWindow()
   {
      this.bg.SetActive(false);
   }

   public void OpenWindow()
   {
      StartEnd();
      this.bg.SetActive(true);
   }

   private void StartEnd()
   {
      this.endWindowContent.ShowContent(this);
   }

   public void ShowContent(string content, EndWindowContent[] endWindowContents)
   {
      this.text.gameObject.SetActive(false);
      this.text.text = content;
      this.text.gameObject.SetActive(true);
      // Buttons from the previous node are destroyed before new ones are built, so choices never
      // pile up.
      if (this.curBtns != null)
      {
         for (int i = this.curBtns.Count - 1; i >= 0; i--)
         {
            Destroy(this.curBtns[i].gameObject);
         }
         this.curBtns = null;
      }
      this.curBtns = new List<Button>();
      foreach (var endWindowContent in endWindowContents)
      {
         // Clones go under the template's parent so they share its layout.
         var newBtn = Instantiate(this.btnTemplate, this.btnTemplate.transform.parent).GetComponent<Button>();
         newBtn.GetComponentInChildren<Text>().text = endWindowContent.BtnName;
         // The foreach variable is fresh on each iteration, so each button shows its own node.
         newBtn.onClick.AddListener(() => endWindowContent.ShowContent(this));
         newBtn.gameObject.SetActive(true);
         this.curBtns.Add(newBtn);
      }
   }
}
