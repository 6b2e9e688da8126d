using System;
using UnityEngine;

/// <summary>
/// One light's progress: its unlock state, how many indices are unlocked, the record of each index
/// and how much of its info is shown.
/// </summary>
[Serializable]
public class LevelRecord
{
    public const int MaxLevelIndex = 5;

    [SerializeField] private int levelId;
    [SerializeField] private int maxUnlockLevelIndex = 1;
    [SerializeField] private LightUnlockState lightUnlockState;
    [SerializeField] private bool hasCompleteNormalMode;
    [SerializeField] private int hasUnlockedInfoNum;
    [SerializeField] private LevelIndexRecord[] levelIndexRecords;

    private bool hasCompletedAllChallenge;

    public event Action ChangeEvent;
    public event Action<int> UnlockEvent;
    public event Action<int> NormalModeCompleteEvent;
    public event Action<int> CompleteAllChallengeEvent;

    /// <summary>
    /// For JsonUtility, which fills the fields from the save.
    /// </summary>
    public LevelRecord()
    {
    }

    /// <summary>
    /// A fresh record: light 1 can be unlocked at once, the others not yet.
    /// </summary>
    public LevelRecord(int levelId)
    {
        this.levelId = levelId;
        lightUnlockState = levelId == 1 ? LightUnlockState.CanBeUnlocked : LightUnlockState.CannotUnlocked;
        levelIndexRecords = new LevelIndexRecord[MaxLevelIndex];
        for (int i = 0; i < levelIndexRecords.Length; i++)
        {
            levelIndexRecords[i] = new LevelIndexRecord();
        }
    }

    public int LevelId
    {
        get { return levelId; }
    }

    public int MaxUnlockLevelIndex
    {
        get { return maxUnlockLevelIndex; }
    }

    public LightUnlockState LightUnlockState
    {
        get { return lightUnlockState; }
    }

    public bool HasCompleteNormalMode
    {
        get { return hasCompleteNormalMode; }
    }

    public int HasUnlockedInfoNum
    {
        get { return hasUnlockedInfoNum; }
    }

    /// <summary>
    /// One piece of info is earned for each index that has a record.
    /// </summary>
    private int EarnedInfoNum
    {
        get
        {
            int num = 0;
            foreach (var levelIndexRecord in levelIndexRecords)
            {
                if (levelIndexRecord.HasRecord)
                {
                    num++;
                }
            }
            return num;
        }
    }

    public bool HaveUnlockInfo
    {
        get { return hasUnlockedInfoNum < EarnedInfoNum; }
    }

    /// <summary>
    /// Listens to the index records; called once the record is made or loaded.
    /// </summary>
    public void Init()
    {
        hasCompletedAllChallenge = HasCompletedAllChallenge();
        foreach (var levelIndexRecord in levelIndexRecords)
        {
            levelIndexRecord.ChangeEvent += OnLevelIndexRecordChange;
        }
    }

    public LevelIndexRecord GetLevelIndexRecord(int levelIndex)
    {
        return levelIndexRecords[levelIndex - 1];
    }

    /// <summary>
    /// Unlocks the next index, never past the last one; the event tells the new value on every call.
    /// </summary>
    public void UnLock()
    {
        maxUnlockLevelIndex = Mathf.Clamp(maxUnlockLevelIndex + 1, 1, MaxLevelIndex);
        Change();
        UnlockEvent?.Invoke(maxUnlockLevelIndex);
    }

    public void NormalModeCompleted()
    {
        hasCompleteNormalMode = true;
        Change();
        NormalModeCompleteEvent?.Invoke(levelId);
    }

    public void SetCanbeUnlockLightState()
    {
        lightUnlockState = LightUnlockState.CanBeUnlocked;
        Change();
    }

    public void UnlockLight()
    {
        lightUnlockState = LightUnlockState.Unlocked;
        Change();
    }

    public bool HasCompletedAllChallenge()
    {
        foreach (var levelIndexRecord in levelIndexRecords)
        {
            if (!levelIndexRecord.HasCompleteTimeChallenge || !levelIndexRecord.HasCompleteNumChallenge)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Shows one more piece of info: the first is the light's name.
    /// </summary>
    public void UnlockNameInfo()
    {
        hasUnlockedInfoNum++;
        Change();
    }

    /// <summary>
    /// Shows every piece earned so far.
    /// </summary>
    public void UnlockInfo()
    {
        hasUnlockedInfoNum = EarnedInfoNum;
        Change();
    }

    private void OnLevelIndexRecordChange()
    {
        Change();
        if (!hasCompletedAllChallenge && HasCompletedAllChallenge())
        {
            hasCompletedAllChallenge = true;
            CompleteAllChallengeEvent?.Invoke(levelId);
        }
    }

    private void Change()
    {
        ChangeEvent?.Invoke();
    }
}
