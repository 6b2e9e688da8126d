/*
 * Drives one numbered level button in the select window. Init wires the click handler, the
 * window's open event and the two child sign components, and Refresh sets the locked state from
 * the level record. Clicking an unlocked button asks the window to make this index current. The
 * window's open event is passed on as OpenSelectWindowEvent for the completion sign.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LevelIndexBtn : MonoBehaviour
{
    [SerializeField]
    private Text indexText = null;

    [SerializeField]
    private Image lockImg = null;

    private Button btn;

    private SelectLevelWindow window;

    [SerializeField]
    private LevelBtnLockSign lockSign = null;

    [SerializeField]
    private LevelCompleteSign levelCompleteSign = null;

    public int Id { get; private set; }

    public bool BeLocked { get; private set; }

    public SelectLevelWindow Window
    {
        get
        {
            return window;
        }
    }

    public event Action<LevelInfo> OpenSelectWindowEvent;

    private void OnDestroy()
    {
        if (window != null)
        {
            window.OpenEvent -= OnOpenSelectLevelWindow;
        }
    }

    public void Init(int id, SelectLevelWindow window)
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(OnBtnClick);
        this.window = window;
        window.OpenEvent += OnOpenSelectLevelWindow;
        Id = id;
        indexText.text = id.ToString();
        lockSign.Init(btn);
        levelCompleteSign.Init(this);
    }

    public void Refresh(LevelRecord curLevelRecord)
    {
        // Indices up to MaxUnlockLevelIndex are unlocked; for example, with a maximum of 3,
        // buttons 1 to 3 unlock and 4 onward show the lock sign.
        if(curLevelRecord.MaxUnlockLevelIndex >= Id)
        {
            UnLock();

            if (curLevelRecord.GetLevelIndexRecord(Id).HasRecord)
            {
                lockSign.Hide();
            }
            else
            {
                lockSign.ShowCanUnlockSign();
                // An unlocked but unplayed index gets an extra click listener that clears its
                // can-unlock sign on the first tap.
                btn.onClick.AddListener(lockSign.Unlock);
            }
        }
        else
        {
            Lock();
            lockSign.ShowLockSign();
        }
    }

    public void Lock()
    {
        BeLocked = true;
        lockImg.enabled = true;
    }

    public void UnLock()
    {
        BeLocked = false;
        lockImg.enabled = false;
    }

    private void OnBtnClick()
    {
        if(!BeLocked)
        {
            window.ChangCurIndex(Id);
        }
    }

    public void OnOpenSelectLevelWindow(LevelInfo levelInfo)
    {
        OpenSelectWindowEvent?.Invoke(levelInfo);
    }
}
