/*
 * Shows a glow when energy becomes full, but only between map creation and map completion.
 * canShowEffect starts false, so energy that is full before any map exists shows nothing. The glow
 * hides on energy reset, on completion and when the level-select window opens.
 */
using UnityEngine;

public class FullEnergyEffect : MonoBehaviour
{
   private EnergyProgress energyProgress;
   private LightMap lightMap;
   [SerializeField]
   private GameObject effect;
   private bool canShowEffect;

   private void Start()
   {
      Init();
   }

   private void OnDestroy()
   {
      if (energyProgress != null)
      {
         energyProgress.EnergyFullEvent -= ShowEffect;
         energyProgress.ResetEnergyEvent -= HideEffect;
      }
      if (lightMap != null)
      {
         lightMap.CreateMapCompletelyEvent -= OnCreateMap;
         lightMap.CompleteEvent -= OnComplete;
      }
      // GameSystem or its window may already be gone during teardown, hence the null checks.
      if (GameSystem.Instance != null && GameSystem.Instance.SelectLevelWindow != null)
      {
         GameSystem.Instance.SelectLevelWindow.OpenEvent -= OnSelectLevelWindowOpened;
      }
   }

   private void Init()
   {
      // Hiding happens before subscribing, so the effect starts off.
      HideEffect();
      this.energyProgress = GameSystem.Instance.EnergyProgress;
      this.energyProgress.EnergyFullEvent += ShowEffect;
      this.energyProgress.ResetEnergyEvent += HideEffect;
      this.lightMap = GameSystem.Instance.LightMap;
      lightMap.CreateMapCompletelyEvent += OnCreateMap;
      lightMap.CompleteEvent += OnComplete;
      GameSystem.Instance.SelectLevelWindow.OpenEvent += OnSelectLevelWindowOpened;
   }

   private void ShowEffect()
   {
      if (canShowEffect)
      {
         this.effect.SetActive(true);
      }
   }

   private void HideEffect()
   {
      this.effect.SetActive(false);
   }

   private void OnCreateMap()
   {
      canShowEffect = true;
   }

   private void OnComplete()
   {
      HideEffect();
      // Completion blocks later full events until the next map is created.
      canShowEffect = false;
   }

   private void OnSelectLevelWindowOpened(LevelInfo levelInfo)
   {
      HideEffect();
   }
}
