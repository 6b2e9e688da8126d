/*
 * Holds one light on the puzzle board: its on/off state and the other board cells it toggles when
 * touched. Init gives it a random starting state and picks a shuffled subset of its legal
 * directions. For each chosen direction it then picks the cells along that line that it affects,
 * with distance and pattern limited by the level id. Only ids are stored at that point; once
 * LightMap raises CreateMapCompletelyEvent, the ids are resolved to grid objects, so Touch and
 * ForceOn need the whole map to exist. Each state change is reported through events that LightMap
 * and other listeners subscribe to.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

/// <summary>
/// 光点类
/// </summary>
public class LightGrid : MonoBehaviour
{
    /// <summary>
    /// Assigned first in Init; every width, height and neighbour lookup below reads through it.
    /// </summary>
    private LightMap lightMap;

    /// <summary>
    /// 获取格子Id
    /// </summary>
    public int Id { get; private set; }

    /// <summary>
    /// 获取格子状态
    /// </summary>
    public GridState State { get; private set; }
    /// <summary>
    /// The two Set events fire on every SetState call, even when the state is unchanged; the two
    /// Change events fire only when the new state differs.
    /// </summary>
    public event System.Action<GridState> SetStateEvent;
    public event System.Action<LightGrid, GridState> SetStateWithGridInfoEvent;
    public event System.Action<GridState> StateChangeEvent;
    public event System.Action<LightGrid, GridState> StateChangeWithGridInfoEvent;

    private int MapWidthNum
    {
        get
        {
            return lightMap.WidthNum;
        }
    }
    private int MapHeightNum
    {
        get
        {
            return lightMap.HeightNum;
        }
    }
    private int MaxGridId
    {
        get
        {
            // Ids run row by row from 0 at the top-left, so the last id is width × height − 1; for
            // example, 3 × 5 gives 14.
            return MapWidthNum * MapHeightNum - 1;
        }
    }
    /// <summary>
    /// 四个邻居
    /// </summary>
    public NeighborType[] Neighbors { get; private set; }

    /// <summary>
    /// 四个邻居格子对应的Id
    /// </summary>
    public int[] NeighborIds { get; private set; }

    /// <summary>
    /// 四个邻居格子对应的格子
    /// </summary>
    public LightGrid[] NeighborGrids { get; private set; }

    /// <summary>
    /// 获取按下后影响的格子
    /// 键：邻居方向
    /// 值：距离
    /// </summary>
    public Dictionary<NeighborType, int> NeighborAndDistanceDict { get; private set; }

    /// <summary>
    /// 邻居影响的格子的类型
    /// 键：邻居方向
    /// 值：影响类型
    /// </summary>
    public Dictionary<NeighborType, NeighborInfluenceType> NeighborAndInfluenceTypeDict { get; private set; }

    /// <summary>
    /// 是否已经初始化
    /// </summary>
    public bool HasInited { get; private set; }
    /// <summary>
    /// The map outlives its grids, so removing the handler keeps a destroyed grid from reacting to
    /// the next map's CreateMapCompletelyEvent.
    /// </summary>
    void OnDestroy()
    {
        if (lightMap != null)
        {
            lightMap.CreateMapCompletelyEvent -= OnLightMapCreateMap;
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init(LightMap lightMap, int id, int levelId)
    {
        this.lightMap = lightMap;
        Id = id;

        // Range with int arguments excludes the upper bound, so this draws 0..100, and the 50
        // values 0..49 give On.
        if (UnityEngine.Random.Range(0, 101) < 50)
        {
            SetState(GridState.On);
        }
        else
        {
            SetState(GridState.Off);
        }

        // 初始化可点击的方向
        Neighbors = InitNeighbors();
        // Reads Neighbors, so it must run after the line above; the two out dictionaries are keyed
        // by those same directions.
        NeighborIds = InitNeighborIds(levelId, out Dictionary<NeighborType, int> neighborAndDistanceDict, out Dictionary<NeighborType, NeighborInfluenceType> neighborAndInfluenceTypeDict);
        NeighborAndDistanceDict = neighborAndDistanceDict;
        NeighborAndInfluenceTypeDict = neighborAndInfluenceTypeDict;
        HasInited = true;

        gameObject.SetActive(true);

        // Neighbour grids cannot be looked up yet, because grids with higher ids are created after
        // this one; the map raises this event once every grid exists.
        lightMap.CreateMapCompletelyEvent += OnLightMapCreateMap;
    }

    void OnLightMapCreateMap()
    {
        // The array has the same order as NeighborIds, so it is rebuilt whenever the map finishes
        // building.
        NeighborGrids = InitNeighborGrids();
    }

    public void Destroy()
    {
        // DestroyImmediate runs OnDestroy at once, so the grid unsubscribes before CreatMap builds
        // and announces the next map.
        DestroyImmediate(gameObject);
    }

    /// <summary>
    /// 改变点亮状态
    /// </summary>
    public void ChangeState()
    {
        // Goes through SetState, so a toggle fires the same events as any other state change.
        if (State == GridState.On)
        {
            SetState(GridState.Off);
        }
        else
        {
            SetState(GridState.On);
        }
    }

    /// <summary>
    /// 初始化可点击方向
    /// </summary>
    /// <returns>方向数组</returns>
    private NeighborType[] InitNeighbors()
    {
        // 去掉最上方、最下方的格子的上、下邻居
        // 去掉最左边、最右边的格子的左、右邻居

        List<NeighborType> list = ((NeighborType[])Enum.GetValues(typeof(NeighborType))).ToList();

        // A 1-based id makes the column tests simple: with width 3, Id 5 gives 6 % 3 == 0 (last
        // column), and Id 3 gives 4 % 3 == 1 (first column).
        var curGridId = Id + 1;
        var widthNum = lightMap.WidthNum;
        var heightNum = lightMap.HeightNum;

        // Top-left, top-right, bottom-left and bottom-right ids; for width 3 and height 5 these
        // are 0, 2, 12 and 14.
        int[] cornerIds = new int[]{
            0,
            widthNum * 1 - 1,
            widthNum * (heightNum - 1),
            widthNum * heightNum - 1
        };

        // Corners are tested first because they also pass the edge tests below; the else-if chain
        // removes at most two directions, and interior cells keep all four.
        if (Id == cornerIds[0])
        {
            list.Remove(NeighborType.Up);
            list.Remove(NeighborType.Left);
        }
        else if (Id == cornerIds[1])
        {
            list.Remove(NeighborType.Up);
            list.Remove(NeighborType.Right);
        }
        else if (Id == cornerIds[2])
        {
            list.Remove(NeighborType.Bottom);
            list.Remove(NeighborType.Left);
        }
        else if (Id == cornerIds[3])
        {
            list.Remove(NeighborType.Bottom);
            list.Remove(NeighborType.Right);
        }
        else if (curGridId % widthNum == 0)
        {
            list.Remove(NeighborType.Right);
        }
        else if (curGridId % widthNum == 1)
        {
            list.Remove(NeighborType.Left);
        }
        else if (curGridId < widthNum)
        {
            list.Remove(NeighborType.Up);
        }
        else if (curGridId > widthNum * (heightNum - 1))
        {
            list.Remove(NeighborType.Bottom);
        }

        list = ShuffleArray(list.ToArray()).ToList();
        // Keeps between 2 and all remaining directions; a corner has exactly two left, so it
        // always keeps both.
        return list.Take(UnityEngine.Random.Range(2, list.Count + 1)).ToArray();
    }

    /// <summary>
    /// 初始化邻居格子的Id
    /// </summary>
    /// <returns>格子Id数组</returns>
    private int[] InitNeighborIds(int levelId, out Dictionary<NeighborType, int> neighborAndDistanceDict, out Dictionary<NeighborType, NeighborInfluenceType> neighborAndInfluenceTypeDict)
    {
        // One flat list for all directions. Different directions lie on opposite sides of this
        // cell in its row or column, so no id appears twice and the cell's own id never appears.
        List<int> neighborIdsList = new List<int>();
        neighborAndDistanceDict = new Dictionary<NeighborType, int>();
        neighborAndInfluenceTypeDict = new Dictionary<NeighborType, NeighborInfluenceType>();
        // On level 1 this flag overrides the influence type read on the next line.
        bool distanceMustBeEqualTo1 = GetDistanceMustBeEqualTo1(levelId);
        NeighborInfluenceType mustInfluenceType = GetNeighborInfluenceType(levelId);

        foreach (var neighbor in Neighbors)
        {
            // Ids are ordered nearest first, so index distance − 1 is the cell at that distance.
            var neighborList = GetAllNeighborsInTargetDir(neighbor);

            int distance = 0;
            NeighborInfluenceType neighborInfluenceType = NeighborInfluenceType.Random;

            if (distanceMustBeEqualTo1)
            {
                // Level 1 affects only the adjacent cell in each direction.
                neighborIdsList.Add(neighborList[0]);
                distance = 1;
                neighborInfluenceType = NeighborInfluenceType.Consecutive;
            }
            else
            {
                // 距离、类是否必须有要求
                switch (mustInfluenceType)
                {
                    case NeighborInfluenceType.Random:
                        if (UnityEngine.Random.Range(0, 100) < 50)
                        {
                            // Gives 1..count: with three cells in the line, Range(0, 3) yields
                            // 0..2, so distance is 1..3.
                            distance = UnityEngine.Random.Range(0, neighborList.Count) + 1;
                            // Separated affects only the cell at that distance and skips the cells
                            // in between.
                            neighborIdsList.Add(neighborList[distance - 1]);
                            neighborInfluenceType = NeighborInfluenceType.Separated;
                        }
                        else
                        {
                            distance = UnityEngine.Random.Range(0, neighborList.Count) + 1;
                            // Consecutive affects every cell from the adjacent one out to the
                            // chosen distance.
                            for (int i = 0; i < distance; i++)
                            {
                                neighborIdsList.Add(neighborList[i]);
                            }
                            neighborInfluenceType = NeighborInfluenceType.Consecutive;
                        }
                        break;
                    case NeighborInfluenceType.Separated:
                        distance = UnityEngine.Random.Range(0, neighborList.Count) + 1;
                        neighborIdsList.Add(neighborList[distance - 1]);
                        neighborInfluenceType = NeighborInfluenceType.Separated;
                        break;
                    case NeighborInfluenceType.Consecutive:
                        distance = UnityEngine.Random.Range(0, neighborList.Count) + 1;
                        for (int i = 0; i < distance; i++)
                        {
                            neighborIdsList.Add(neighborList[i]);
                        }
                        neighborInfluenceType = NeighborInfluenceType.Consecutive;
                        break;
                }
            }

            neighborAndDistanceDict[neighbor] = distance;
            if (distance == 1)
            {
                // At distance 1 both patterns affect only the adjacent cell, so they are labelled
                // Separated; level 1 therefore always stores Separated.
                neighborInfluenceType = NeighborInfluenceType.Separated;
            }
            neighborAndInfluenceTypeDict[neighbor] = neighborInfluenceType;
        }

        return neighborIdsList.ToArray();
    }

    private LightGrid[] InitNeighborGrids()
    {
        // Index i holds the grid for NeighborIds[i].
        LightGrid[] neighborGrids = new LightGrid[NeighborIds.Length];
        for (int i = 0; i < neighborGrids.Length; i++)
        {
            neighborGrids[i] = lightMap.GetGrid(NeighborIds[i]);
        }

        return neighborGrids;
    }

    /// <summary>
    /// Swaps elements in place and returns the same array it was given.
    /// </summary>
    private T[] ShuffleArray<T>(T[] currentArray)
    {
        for (int i = currentArray.Length - 1; i > 0; i--)
        {
            // Range(0, i + 1) includes i, so an element may stay where it is and every order can
            // come out of the shuffle.
            var randomIndex = UnityEngine.Random.Range(0, i + 1);
            var temp = currentArray[randomIndex];
            currentArray[randomIndex] = currentArray[i];
            currentArray[i] = temp;
        }

        return currentArray;
    }

    /// <summary>
    /// 设置某格子状态
    /// </summary>
    /// <param name="state"></param>
    public void SetState(GridState state)
    {
        // Change events fire before the assignment, so a listener that reads State there still
        // sees the old value; the new one is in the argument.
        if (State != state)
        {
            StateChangeEvent?.Invoke(state);
            StateChangeWithGridInfoEvent?.Invoke(this, state);
        }
        State = state;

        // Fires after the assignment, on every call. LightMap listens here to track which grids
        // are off.
        SetStateEvent?.Invoke(state);
        SetStateWithGridInfoEvent?.Invoke(this, state);
    }
    /// <summary>
    /// 按下该格子
    /// </summary>
    public void Touch()
    {
        // 改变自身及相邻灯状态
        ChangeState();
        // Needs NeighborGrids, which are set only after the map raises CreateMapCompletelyEvent;
        // each affected cell is toggled exactly once.
        foreach (var grid in NeighborGrids)
        {
            grid.ChangeState();
        }
    }

    /// <summary>
    /// Lights this cell and every cell it affects; each SetState still raises its events.
    /// </summary>
    public void ForceOn()
    {
        var state = GridState.On;

        SetState(state);
        foreach (var grid in NeighborGrids)
        {
            grid.SetState(state);
        }
    }

    private bool GetDistanceMustBeEqualTo1(int levelId)
    {
        bool distanceMustBeEqualTo1 = false;
        // Only level 1 forces single-step distances.
        if (levelId == 1)
        {
            distanceMustBeEqualTo1 = true;
        }
        else
        {
            distanceMustBeEqualTo1 = false;
        }

        return distanceMustBeEqualTo1;
    }

    private NeighborInfluenceType GetNeighborInfluenceType(int levelId)
    {
        NeighborInfluenceType neighborInfluenceType = NeighborInfluenceType.Random;

        // Levels 1 and 2 use Separated, level 3 uses Consecutive, and levels 4, 5 and any other id
        // keep Random.
        switch (levelId)
        {
            case 1:
                neighborInfluenceType = NeighborInfluenceType.Separated;
                break;
            case 2:
                neighborInfluenceType = NeighborInfluenceType.Separated;
                break;
            case 3:
                neighborInfluenceType = NeighborInfluenceType.Consecutive;
                break;
            case 4:
                neighborInfluenceType = NeighborInfluenceType.Random;
                break;
            case 5:
                neighborInfluenceType = NeighborInfluenceType.Random;
                break;
        }

        return neighborInfluenceType;
    }

    /// <summary>
    /// Lists the ids from this cell to the board edge in one direction. For width 3, height 5 and
    /// Id 7: Up gives [4, 1], Bottom gives [10, 13], Left gives [6] and Right gives [8].
    /// </summary>
    private List<int> GetAllNeighborsInTargetDir(NeighborType neighborType)
    {
        List<int> neighborList = new List<int>();
        var neighborId = Id;

        // 根据方向确定终点
        int dirEndPointPos = 0;
        switch (neighborType)
        {
            case NeighborType.Up:
                dirEndPointPos = 0;
                while (true)
                {
                    // Subtracting one row width moves one row up in the same column, until the id
                    // drops below 0.
                    neighborId -= MapWidthNum;
                    if (neighborId < dirEndPointPos)
                    {
                        break;
                    }
                    else
                    {
                        neighborList.Add(neighborId);
                    }
                }
                break;
            case NeighborType.Bottom:
                dirEndPointPos = MaxGridId;
                while (true)
                {
                    // Adding one row width moves one row down, until the id passes MaxGridId.
                    neighborId += MapWidthNum;
                    if (neighborId > dirEndPointPos)
                    {
                        break;
                    }
                    else
                    {
                        neighborList.Add(neighborId);
                    }
                }
                break;
            case NeighborType.Left:
                // Integer division finds the row, and times the width gives the row's first id;
                // for Id 7 and width 3 that is 6.
                dirEndPointPos = (Id / MapWidthNum) * MapWidthNum;
                for (int i = Id - 1; i >= dirEndPointPos; i--)
                {
                    neighborList.Add(i);
                }
                break;
            case NeighborType.Right:
                // Row start plus width − 1 is the row's last id, so for Id 7 and width 3 it is 8.
                dirEndPointPos = (Id / MapWidthNum) * MapWidthNum + MapWidthNum - 1;
                for (int i = Id + 1; i <= dirEndPointPos; i++)
                {
                    neighborList.Add(i);
                }
                break;
        }

        return neighborList;
    }
}
