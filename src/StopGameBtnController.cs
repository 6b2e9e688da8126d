/*
 * Shows a stop button only while a level map is being played. The button appears when the map
 * finishes creating and hides when the level completes or the select-level window opens. Pressing
 * it stops the game on the light map and reopens the select window at the current level.
 */
using UnityEngine;
using UnityEngine.UI;



public class StopGameBtnController : MonoBehaviour
{
    LightMap lightmap;
    SelectLevelWindow selectLevelWindow;

    [SerializeField] Button btn;

    void Start()
    {
        Init();
    }

    void OnDestroy()
    {
        if (lightmap != null)
        {
            lightmap.CreateMapCompletelyEvent -= ShowBtn;
            lightmap.CompleteEvent -= HideBtn;
        }

        if (selectLevelWindow != null)
        {
            selectLevelWindow.OpenEvent -= OnOpenSelectWindow;
        }
    }

    void Init()
    {
        lightmap = GameSystem.Instance.LightMap;

        selectLevelWindow = GameSystem.Instance.SelectLevelWindow;
        selectLevelWindow.OpenEvent += OnOpenSelectWindow;

        lightmap.CreateMapCompletelyEvent += ShowBtn;
        lightmap.CompleteEvent += HideBtn;

        // Starts hidden until a map finishes creating.
        HideBtn();

        btn.onClick.AddListener(StopGame);
    }
    
    void HideBtn()
    {
        btn.gameObject.SetActive(false);
    }

    void ShowBtn()
    {
        btn.gameObject.SetActive(true);
    }

    void StopGame()
    {
        // Stops the game before opening the select window for the current level.
        lightmap.StopGame();
        selectLevelWindow.Open(lightmap.CurLevelInfo.LevelId, lightmap.CurLevelIndexId);
    }

    void OnOpenSelectWindow(LevelInfo levelInfo)
    {
        HideBtn();
    }
}
