/*
 * Marks which of the three modes are complete on one level index button and animates the mark for
 * the selected mode. Init subscribes to the mode system, the button's open-window event and the
 * window's index-change event, and OnDestroy removes those same handlers. When the window opens,
 * the marks appear only if this index has a record. An open, a mode change or an index change each
 * runs SetSignAnim, which highlights one mark only when the selected index equals this button's
 * index.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelCompleteSign : MonoBehaviour
{
    /// <summary>
    /// 普通下完成的颜色
    /// </summary>
    [SerializeField]
    private Color completeColor = Color.white;

    /// <summary>
    /// 挑战模式下没完成的颜色
    /// </summary>
    [SerializeField]
    private Color notCompleteColor = Color.black;

    private LevelIndexBtn levelIndexBtn;

    private GameRecord gameRecord;

    [Header("各标志")]
    [SerializeField]
    private Image normalModeSign = null;

    [SerializeField]
    private Image timeModeSign = null;

    [SerializeField]
    private Image numModeSign = null;

    /// <summary>
    /// Copied from the button's Id in Init and compared with the window's selected index to decide
    /// whether this button's marks get highlighted.
    /// </summary>
    private int levelIndex;

    private LevelModeSystem levelModeSystem;

    /// <summary>
    /// Animators on the parents of the three mark images, looked up once in InitAnim; curAnim is
    /// the one currently set to Selected, or null.
    /// </summary>
    private Animator normalAnim;
    private Animator timeAnim;
    private Animator numAnim;
    private Animator curAnim;

    private const string AnimSelectedParamName = "Selected";

    private void OnDestroy()
    {
        if (levelIndexBtn != null)
        {
            levelIndexBtn.OpenSelectWindowEvent -= OnOpenSelectLevelWindow;

            if(levelIndexBtn.Window != null)
            {
                levelIndexBtn.Window.ChangeCurLevelIndexEvent -= OnSelectLevelWindowChangeCurLevelIndex;
            }
        }

        if(levelModeSystem != null)
        {
            levelModeSystem.SetModeEvent -= OnSetMode;
        }
    }

    public void Init(LevelIndexBtn levelIndexBtn)
    {
        gameRecord = GameSystem.Instance.GameRecord;

        levelModeSystem = GameSystem.Instance.LevelModeSystem;
        levelModeSystem.SetModeEvent += OnSetMode;

        this.levelIndexBtn = levelIndexBtn;
        levelIndexBtn.OpenSelectWindowEvent += OnOpenSelectLevelWindow;
        levelIndexBtn.Window.ChangeCurLevelIndexEvent += OnSelectLevelWindowChangeCurLevelIndex;
        levelIndex = levelIndexBtn.Id;
        InitAnim();
    }

    private void OnOpenSelectLevelWindow(LevelInfo levelInfo)
    {
        if(gameRecord == null)
        {
            gameRecord = GameSystem.Instance.GameRecord;
        }

        LevelIndexRecord indexRecord = gameRecord.GetLevelRecord(levelInfo.LevelId).GetLevelIndexRecord(levelIndex);

        // With a record, Normal always uses completeColor, while Time and Num use notCompleteColor
        // until their challenge flag is set; with no record, all three marks are hidden.
        if (indexRecord.HasRecord)
        {
            normalModeSign.gameObject.SetActive(true);
            timeModeSign.gameObject.SetActive(true);
            numModeSign.gameObject.SetActive(true);

            normalModeSign.color = completeColor;
            timeModeSign.color = indexRecord.HasCompleteTimeChallenge ? completeColor : notCompleteColor;
            numModeSign.color = indexRecord.HasCompleteNumChallenge ? completeColor : notCompleteColor;
        }
        else
        {
            normalModeSign.gameObject.SetActive(false);
            timeModeSign.gameObject.SetActive(false);
            numModeSign.gameObject.SetActive(false);
        }

        SetSignAnim(levelInfo.LevelIndex, levelModeSystem.CurMode);
    }

    private void OnSetMode(LevelMode mode)
    {
        // The mode event carries no level index, so the window's current index is read instead.
        SetSignAnim(levelIndexBtn.Window.CurLevelIndex, mode);
    }

    private void OnSelectLevelWindowChangeCurLevelIndex(LevelInfo levelInfo)
    {
        SetSignAnim(levelInfo.LevelIndex, levelModeSystem.CurMode);
    }

    private void SetSignAnim(int levelIndex, LevelMode mode)
    {
        // The previous highlight and its pending PlayAnim are cleared first, so this component has
        // at most one mark Selected at a time.
        if (curAnim != null)
        {
            curAnim.SetBool(AnimSelectedParamName, false);
            curAnim = null;
            CancelInvoke("PlayAnim");
        }

        if (levelIndex == this.levelIndex)
        {
            switch (mode)
            {
                case LevelMode.Normal:
                    curAnim = normalAnim;
                    break;
                case LevelMode.Time:
                    curAnim = timeAnim;
                    break;
                case LevelMode.Num:
                    curAnim = numAnim;
                    break;
            }

            // Selected is set 0.1 seconds later through PlayAnim, and the CancelInvoke above drops
            // a pending call if another change arrives within that delay.
            Invoke("PlayAnim", 0.1f);
        }
    }

    private void InitAnim()
    {
        curAnim = null;

        // Each animator sits on the parent of its mark image, not on the image itself.
        normalAnim = normalModeSign.transform.parent.GetComponent<Animator>();
        timeAnim = timeModeSign.transform.parent.GetComponent<Animator>();
        numAnim = numModeSign.transform.parent.GetComponent<Animator>();
    }

    private void PlayAnim()
    {
        curAnim.SetBool(AnimSelectedParamName, true);
    }
}
