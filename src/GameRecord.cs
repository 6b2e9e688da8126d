using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's progress: the coins and one record for each level. Every change is saved at once
/// through GameDataSystem.
/// </summary>
public class GameRecord : MonoBehaviour
{
    private GameDataSystem gameDataSystem;

    public GameData Data { get; private set; }

    public int Coin
    {
        get { return Data.Coin; }
    }

    public Dictionary<int, LevelRecord> LevelRecordDict { get; private set; }

    public event Action<int> NormalModeCompleteEvent;

    /// <summary>
    /// Takes the saved record, or a fresh one when nothing is saved.
    /// </summary>
    public void Init(GameDataSystem gameDataSystem)
    {
        this.gameDataSystem = gameDataSystem;

        Data = gameDataSystem.Load();
        if (Data == null)
        {
            Data = new GameData();
            Data.LevelRecords = new LevelRecord[GameSystem.MaxLevelId];
            for (int i = 0; i < Data.LevelRecords.Length; i++)
            {
                Data.LevelRecords[i] = new LevelRecord(i + 1);
            }
        }

        LevelRecordDict = new Dictionary<int, LevelRecord>();
        foreach (var levelRecord in Data.LevelRecords)
        {
            levelRecord.Init();
            levelRecord.ChangeEvent += Save;
            levelRecord.NormalModeCompleteEvent += OnNormalModeCompleted;
            LevelRecordDict[levelRecord.LevelId] = levelRecord;
        }
    }

    public LevelRecord GetLevelRecord(int levelId)
    {
        return LevelRecordDict[levelId];
    }

    public void AddCoin(int num)
    {
        Data.Coin += num;
        Save();
    }

    public void SubtractCoin(int num)
    {
        Data.Coin -= num;
        Save();
    }

    public bool HasCompletedAllChallenge()
    {
        foreach (var levelRecord in LevelRecordDict.Values)
        {
            if (!levelRecord.HasCompletedAllChallenge())
            {
                return false;
            }
        }
        return true;
    }

    private void OnNormalModeCompleted(int levelId)
    {
        NormalModeCompleteEvent?.Invoke(levelId);
    }

    private void Save()
    {
        gameDataSystem.Save();
    }
}
