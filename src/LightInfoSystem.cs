/*
 * Loads per-level text from a JSON resource and serves it by level id. Init must run before
 * GetLightInfo.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LightInfos
{
    public LightInfo[] Infos;
}
[System.Serializable]
public class LightInfo
{
    public int LevelId;
    public string[] Descs;
}

public class LightInfoSystem : MonoBehaviour
{
    private TextAsset textAsset;

    public Dictionary<int, string[]> LightInfoDicts;

    public void Init()
    {
        textAsset = Resources.Load<TextAsset>("Texts/LightInfos");

        var lightInfos = JsonUtility.FromJson<LightInfos>(textAsset.text);
        LightInfoDicts = new Dictionary<int, string[]>();

        foreach (var info in lightInfos.Infos)
        {
            // If an id appears more than once, the first entry is kept.
            if (!LightInfoDicts.ContainsKey(info.LevelId))
            {
                LightInfoDicts[info.LevelId] = info.Descs;
            }
        }
    }

    public string[] GetLightInfo(int levelId)
    {
        // The dictionary indexer throws KeyNotFoundException for an id that is not in the file.
        return LightInfoDicts[levelId];
    }
}
