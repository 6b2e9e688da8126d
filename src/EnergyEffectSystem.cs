/*
 * Listens to the energy controller's AddValueEvent and spawns one effect per event at the grid's
 * position. Each effect is parented under this object and flies to this object's position over the
 * given time.
 */
using UnityEngine;

public class EnergyEffectSystem : MonoBehaviour
{
   private Transform trans;
   [SerializeField]
   private EnergyEffect effectTemplate;
   private EnergyProgressController controller;

   void Start()
   {
      Init();
   }

   private void OnDestroy()
   {
      if (this.controller != null)
      {
         this.controller.AddValueEvent -= CreateEffects;
      }
   }

   private void Init()
   {
      this.trans = this.transform;
      this.effectTemplate.gameObject.SetActive(false);
      this.controller = GameSystem.Instance.EnergyProgressController;
      // The handler is removed in OnDestroy so a destroyed object is not called.
      this.controller.AddValueEvent += CreateEffects;
   }

   private void CreateEffects(int value, LightGrid grid, float time)
   {
      var effect = Instantiate(this.effectTemplate, grid.transform.position, Quaternion.identity).GetComponent<EnergyEffect>();
      // SetParent keeps the world position, so the effect still starts at the grid.
      effect.transform.SetParent(this.trans);
      effect.Init(this.trans.position, time);
   }
}
