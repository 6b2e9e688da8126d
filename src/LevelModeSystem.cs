/*
 * Loads the challenge targets for each level, a time limit and a tap count, from a JSON text
 * resource into nested dictionaries keyed first by level id and then by level index. It also
 * tracks the current play mode. Init must run before the target getters, because it builds the
 * dictionaries and then resets the mode to Normal. SetModeEvent is raised only when the mode
 * actually changes, and NextMode steps through the enum values in declared order.
 */
using UnityEngine;

using System;
using System.Collections.Generic;


[Serializable]
public class LevelModeInfo
{
    /// <summary>
    /// Root object matching the JSON layout, with one entry per level id, each holding its
    /// per-index targets; JsonUtility needs these public serializable fields.
    /// </summary>
    public LevelModeIdInfo[] Infos;
}

[Serializable]
public class LevelModeIdInfo
{
    public int LevelId;
    public LevelModeIndexInfo[] Infos;
}

[Serializable]
public class LevelModeIndexInfo
{
    public int LevelIndex;
    public int Time;
    public int Num;
}

public class LevelModeSystem : MonoBehaviour
{
    public LevelMode CurMode { get; private set; }
    public event Action<LevelMode> SetModeEvent;

    Dictionary<int, Dictionary<int, int>> targetTimeDict;
    Dictionary<int, Dictionary<int, int>> targetNumDict;

    public void Init()
    {
        InitInfoDict();
        ResetMode();
    }

    void InitInfoDict()
    {
        TextAsset infoText = Resources.Load<TextAsset>("Texts/LevelModeChallengeTarget");
        LevelModeInfo infos = JsonUtility.FromJson<LevelModeInfo>(infoText.text);

        targetTimeDict = new Dictionary<int, Dictionary<int, int>>();
        targetNumDict = new Dictionary<int, Dictionary<int, int>>();
        foreach (LevelModeIdInfo idInfo in infos.Infos)
        {
            // A level id that repeats in the JSON replaces its earlier entries, and a repeated
            // index overwrites the earlier values in the same way.
            targetTimeDict[idInfo.LevelId] = new Dictionary<int, int>();
            targetNumDict[idInfo.LevelId] = new Dictionary<int, int>();
            foreach (LevelModeIndexInfo indexInfo in idInfo.Infos)
            {
                targetTimeDict[idInfo.LevelId][indexInfo.LevelIndex] = indexInfo.Time;
                targetNumDict[idInfo.LevelId][indexInfo.LevelIndex] = indexInfo.Num;
            }
        }
    }

    public void ResetMode()
    {
        SetMode(LevelMode.Normal);
    }

    void SetMode(LevelMode mode)
    {
        if (CurMode != mode)
        {
            CurMode = mode;
            SetModeEvent?.Invoke(CurMode);
        }
    }

    public int GetTargetTime(LevelInfo levelInfo)
    {
        // Throws KeyNotFoundException if the id or the index had no entry in the JSON.
        return targetTimeDict[levelInfo.LevelId][levelInfo.LevelIndex];
    }

    public int GetTargetNum(LevelInfo levelInfo)
    {
        return targetNumDict[levelInfo.LevelId][levelInfo.LevelIndex];
    }

    public int GetEnterNeedCoinNum(LevelInfo levelInfo, LevelMode mode = LevelMode.Time)
    {
        // The cost ignores the mode argument, so index 3 costs 15 coins in every mode.
        return levelInfo.LevelIndex * 5;
    }

    public void NextMode()
    {
        LevelMode[] modes = (LevelMode[])Enum.GetValues(typeof(LevelMode));
        // Wraps around: from the last enum value the modulo gives index 0, the first value.
        int index = (Array.IndexOf(modes, CurMode) + 1) % modes.Length;
        SetMode(modes[index]);
    }
}
