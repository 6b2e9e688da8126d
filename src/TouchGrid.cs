/*
 * Handles a press on a light grid. Pressing a grid that is not already current makes it current,
 * then either force-lights it, which uses up a full energy bar, or touches it normally.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

public class TouchGrid : MonoBehaviour, IPointerDownHandler
{
    private LightGrid grid;

    public event Action ValidTouchEvent;

    public event Action<bool,bool> TouchEvent;

    private void Start()
    {
        Init();
    }

    private void Init()
    {
        grid = GetComponent<LightGrid>();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        bool isValidTouch = false;
        bool isForceTouch = false;

        if(GameSystem.Instance.CurGrid != grid)
        {
            isValidTouch = true;

            GameSystem.Instance.SetCurGrid(grid);

            if(GameSystem.Instance.EnergyProgress.EnergyIsFull)
            {
                isForceTouch = true;
                grid.ForceOn();
                GameSystem.Instance.EnergyProgress.ResetValue();
            }
            else
            {
                grid.Touch();
            }

            ValidTouchEvent?.Invoke();
        }

        // TouchEvent fires on every press, with both flags false when the pressed grid was already
        // current.
        TouchEvent?.Invoke(isValidTouch, isForceTouch);
    }
}
