/*
 * Chooses between the settings button and the end button. When every challenge is complete, only
 * the end button shows; otherwise only the settings button shows. The check runs at Start and
 * again each time the level-select window closes, and the handler is removed on destroy. The
 * buttons are exposed so EndWindow can toggle them.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndController : MonoBehaviour
{
   private GameRecord gameRecord;
   private SelectLevelWindow selectLevelWindow;
   [SerializeField]
   private Button settingBtn;
   [SerializeField]
   private Button endBtn;

   public Button SettingBtn
   {
      get { return this.settingBtn; }
   }

   public Button EndBtn
   {
      get { return this.endBtn; }
   }

   void Start()
   {
      Init();
   }

   private void OnDestroy()
   {
      // The reference is null if Init never ran, and then there is nothing to unsubscribe.
      if (selectLevelWindow != null)
      {
         selectLevelWindow.CloseEvent -= OnCloseSelectLevelWindow;
      }
   }

   private void Init()
   {
      this.gameRecord = GameSystem.Instance.GameRecord;
      this.selectLevelWindow = GameSystem.Instance.SelectLevelWindow;
      // Closing the select-level window can finish the last challenge, so the buttons are
      // re-evaluated when it closes.
      this.selectLevelWindow.CloseEvent += OnCloseSelectLevelWindow;
      SetBtnActivity();
   }

   private void OnCloseSelectLevelWindow()
   {
      SetBtnActivity();
   }

   private void SetBtnActivity()
   {
      if (this.gameRecord.HasCompletedAllChallenge())
      {
         this.settingBtn.gameObject.SetActive(false);
         this.endBtn.gameObject.SetActive(true);
      }
      else
      {
         this.settingBtn.gameObject.SetActive(true);
         this.endBtn.gameObject.SetActive(false);
      }
   }
}
