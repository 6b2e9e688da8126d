/*
 * Shows energy as a fill amount and a "current/max" label. The bar appears when a map is fully
 * created and hides on map stop or challenge stop. After the map completes, the next energy change
 * hides it instead of updating it.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnergyProgressBar : MonoBehaviour
{
   private EnergyProgress energyProgress;
   [SerializeField]
   private Image img;
   [SerializeField]
   private Text text;
   [SerializeField]
   private GameObject appearance;
   private LightMap lightMap;
   private bool hasCompleted;

   private void Start()
   {
      Init();
   }

   private void OnDestroy()
   {
      // Subscriptions mirror Init, so each handler added there is removed here.
      if (this.energyProgress != null)
      {
         this.energyProgress.AddValueEvent -= OnAddValue;
         this.energyProgress.ResetEnergyEvent -= OnResetValue;
      }
      if (this.lightMap != null)
      {
         this.lightMap.CreateMapCompletelyEvent -= Show;
         this.lightMap.CompleteEvent -= OnCompleted;
         this.lightMap.StopGameEvent -= Hide;
         GameSystem.Instance.StopChallengeEvent -= Hide;
      }
   }

   private void Init()
   {
      this.energyProgress = GameSystem.Instance.EnergyProgress;
      // The empty 0/10 state is drawn before subscribing, so the bar never shows stale values.
      OnAddValue(0, 0, EnergyProgress.MaxValue);
      this.energyProgress.AddValueEvent += OnAddValue;
      this.energyProgress.ResetEnergyEvent += OnResetValue;
      // The bar stays hidden until CreateMapCompletelyEvent shows it.
      this.Hide();
      this.lightMap = GameSystem.Instance.LightMap;
      this.lightMap.CreateMapCompletelyEvent += Show;
      this.lightMap.CompleteEvent += OnCompleted;
      this.lightMap.StopGameEvent += Hide;
      GameSystem.Instance.StopChallengeEvent += Hide;
   }

   private void OnAddValue(int addValue, int curValue, int maxValue)
   {
      if (hasCompleted)
      {
         Hide();
      }
      else
      {
         // For example, curValue 3 and maxValue 10 give a fill of 0.3 and the label "3/10".
         this.img.fillAmount = curValue * 1f / maxValue;
         this.text.text = string.Format("{0}/{1}", curValue, maxValue);
      }
   }

   private void Show()
   {
      // Clearing the flag lets the next map update the bar again.
      this.hasCompleted = false;
      this.appearance.SetActive(true);
   }

   private void Hide()
   {
      this.appearance.SetActive(false);
   }

   private void OnCompleted()
   {
      this.hasCompleted = true;
   }

   private void OnResetValue()
   {
      // Reset reuses the add path with a delta of 0, showing the value after the reset.
      this.OnAddValue(0, this.energyProgress.Value, EnergyProgress.MaxValue);
   }
}
