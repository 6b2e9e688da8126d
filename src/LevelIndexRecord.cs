using System;
using UnityEngine;

/// <summary>
/// One index of a level: its best time and clicks in normal mode, and its two challenges.
/// </summary>
[Serializable]
public class LevelIndexRecord
{
    [SerializeField] private bool hasRecord;
    [SerializeField] private int minTime;
    [SerializeField] private int minNum;
    [SerializeField] private bool hasCompleteTimeChallenge;
    [SerializeField] private bool hasCompleteNumChallenge;

    public event Action ChangeEvent;

    /// <summary>
    /// True once the index has been finished in normal mode.
    /// </summary>
    public bool HasRecord
    {
        get { return hasRecord; }
    }

    public int MinTime
    {
        get { return minTime; }
    }

    public int MinNum
    {
        get { return minNum; }
    }

    public bool HasCompleteTimeChallenge
    {
        get { return hasCompleteTimeChallenge; }
    }

    public bool HasCompleteNumChallenge
    {
        get { return hasCompleteNumChallenge; }
    }

    public void SetMinTime(int time)
    {
        minTime = time;
        hasRecord = true;
        ChangeEvent?.Invoke();
    }

    public void SetMinNum(int num)
    {
        minNum = num;
        hasRecord = true;
        ChangeEvent?.Invoke();
    }

    /// <summary>
    /// Normal mode counts as done once the index has a record.
    /// </summary>
    public bool HasCompletedChallenge(LevelMode mode)
    {
        switch (mode)
        {
            case LevelMode.Time:
                return hasCompleteTimeChallenge;
            case LevelMode.Num:
                return hasCompleteNumChallenge;
            default:
                return hasRecord;
        }
    }

    public void CompleteChallenge(LevelMode mode)
    {
        switch (mode)
        {
            case LevelMode.Time:
                hasCompleteTimeChallenge = true;
                break;
            case LevelMode.Num:
                hasCompleteNumChallenge = true;
                break;
        }
        ChangeEvent?.Invoke();
    }
}
