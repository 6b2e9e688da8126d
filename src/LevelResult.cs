/*
 * Shows the end-of-level result once the light map reports completion. In Normal mode it takes the
 * elapsed time and tap count, compares them with the stored bests, saves new bests, unlocks the
 * next index, awards coins and opens the normal window after a delay. In a challenge mode it stops
 * the challenge, marks it completed and opens the success window with a fixed reward. The current
 * LevelInfo comes from map creation, from the select window opening, or from the result itself, so
 * that confirming can reopen the select window at the same level. Init must run before any of
 * these events fire.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;



public class LevelResult : MonoBehaviour
{
    [SerializeField] GameObject bg;
    [SerializeField] float delayShowWindowTime = 1.5f;

    /// <summary>
    /// Fetched from GameSystem in Init; OnDestroy checks them for null because Init may never have
    /// run.
    /// </summary>
    LightMap lightMap;
    GameRecord gameRecord;
    SelectLevelWindow selectLevelWindow;



    #region Result
    [SerializeField] GameObject bgGo;

    TimeAndNumRecord timeAndNumRecord;

    // 正常窗口
    [SerializeField] GameObject window;
    [SerializeField] Text timeTxt;
    [SerializeField] GameObject newTimeRecordSign;
    [SerializeField] Text numTxt;
    [SerializeField] GameObject newNumRecordSign;
    [SerializeField] Text coinTxt;
    [SerializeField] Button confirmBtn;
    /// <summary>
    /// Level the result refers to; ReturnToSelectLevelWindow reads its id and index.
    /// </summary>
    LevelInfo levelInfo;
    /// <summary>
    /// Snapshot taken from the record before its counters stop, and used by
    /// OpenNormalModeResultWindow.
    /// </summary>
    int time;
    int num;

    // 挑战模式成功窗口
    [SerializeField] GameObject successWindow;
    [SerializeField] Text successGetCoinNumText;
    [SerializeField] Button successConfirmBtn;

    void OnDestroy()
    {
        if (lightMap != null)
        {
            lightMap.CompleteWithLevelInfoEvent -= ShowResult;
            lightMap.CreateMapCompletelyEvent -= OnCreateLightMap;
        }

        if (selectLevelWindow != null)
        {
            selectLevelWindow.OpenEvent -= OnOpenSelectLevelWindow;
        }
    }

    public void Init()
    {
        HideWindow();

        lightMap = GameSystem.Instance.LightMap;
        lightMap.CompleteWithLevelInfoEvent += ShowResult;
        lightMap.CreateMapCompletelyEvent += OnCreateLightMap;

        timeAndNumRecord = GameSystem.Instance.TimeAndNumRecord;

        gameRecord = GameSystem.Instance.GameRecord;

        selectLevelWindow = GameSystem.Instance.SelectLevelWindow;
        selectLevelWindow.OpenEvent += OnOpenSelectLevelWindow;

        confirmBtn.onClick.AddListener(ReturnToSelectLevelWindow);
        successConfirmBtn.onClick.AddListener(ReturnToSelectLevelWindow);
    }

    void OnOpenSelectLevelWindow(LevelInfo levelInfo)
    {
        // Only sets the level when nothing has set it yet, so it does not replace the level set by
        // map creation or by a result.
        if (this.levelInfo == null)
        {
            this.levelInfo = levelInfo;
        }
    }

    void ShowResult(LevelInfo levelInfo, LevelMode mode)
    {
        bg.SetActive(true);

        this.levelInfo = levelInfo;

        if (mode == LevelMode.Normal)
        {
            ShowNormalResult(levelInfo);
        }
        else
        {
            timeAndNumRecord.StopChallenge(mode);
            // The challenge is recorded as completed before the reward is given; this branch does
            // not compare the achieved time or count.
            gameRecord.GetLevelRecord(levelInfo.LevelId).GetLevelIndexRecord(levelInfo.LevelIndex).CompleteChallenge(mode);
            OpenChallengeSuccessWindow(levelInfo, mode);
        }

        bgGo.SetActive(true);
    }

    void ShowNormalResult(LevelInfo levelInfo)
    {
        time = timeAndNumRecord.MyTime;
        num = timeAndNumRecord.Num;
        timeAndNumRecord.StopTime();
        timeAndNumRecord.StopCountNum();

        OpenNormalModeResultWindow();
    }

    void HideWindow()
    {
        // Each object is deactivated only if it is active, so calling this while everything is
        // already hidden changes nothing.
        if (bgGo.activeSelf)
        {
            bgGo.SetActive(false);
        }
        if (window.activeSelf)
        {
            window.SetActive(false);
        }
        if (successWindow.activeSelf)
        {
            successWindow.SetActive(false);
        }
        if (bg.activeSelf)
        {
            bg.SetActive(false);
        }
    }

    #region SHowResult
    void OpenNormalModeResultWindow()
    {
        numTxt.text = num.ToString();
        timeTxt.text = TimeAndNumRecord.IntTimeToStr(time);

        bool isNewTime = false;
        bool isNewNum = false;

        LevelRecord levelRecord = gameRecord.GetLevelRecord(levelInfo.LevelId);
        // Clearing the highest index marks the whole level as completed in normal mode.
        if (levelInfo.LevelIndex == LevelRecord.MaxLevelIndex)
        {
            levelRecord.NormalModeCompleted();
        }
        LevelIndexRecord levelIndexRecord = levelRecord.GetLevelIndexRecord(levelInfo.LevelIndex);
        // A first clear counts as a new best for both time and count.
        if (!levelIndexRecord.HasRecord)
        {
            isNewTime = true;
            isNewNum = true;
        }
        else
        {
            // Only a strictly lower value is a record; matching the stored best is not.
            if (levelIndexRecord.MinTime > time)
            {
                isNewTime = true;
            }
            if (levelIndexRecord.MinNum > num)
            {
                isNewNum = true;
            }
        }

        if (isNewTime)
        {
            levelIndexRecord.SetMinTime(time);
            newTimeRecordSign.SetActive(true);
        }
        else
        {
            newTimeRecordSign.SetActive(false);
        }
        if (isNewNum)
        {
            levelIndexRecord.SetMinNum(num);
            newNumRecordSign.SetActive(true);
        }
        else
        {
            newNumRecordSign.SetActive(false);
        }

        // Unlocks only when this index is at or beyond the highest unlocked index, so replaying an
        // earlier index unlocks nothing.
        if (levelRecord.MaxUnlockLevelIndex <= levelInfo.LevelIndex)
        {
            levelRecord.UnLock();
        }

        int coinNum = CalcCanGetCoinNum(levelInfo.LevelId, levelInfo.LevelIndex, isNewTime, isNewNum);
        gameRecord.AddCoin(coinNum);
        coinTxt.text = coinNum.ToString();

        // The coins are added at once; only the window waits delayShowWindowTime seconds before it
        // appears.
        StartCoroutine(OpenWindowCoroutine(delayShowWindowTime, window));
    }

    int CalcCanGetCoinNum(int levelId, int levelIndex, bool isNewTime, bool isNewNum)
    {
        // Base reward is id times index times 2, doubled for each new record: id 2 and index 3
        // with both records gives 12, then 24, then 48.
        int coinNum = (levelId * levelIndex) * 2;
        if (isNewTime)
        {
            coinNum *= 2;
        }
        if (isNewNum)
        {
            coinNum *= 2;
        }
        return coinNum;
    }

    IEnumerator OpenWindowCoroutine(float delayTime, GameObject go)
    {
        // WaitForSeconds uses scaled time, and the coroutine stops if this object is disabled or
        // destroyed before the delay ends.
        yield return new WaitForSeconds(delayTime);

        go.SetActive(true);
    }

    public void ReturnToSelectLevelWindow()
    {
        // Clears the grids, reopens the select window at the same id and index, then hides every
        // result object.
        lightMap.DestroyAllGrids();
        selectLevelWindow.Open(levelInfo.LevelId, levelInfo.LevelIndex);
        HideWindow();
    }

    void OpenChallengeSuccessWindow(LevelInfo levelInfo, LevelMode mode)
    {
        int getCoinNum = GetChallengeSuccessGetCoinNum(levelInfo, mode);
        gameRecord.AddCoin(getCoinNum);
        successGetCoinNumText.text = getCoinNum.ToString();

        StartCoroutine(OpenWindowCoroutine(delayShowWindowTime, successWindow));
    }

    int GetChallengeSuccessGetCoinNum(LevelInfo levelInfo, LevelMode mode)
    {
        // The challenge reward ignores the mode: index 4 gives 40 coins.
        return levelInfo.LevelIndex * 10;
    }
    #endregion

    void OnCreateLightMap()
    {
        // Takes the level of each newly created map, so the result and the return target follow
        // the level being played.
        levelInfo = lightMap.CurLevelInfo;
    }
    #endregion
}
