/*
 * Builds and owns the LightGrid board for one level and decides when it is solved. CreatMap seeds
 * UnityEngine.Random, clears the old board and creates WidthNum × HeightNum grids in id order. It
 * then raises events in a fixed order: layout sizes, map complete (which lets each grid resolve
 * its neighbours), level info, and mode start with its target number. It keeps the set of grids
 * that are currently Off; when that set empties, it waits one frame and, if the set is still
 * empty, raises the completion events with the current level and mode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 光点地图（管理所有光点）
/// </summary>
public class LightMap : MonoBehaviour
{
    /// <summary>
    /// 长宽最小值为3
    /// </summary>
    public const int MinWidthNum = 3;
    public const int MaxWidthNum = 7;

    [SerializeField]
    [Range(0, 1)] private float screenWidthFactor = 0.8f;
    [SerializeField]
    [Range(0, 1)] private float gridIntervalFactor = 0.1f;

    private float gridWidth;

    private List<LightGrid> lightGrids;

    [SerializeField]
    private LightGrid gridTemplate;

    private List<LightGrid> offGrids;

    public int WidthNum { get; private set; }
    public int HeightNum
    {
        // The board is always two rows taller than it is wide; for example, 5 wide gives 7 rows.
        get { return WidthNum + 2; }
    }

    private float ScreenWidth
    {
        get
        {
            return Screen.width;
        }
    }
    private float Width
    {
        get
        {
            // Read fresh each time from the RectTransform, so it follows layout changes, scaled by
            // screenWidthFactor.
            return GetComponent<RectTransform>().rect.width * screenWidthFactor;
        }
    }
    private float GridInterval
    {
        get
        {
            return gridWidth * gridIntervalFactor;
        }
    }

    public List<LightGrid> LightGrids
    {
        get
        {
            return lightGrids;
        }
    }

    public event System.Action<float, float, int> CreateLightMapEvent;
    public event System.Action CreateMapCompletelyEvent;
    public event System.Action<LevelInfo, List<LightGrid>> CreateMapWithLevelInfoEvent;
    public event System.Action<LightGrid> CreateGridEvent;
    public event System.Action<LightGrid> DestroyGridEvent;
    public event System.Action CompleteEvent;
    public event System.Action<LevelInfo, LevelMode> CompleteWithLevelInfoEvent;

    private LevelInfo curLevelInfo;
    public LevelInfo CurLevelInfo
    {
        get
        {
            return curLevelInfo;
        }
    }
    public int CurLevelIndexId
    {
        get
        {
            return CurLevelInfo.LevelIndex;
        }
    }

    private LevelMode curMode;

    public event System.Action<LevelMode, int> StartGameWithModeInfoEvent;
    public event System.Action DestroyAllGridsEvent;
    public event System.Action StopGameEvent;

    public void Init()
    {
        gridTemplate.gameObject.SetActive(false);
    }

    /// <summary>
    /// 创建地图
    /// </summary>
    /// <param name="levelInfo">关卡</param>
    /// <param name="seed">随机种子</param>
    /// <param name="mode">关卡模式</param>
    /// <returns>所有格子</returns>
    public List<LightGrid> CreatMap(LevelInfo levelInfo, int seed = 1, LevelMode mode = LevelMode.Normal)
    {
        curLevelInfo = levelInfo;

        var width = levelInfo.GridWidthNum;

        // Every grid's random choices come from UnityEngine.Random in creation order, so the same
        // seed and level reproduce the same board.
        Random.InitState(seed);

        // 清空上一关格子
        DestroyAllGrids();

        lightGrids = new List<LightGrid>();
        offGrids = new List<LightGrid>();

        // Clamps to 3..8 inclusive, since the upper bound is MaxWidthNum + 1.
        WidthNum = Mathf.Clamp(width, LightMap.MinWidthNum, LightMap.MaxWidthNum + 1);
        // The tile size divides by the clamped width, so the tiles fill the layout width.
        gridWidth = Width / WidthNum;
        var grids = WidthNum * HeightNum;
        for (int i = 0; i < grids; i++)
        {
            LightGrid lightGrid = Instantiate(gridTemplate, transform).GetComponent<LightGrid>();
            // Subscribed before Init so that the grid's first SetState reaches OnGridSetState and
            // Off grids are added to offGrids.
            lightGrid.SetStateWithGridInfoEvent += OnGridSetState;
            lightGrid.Init(this, i, levelInfo.LevelId);
            lightGrids.Add(lightGrid);

            CreateGridEvent?.Invoke(lightGrid);
        }

        CreateLightMapEvent?.Invoke(gridWidth, GridInterval, WidthNum);
        // Raised only after every grid is in lightGrids, because grids resolve neighbours through
        // GetGrid here.
        CreateMapCompletelyEvent?.Invoke();
        CreateMapWithLevelInfoEvent?.Invoke(levelInfo, LightGrids);

        // 启动计时器、数字计数器
        int targetModeNum = 0;
        // Normal mode, or any other mode, passes a target of 0.
        switch (mode)
        {
            case LevelMode.Time:
                targetModeNum = GameSystem.Instance.LevelModeSystem.GetTargetTime(levelInfo);
                break;
            case LevelMode.Num:
                targetModeNum = GameSystem.Instance.LevelModeSystem.GetTargetNum(levelInfo);
                break;
        }
        StartGameWithModeInfoEvent?.Invoke(mode, targetModeNum);

        curMode = mode;

        return lightGrids;
    }
    public void DestroyAllGrids()
    {
        if (lightGrids != null && lightGrids.Count > 0)
        {
            foreach (var lightGrid in lightGrids)
            {
                lightGrid.SetStateWithGridInfoEvent -= OnGridSetState;
                DestroyGridEvent?.Invoke(lightGrid);
                lightGrid.Destroy();
            }
        }

        // Left null until the next CreatMap, so GetGrid cannot be used in between.
        lightGrids = null;

        DestroyAllGridsEvent?.Invoke();
    }

    public LightGrid GetGrid(int id)
    {
        // Grids were added in id order, so list index equals grid id.
        return lightGrids[id];
    }

    private void OnGridSetState(LightGrid grid, GridState state)
    {
        if (offGrids.Contains(grid))
        {
            if (state == GridState.On)
            {
                offGrids.Remove(grid);
                if (offGrids.Count == 0)
                {
                    // A touch toggles several grids one after another, so the count can hit zero
                    // partway through and then rise again; waiting a frame lets the whole touch
                    // finish before the recheck.
                    StartCoroutine(CheckCompleteCoroutine());
                }
            }
        }
        else
        {
            if (state == GridState.Off)
            {
                offGrids.Add(grid);
            }
        }
    }

    private void Complete()
    {
        CompleteEvent?.Invoke();
        CompleteWithLevelInfoEvent?.Invoke(CurLevelInfo, curMode);
    }

    private IEnumerator CheckCompleteCoroutine()
    {
        yield return null;

        if (offGrids.Count == 0)
        {
            Complete();
        }
    }

    public void StopGame()
    {
        StopGameEvent?.Invoke();
        DestroyAllGrids();
    }
}
