/*
 * Holds an energy value clamped to 0–10. SetValue fires EnergyFullEvent every time the value lands
 * on the maximum, including further adds while already full. AddValue then reports the requested
 * delta, the clamped value and the maximum. For example, Value 8 and AddValue(5) give Value 10,
 * raise the full event, and report (5, 10, 10).
 */
using UnityEngine;
using System;

public class EnergyProgress : MonoBehaviour
{
   public const int MaxValue = 10;
   public event Action EnergyFullEvent;
   public event Action<int, int, int> AddValueEvent;
   public event Action ResetEnergyEvent;
   public int Value { get; private set; }
   public bool EnergyIsFull { get { return this.Value == MaxValue; } }

   public void Init()
   {
   }

   public void ResetValue()
   {
      // The value is zeroed before ResetEnergyEvent, so listeners read 0.
      SetValue(0);
      if (ResetEnergyEvent != null)
      {
         ResetEnergyEvent();
      }
   }

   private void SetValue(int value)
   {
      this.Value = Mathf.Clamp(value, 0, MaxValue);
      if (this.Value == MaxValue)
      {
         if (this.EnergyFullEvent != null)
         {
            this.EnergyFullEvent();
         }
      }
   }

   public void AddValue(int value)
   {
      this.SetValue(this.Value + value);
      if (this.AddValueEvent != null)
      {
         this.AddValueEvent(value, Value, MaxValue);
      }
   }
}
