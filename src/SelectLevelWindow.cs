/*
 * Runs the level select window for one level id. It builds a button for each level index, tracks
 * the current index, and decides whether the start button, the cost text or the
 * completed-challenge sign is visible for the current mode. Open loads the level record, refreshes
 * every button and raises OpenEvent. Tapping a button calls ChangCurIndex, which resets or cycles
 * the mode through ChangeLevelMode and raises ChangeCurLevelIndexEvent. StartGame charges coins
 * for non-Normal modes before starting, and the random-layout toggle is offered only when every
 * challenge of the level is complete.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SelectLevelWindow : MonoBehaviour
{
    [SerializeField]
    private Button closeBtn = null;

    [SerializeField]
    private Image levelImg = null;

    [Header("开始按钮")]
    [SerializeField]
    private Button startBtn = null;

    [SerializeField]
    private GameObject enterModeConsumeBgGo = null;

    [SerializeField]
    private Text enterModeConsumeText = null;

    public int CurLevelIndex
    {
        get
        {
            return curLevelIndex;
        }
    }

    public LevelInfo CurLevelInfo
    {
        get
        {
            // Built fresh on each read from the current level id and index.
            return new LevelInfo(curLevelId, CurLevelIndex);
        }
    }
    public LevelRecord CurLevelRecord
    {
        get
        {
            return curLevelRecord;
        }
    }

    private int curLevelId;

    private int curLevelIndex;

    private LevelRecord curLevelRecord;

    [SerializeField]
    private LevelIndexBtn levelIndexBtnTemplate = null;

    /// <summary>
    /// Buttons for indices 1 to MaxLevelIndex, stored at position index minus 1; ChangeBtnSignPos
    /// relies on that offset.
    /// </summary>
    private LevelIndexBtn[] levelIndexBtns;

    [SerializeField]
    private RectTransform curBtnSign = null;

    private LevelModeSystem levelModeSystem;

    [SerializeField]
    private GameObject completeChallengeSignGo = null;

    public event Action<LevelInfo> OpenEvent;

    public event Action CloseEvent;

    public event Action<LevelInfo> ChangeCurLevelIndexEvent;

    public event Action<LevelInfo, LevelMode> ChangeLevelModeEvent;

    private bool startGameRandomly;

    [SerializeField]
    private Button startGameRandomlyBtn = null;

    [SerializeField]
    private Text startGameRandomlyBtnText = null;

    /// <summary>
    /// Setting this also rewrites the toggle button's label, so the label follows the value.
    /// </summary>
    private bool StartGameRandomly
    {
        get
        {
            return startGameRandomly;
        }

        set
        {
            startGameRandomly = value;

            if(startGameRandomly)
            {
                startGameRandomlyBtnText.text = "随机布局";
            }
            else
            {
                startGameRandomlyBtnText.text = "固定布局";
            }
        }
    }

    public void Init(LevelModeSystem levelModeSystem)
    {
        this.levelModeSystem = levelModeSystem;

        startBtn.onClick.AddListener(StartGame);
        closeBtn.onClick.AddListener(Close);

        // 生成等级按键
        levelIndexBtns = new LevelIndexBtn[LevelRecord.MaxLevelIndex];
        // Each button is a clone of the template placed under the same parent and numbered from 1;
        // Open hides the template itself afterwards.
        for (int i = 0; i < levelIndexBtns.Length; i++)
        {
            levelIndexBtns[i] = Instantiate(levelIndexBtnTemplate, levelIndexBtnTemplate.transform.parent).GetComponent<LevelIndexBtn>();
            levelIndexBtns[i].Init(i + 1, this);
        }

        // The window starts hidden until Open is called.
        Hide();

        completeChallengeSignGo.SetActive(false);

        ResetStartGameRandomlyValue();

        startGameRandomlyBtn.onClick.AddListener(SwitchStartGameRandomlyValue);

    }

    /// <summary>
    /// levelIndex defaults to 1; for example, the map panel opens a level with only its id, which
    /// lands on index 1.
    /// </summary>
    public void Open(int levelId, int levelIndex = 1)
    {
        curLevelId = levelId;
        curLevelIndex = levelIndex;

        curLevelRecord = GameSystem.Instance.GameRecord.GetLevelRecord(curLevelId);

        TryToShowImg(curLevelIndex);

        for (int i = 0; i < levelIndexBtns.Length; i++)
        {
            levelIndexBtns[i].Refresh(curLevelRecord);
        }
        levelIndexBtnTemplate.gameObject.SetActive(false);

        ChangeBtnSignPos();

        // The start button may still be hidden from the last level opened. For an unplayed index 1,
        // the start button and marker stay hidden until the player taps index 1.
        startBtn.gameObject.SetActive(true);
        if (curLevelIndex == 1 && !curLevelRecord.GetLevelIndexRecord(curLevelIndex).HasRecord)
        {
            startBtn.gameObject.SetActive(false);
            curBtnSign.gameObject.SetActive(false);
        }

        RefreshChallengeConsumeAndShowCompleteChallengeSign(new LevelInfo(curLevelId, curLevelIndex), levelModeSystem.CurMode);

        // The random-layout toggle appears only when all of the level's challenges are done;
        // otherwise it is hidden and reset to the fixed layout, so a hidden toggle cannot leave
        // random mode on.
        if(CurLevelRecord.HasCompletedAllChallenge())
        {
            startGameRandomlyBtn.gameObject.SetActive(true);
        }
        else
        {
            startGameRandomlyBtn.gameObject.SetActive(false);
            ResetStartGameRandomlyValue();
        }

        // 发送open事件
        OpenEvent?.Invoke(new LevelInfo(levelId, levelIndex));

        gameObject.SetActive(true);
    }

    private void Close()
    {
        ChangeLevelMode();
        Hide();

        CloseEvent?.Invoke();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void TryToShowImg(int levelIndex)
    {
        if (curLevelRecord.GetLevelIndexRecord(levelIndex).HasRecord)
        {
            ShowLevelImg(levelIndex);
        }
        else
        {
            levelImg.enabled = false;
        }
    }

    private void ShowLevelImg(int levelIndex)
    {
        levelImg.sprite = GameSystem.Instance.LevelSystem.GetTargetLevelIndexSprite(new LevelInfo(curLevelId, levelIndex));

        if (!levelImg.enabled)
        {
            levelImg.enabled = true;
        }
    }

    public void ChangCurIndex(int levelIndex)
    {
        // Tapping a new index resets the mode; tapping the current index again advances to the
        // next mode only if that index has a record, so an unplayed index stays on the reset mode.
        if (curLevelIndex != levelIndex)
        {
            curLevelIndex = levelIndex;
            ChangeLevelMode();
        }
        else
        {
            if (curLevelRecord.GetLevelIndexRecord(curLevelIndex).HasRecord)
            {
                ChangeLevelMode(false);
            }
            else
            {
                ChangeLevelMode();
            }
        }

        // Opening on an unplayed index 1 hides the start button; the first tap on index 1 shows it
        // again unless the completed-challenge sign is showing.
        if (levelIndex == 1 && !startBtn.gameObject.activeSelf && !completeChallengeSignGo.activeSelf)
        {
            startBtn.gameObject.SetActive(true);
        }

        TryToShowImg(levelIndex);

        ChangeBtnSignPos();

        ChangeCurLevelIndexEvent?.Invoke(new LevelInfo(curLevelId, curLevelIndex));
    }

    private void StartGame()
    {
        LevelMode mode = levelModeSystem.CurMode;

        // Non-Normal modes need enough coins: on a shortfall CoinNotEnough is called and the
        // window stays open; otherwise the cost is subtracted before the game starts.
        if (mode != LevelMode.Normal)
        {
            int needCoin = levelModeSystem.GetEnterNeedCoinNum(new LevelInfo(curLevelId, curLevelIndex), mode);
            int coinNum = GameSystem.Instance.GameRecord.Coin;

            if (needCoin > coinNum)
            {
                GameSystem.Instance.CoinNotEnough();
                return;
            }

            GameSystem.Instance.GameRecord.SubtractCoin(needCoin);
        }

        GameSystem.Instance.StartNewGame(new LevelInfo( curLevelId, curLevelIndex), mode, StartGameRandomly);
        Hide();
    }

    private void ChangeBtnSignPos()
    {
        // The marker is reparented onto the current button and stretched over it with full anchors
        // and zero offsets; for example, index 3 uses levelIndexBtns[2].
        curBtnSign.SetParent(levelIndexBtns[curLevelIndex - 1].transform);

        curBtnSign.anchorMin = Vector2.zero;
        curBtnSign.anchorMax = Vector2.one;
        curBtnSign.anchoredPosition = Vector2.zero;
        curBtnSign.sizeDelta = Vector2.zero;

        if (!curBtnSign.gameObject.activeSelf)
        {
            curBtnSign.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// isReset true resets the mode and false advances to the next one; listeners hear about the
    /// new mode before the start button and cost text are refreshed.
    /// </summary>
    private void ChangeLevelMode(bool isReset = true)
    {
        if(isReset)
        {
            levelModeSystem.ResetMode();
        }
        else
        {
            levelModeSystem.NextMode();
        }

        LevelInfo levelInfo = new LevelInfo(curLevelId, curLevelIndex);
        LevelMode mode = levelModeSystem.CurMode;

        ChangeLevelModeEvent?.Invoke(levelInfo, mode);

        RefreshChallengeConsumeAndShowCompleteChallengeSign(levelInfo, mode);
    }

    private void RefreshChallengeConsumeAndShowCompleteChallengeSign(LevelInfo levelInfo, LevelMode mode)
    {
        if(mode != LevelMode.Normal)
        {
            // A challenge already completed at this index hides the start button and shows the
            // completed sign instead of a cost.
            if(curLevelRecord.GetLevelIndexRecord(curLevelIndex).HasCompletedChallenge(mode))
            {
                startBtn.gameObject.SetActive(false);
                completeChallengeSignGo.SetActive(true);
            }
            else
            {
                startBtn.gameObject.SetActive(true);
                completeChallengeSignGo.SetActive(false);

                int needCoin = levelModeSystem.GetEnterNeedCoinNum(levelInfo, mode);
                int coinNum = GameSystem.Instance.GameRecord.Coin;
                string str = "光明：{0}/{1}";

                // The balance turns red when it is short; for example, 5 coins against a cost of 8
                // shows the 5 in red before the /8.
                if (needCoin > coinNum)
                {
                    str = "光明：<color=red>{0}</color>/{1}";
                }

                enterModeConsumeText.text = string.Format(str, coinNum, needCoin);

                enterModeConsumeBgGo.SetActive(true);
            }
        }
        else
        {
            // In Normal mode, index 1 with both the start button and the completed sign hidden
            // keeps the start button and marker hidden; in every other case both are shown.
            if(curLevelIndex == 1 && !startBtn.gameObject.activeSelf && !completeChallengeSignGo.activeSelf)
            {
                startBtn.gameObject.SetActive(false);
                curBtnSign.gameObject.SetActive(false);
            }
            else
            {
                startBtn.gameObject.SetActive(true);
                curBtnSign.gameObject.SetActive(true);
            }

            completeChallengeSignGo.SetActive(false);
            enterModeConsumeBgGo.SetActive(false);
        }
    }

    private void ResetStartGameRandomlyValue()
    {
        StartGameRandomly = false;
    }

    private void SwitchStartGameRandomlyValue()
    {
        StartGameRandomly = !StartGameRandomly;
    }
}
