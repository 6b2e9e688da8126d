using System;
using System.IO;
using UnityEngine;

/// <summary>
/// What is saved: the coins and every level's record.
/// </summary>
[Serializable]
public class GameData
{
    public int Coin;
    public LevelRecord[] LevelRecords;
}

/// <summary>
/// Keeps the game record as one JSON file in Application.persistentDataPath.
/// </summary>
public class GameDataSystem : MonoBehaviour
{
    private const string FileName = "GameData.json";

    private GameRecord gameRecord;

    private string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, FileName); }
    }

    public void Init(GameRecord gameRecord)
    {
        this.gameRecord = gameRecord;
    }

    /// <summary>
    /// The saved data, or null when nothing is saved.
    /// </summary>
    public GameData Load()
    {
        if (!File.Exists(FilePath))
        {
            return null;
        }
        return JsonUtility.FromJson<GameData>(File.ReadAllText(FilePath));
    }

    public void Save()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(FilePath, JsonUtility.ToJson(gameRecord.Data));
    }

    public void DelData()
    {
        File.Delete(FilePath);
    }
}
