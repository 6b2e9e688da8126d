/*
 * Shows a panel describing the challenge picked in the select-level window. When the mode changes
 * it hides the panel for Normal mode; otherwise it fills the title and text with the level's time
 * or tap target. It subscribes in Start through GameSystem and unsubscribes on destroy.
 */
using UnityEngine;
using UnityEngine.UI;


public class ShowLevelMode : MonoBehaviour
{
    SelectLevelWindow selectLevelWindow;
    LevelModeSystem levelModeSystem;

    [SerializeField] GameObject bgGo;
    [SerializeField] Text titleText;
    [SerializeField] Text contentText;

    void Start()
    {
        Init();
    }

    void OnDestroy()
    {
        if (selectLevelWindow != null)
        {
            selectLevelWindow.ChangeLevelModeEvent -= ShowModeChallengeContent;
        }
    }

    void Init()
    {
        selectLevelWindow = GameSystem.Instance.SelectLevelWindow;
        levelModeSystem = GameSystem.Instance.LevelModeSystem;

        selectLevelWindow.ChangeLevelModeEvent += ShowModeChallengeContent;
    }

    void ShowModeChallengeContent(LevelInfo levelInfo, LevelMode mode)
    {
        if (mode == LevelMode.Normal)
        {
            bgGo.SetActive(false);
            return;
        }

        string modeStr = string.Empty;
        string content = string.Empty;

        // Both targets are looked up for any non-Normal mode, so a level missing from the JSON
        // throws here even though only one target is shown.
        int targetTime = levelModeSystem.GetTargetTime(levelInfo);
        int targetNum = levelModeSystem.GetTargetNum(levelInfo);
        // A mode other than Time or Num leaves both strings empty but still shows the panel.
        switch (mode)
        {
            case LevelMode.Time:
                modeStr = "限时";
                content = string.Format("在<size=100>{0}</size>秒内“点亮”所有格子。", targetTime);
                break;
            case LevelMode.Num:
                modeStr = "限次";
                content = string.Format("“点亮”所有格子，\n最多只允许点击<size=100>{0}</size>次。", targetNum);
                break;
        }

        titleText.text = string.Format("<size=200>{0}</size>模式", modeStr);
        contentText.text = content;

        bgGo.SetActive(true);
    }
}
