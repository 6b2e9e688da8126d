/*
 * Confirmation window shown when a challenge fails. Show stores the record and opens the window,
 * and the confirm button then stops the challenge for the current mode and returns to level
 * selection.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengeFailWindow : MonoBehaviour
{
   private TimeAndNumRecord timeAndNumRecord;
   [SerializeField]
   private GameObject windowGo;
   [SerializeField]
   private Button confirmBtn;
   private bool canContinue;

   public void Init()
   {
      windowGo.SetActive(false);
      confirmBtn.onClick.AddListener(OnConfirmBtnClick);
   }

   /// <summary>
   /// Show must run before the button is clicked, because EndChallenge uses the record stored here.
   /// </summary>
   public void Show(TimeAndNumRecord timeAndNumRecord, bool canContinue = false)
   {
      this.timeAndNumRecord = timeAndNumRecord;
      this.canContinue = canContinue;
      windowGo.SetActive(true);
   }

   private void OnConfirmBtnClick()
   {
      // Either value of canContinue leads to EndChallenge.
      if (canContinue)
      {
         EndChallenge();
      }
      else
      {
         EndChallenge();
      }
   }

   private void EndChallenge()
   {
      // The challenge is stopped first, then the level-select window is opened, and the window
      // hides itself last.
      this.timeAndNumRecord.StopChallenge(GameSystem.Instance.LevelModeSystem.CurMode);
      GameSystem.Instance.LevelResult.ReturnToSelectLevelWindow();
      windowGo.SetActive(false);
   }
}
