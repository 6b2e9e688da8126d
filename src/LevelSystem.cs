/*
 * Gives each grid its per-level "on" sprite whenever the light map is created with level info.
 * Init stores the map and subscribes, and OnDestroy unsubscribes. Sprites load from the folder
 * Sprites/Lights/{id}/{index}, and the i-th sprite goes to the i-th grid.
 */
using UnityEngine;
using System.Collections.Generic;



public class LevelSystem : MonoBehaviour
{
    LightMap lightMap;

    void OnDestroy()
    {
        if (lightMap != null)
        {
            lightMap.CreateMapWithLevelInfoEvent -= SetOnStateImgSprite;
        }
    }

    public void Init(LightMap lightMap)
    {
        this.lightMap = lightMap;

        lightMap.CreateMapWithLevelInfoEvent += SetOnStateImgSprite;
    }

    void SetOnStateImgSprite(LevelInfo levelInfo, List<LightGrid> grids)
    {
        // LoadAll returns every sprite under that resource path, for example Sprites/Lights/2/3
        // for id 2 and index 3.
        Sprite[] onSprites = Resources.LoadAll<Sprite>("Sprites/Lights/" + levelInfo.LevelId + "/" + levelInfo.LevelIndex);
        // A mismatch is only logged; sprites beyond the last grid are left unused.
        if (onSprites.Length != grids.Count)
        {
            Debug.Log("关卡 " + levelInfo.LevelId + " 序号 " + levelInfo.LevelIndex + " 的图片数量为 " + onSprites.Length + ",格子数量为 " + grids.Count + "。二者不一致！");
        }
        for (int i = 0; i < onSprites.Length && i < grids.Count; i++)
        {
            grids[i].GetComponent<ShowState>().SetOnImg(onSprites[i]);
        }
    }

    public Sprite GetTargetLevelIndexSprite(LevelInfo levelInfo)
    {
        // Loads one sprite whose name is a zero followed by the index: id 2 and index 3 give
        // Sprites/Lights/2/03, and index 12 gives 012.
        return Resources.Load<Sprite>("Sprites/Lights/" + levelInfo.LevelId + "/0" + levelInfo.LevelIndex);
    }
}
