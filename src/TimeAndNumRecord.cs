using UnityEngine;

/// <summary>
/// Counts the whole seconds and the valid touches of the game in play, and fails a Time or Num
/// challenge whose target is reached while the map is still not lit.
/// </summary>
public class TimeAndNumRecord : MonoBehaviour
{
    private LightMap lightMap;

    private LevelMode mode;

    private int target;

    private float timer;

    private bool isCountingTime;

    private bool isCountingNum;

    public int MyTime
    {
        get { return (int)timer; }
    }

    public int Num { get; private set; }

    void OnDestroy()
    {
        if (lightMap != null)
        {
            lightMap.StartGameWithModeInfoEvent -= StartCount;
            lightMap.CreateGridEvent -= OnCreateGrid;
            lightMap.DestroyGridEvent -= OnDestroyGrid;
            lightMap.StopGameEvent -= StopCount;
        }
    }

    public void Init()
    {
        lightMap = GameSystem.Instance.LightMap;
        lightMap.StartGameWithModeInfoEvent += StartCount;
        lightMap.CreateGridEvent += OnCreateGrid;
        lightMap.DestroyGridEvent += OnDestroyGrid;
        lightMap.StopGameEvent += StopCount;
    }

    void Update()
    {
        if (!isCountingTime)
        {
            return;
        }

        timer += Time.deltaTime;
        if (mode == LevelMode.Time && MyTime >= target && !IsMapLit())
        {
            Fail();
        }
    }

    private void StartCount(LevelMode mode, int target)
    {
        this.mode = mode;
        this.target = target;
        timer = 0f;
        Num = 0;
        isCountingTime = true;
        isCountingNum = true;
    }

    private void OnCreateGrid(LightGrid grid)
    {
        grid.GetComponent<TouchGrid>().ValidTouchEvent += OnValidTouch;
    }

    private void OnDestroyGrid(LightGrid grid)
    {
        grid.GetComponent<TouchGrid>().ValidTouchEvent -= OnValidTouch;
    }

    private void OnValidTouch()
    {
        if (!isCountingNum)
        {
            return;
        }

        Num++;
        if (mode == LevelMode.Num && Num >= target && !IsMapLit())
        {
            Fail();
        }
    }

    /// <summary>
    /// LightMap reports completion a frame after the touch that lights the last cell, so the cells
    /// are read here.
    /// </summary>
    private bool IsMapLit()
    {
        foreach (var grid in lightMap.LightGrids)
        {
            if (grid.State == GridState.Off)
            {
                return false;
            }
        }
        return true;
    }

    private void Fail()
    {
        StopChallenge(mode);
        GameSystem.Instance.StopChallenge();
        GameSystem.Instance.ChallengeFailWindow.Show(this);
    }

    public void StopTime()
    {
        isCountingTime = false;
    }

    public void StopCountNum()
    {
        isCountingNum = false;
    }

    /// <summary>
    /// Ends the challenge of that mode, whether it was won or lost: nothing counts on.
    /// </summary>
    public void StopChallenge(LevelMode mode)
    {
        StopCount();
    }

    private void StopCount()
    {
        StopTime();
        StopCountNum();
    }

    /// <summary>
    /// Minutes and seconds: 75 gives "01:15".
    /// </summary>
    public static string IntTimeToStr(int time)
    {
        return string.Format("{0:00}:{1:00}", time / 60, time % 60);
    }
}
