using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Turns lit cells into energy: each cell of the map in play that turns on sends a particle, and
/// its energy is added to EnergyProgress when the particle arrives.
/// </summary>
public class EnergyProgressController : MonoBehaviour
{
    /// <summary>
    /// How long a particle flies to the energy bar.
    /// </summary>
    [SerializeField]
    private float effectTime = 1f;

    private EnergyProgress energyProgress;

    private LightMap lightMap;

    public event Action<int, LightGrid, float> AddValueEvent;

    void OnDestroy()
    {
        if (lightMap != null)
        {
            lightMap.CreateGridEvent -= OnCreateGrid;
            lightMap.DestroyGridEvent -= OnDestroyGrid;
        }
    }

    public void Init(EnergyProgress energyProgress, LightMap lightMap)
    {
        this.energyProgress = energyProgress;
        this.lightMap = lightMap;
        lightMap.CreateGridEvent += OnCreateGrid;
        lightMap.DestroyGridEvent += OnDestroyGrid;
    }

    private void OnCreateGrid(LightGrid grid)
    {
        grid.StateChangeWithGridInfoEvent += OnGridChangeState;
    }

    private void OnDestroyGrid(LightGrid grid)
    {
        grid.StateChangeWithGridInfoEvent -= OnGridChangeState;
    }

    private void OnGridChangeState(LightGrid grid, GridState state)
    {
        if (state == GridState.On)
        {
            AddValueEvent?.Invoke(1, grid, effectTime);
            StartCoroutine(AddValueCoroutine(1, effectTime));
        }
    }

    private IEnumerator AddValueCoroutine(int value, float delay)
    {
        yield return new WaitForSeconds(delay);

        energyProgress.AddValue(value);
    }
}
