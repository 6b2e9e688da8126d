/*
 * Places the level lights in the world and unlocks them as levels are completed. Init measures the
 * visible area of the main orthographic camera, registers each MyLight in the scene by level id
 * and initialises it, then listens for normal-mode completions. Completing level 1 makes lights 2
 * and 3 unlockable. Completing 2 or 3 makes 4 unlockable, and 5 becomes unlockable once 2, 3 and 4
 * all have normal mode completed.
 */
using System.Collections.Generic;
using UnityEngine;

public class LightsSystem : MonoBehaviour
{
    public Vector2 MinPos { get; private set; }
    public float ScreenWidth { get; private set; }
    public float ScreenHeight { get; private set; }

    public Dictionary<int, MyLight> LightDict;

    private GameRecord gameRecord;
    void OnDestroy()
    {
        if (gameRecord != null)
        {
            gameRecord.NormalModeCompleteEvent -= OnLevelNormalModeCompleted;
        }
    }

    public void Init(GameRecord gameRecord)
    {
        // 初始化参考数值
        InitRefPos();

        var myLights = FindObjectsOfType<MyLight>();
        LightDict = new Dictionary<int, MyLight>();

        foreach (var light in myLights)
        {
            if (!LightDict.ContainsKey(light.LevelId))
            {
                LightDict[light.LevelId] = light;

                light.Init(this);
            }
            else
            {
                // A duplicate id is only logged; that light is not registered and its Init is not
                // called.
                Debug.Log("场景中的Light有重复Id：" + light.LevelId + "，请确认！！");
            }

        }

        this.gameRecord = gameRecord;

        gameRecord.NormalModeCompleteEvent += OnLevelNormalModeCompleted;
    }

    private void OnLevelNormalModeCompleted(int levelId)
    {
        if (levelId == 1)
        {
            LightDict[2].SetCanbeUnlockState();
            LightDict[3].SetCanbeUnlockState();
        }
        else if (levelId == 5)
        {
            // do nothing
        }
        else
        {
            if (levelId == 2 || levelId == 3)
            {
                LightDict[4].SetCanbeUnlockState();
            }

            List<int> levelIdsList = new List<int>();
            // The level just completed is added first, so it counts whether or not its record
            // already shows completion.
            levelIdsList.Add(levelId);
            foreach (var levelRecord in gameRecord.LevelRecordDict.Values)
            {
                if (levelRecord.HasCompleteNormalMode && !levelIdsList.Contains(levelRecord.LevelId))
                {
                    levelIdsList.Add(levelRecord.LevelId);
                }
            }

            if (levelIdsList.Contains(2) && levelIdsList.Contains(3) && levelIdsList.Contains(4))
            {
                LightDict[5].SetCanbeUnlockState();
            }
        }
    }


    private void InitRefPos()
    {
        // orthographicSize is half the view height in world units; for example, size 5 gives 10,
        // and a 1920×1080 screen then gives a width of about 17.78.
        ScreenHeight = Camera.main.orthographicSize * 2;
        ScreenWidth = Screen.width * ScreenHeight / Screen.height;

        // The bottom-left corner relative to the world origin, so positions match the screen only
        // while the camera is centred there.
        MinPos = new Vector2(ScreenWidth, ScreenHeight) * -1 / 2;
    }

    public Vector2 GetPos(float xFactor, float yFactor)
    {
        xFactor = Mathf.Clamp01(xFactor);
        yFactor = Mathf.Clamp01(yFactor);

        return MinPos + new Vector2(ScreenWidth * xFactor, ScreenHeight * yFactor);
    }
}
