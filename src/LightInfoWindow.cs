/*
 * Shows the name and description lines of the level chosen in the level-select window, and reveals
 * them step by step. Each time that window opens, SetInfo fills the texts, hiding the name as
 * "？？？" until the record has unlocked at least one info. The open button first spends an available
 * unlock on the name without opening the panel. Once the name is shown, it spends any available
 * unlock on the next description and opens the panel, with masks over the lines not yet unlocked.
 */
using UnityEngine;
using UnityEngine.UI;

public class LightInfoWindow : MonoBehaviour
{
    private SelectLevelWindow selectLevelWindow;
    private LightInfoSystem lightInfoSystem;
    private GameRecord gameRecord;
    [SerializeField] private Text nameTxt;
    [SerializeField] private Text[] descTxts;
    private Image[] descMaskImgs;

    [SerializeField] private Button openBtn;
    [SerializeField] private Button closeBtn;

    [SerializeField] private GameObject windowGo;
    [SerializeField] private GameObject newInfoSign;

    private LevelInfo curLevelInfo;

    private string curName;


    void Start()
    {
        Init();
    }

    void OnDisable()
    {
        if (selectLevelWindow != null)
        {
            selectLevelWindow.OpenEvent -= SetInfo;
        }
    }

    private void Init()
    {
        selectLevelWindow = GameSystem.Instance.SelectLevelWindow;

        selectLevelWindow.OpenEvent += SetInfo;
        lightInfoSystem = GameSystem.Instance.LightInfoSystem;
        gameRecord = GameSystem.Instance.GameRecord;

        InitDescMaskImgs();

        HideWindow();

        openBtn.onClick.AddListener(OnClickOpenBtn);
        closeBtn.onClick.AddListener(HideWindow);
    }

    private void InitDescMaskImgs()
    {
        descMaskImgs = new Image[descTxts.Length];

        for (int i = 0; i < descMaskImgs.Length; i++)
        {
            // Takes the first Image on the text's parent or under it, so each text's mask must be
            // the first Image found there.
            descMaskImgs[i] = descTxts[i].transform.parent.GetComponentInChildren<Image>();
        }
    }

    private void SetInfo(LevelInfo levelInfo)
    {
        curLevelInfo = levelInfo;

        var levelRecord = gameRecord.GetLevelRecord(curLevelInfo.LevelId);

        if (levelRecord.HaveUnlockInfo)
        {
            newInfoSign.SetActive(true);
        }
        else
        {
            newInfoSign.SetActive(false);
        }

        var lightInfo = lightInfoSystem.GetLightInfo(curLevelInfo.LevelId);
        // Entry 0 is the name, and it is also written to descTxts[0] in the loop below; the array
        // needs at least as many entries as there are description texts.
        curName = lightInfo[0];
        if (CanShowName(levelRecord))
        {
            nameTxt.text = curName;
        }
        else
        {
            nameTxt.text = "？？？";
        }

        for (int i = 0; i < descTxts.Length; i++)
        {
            descTxts[i].text = lightInfo[i];
        }
    }

    private bool CanShowName(LevelRecord levelRecord)
    {
        if (levelRecord.HasUnlockedInfoNum > 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    private void OnClickOpenBtn()
    {
        var levelRecord = gameRecord.GetLevelRecord(curLevelInfo.LevelId);

        // The placeholder text acts as the "name still hidden" flag, so changing that string in
        // SetInfo must also change it here.
        if (nameTxt.text == "？？？")
        {
            if (levelRecord.HaveUnlockInfo)
            {
                levelRecord.UnlockNameInfo();
                nameTxt.text = curName;
                // Unlocking the name may use the last available unlock; the new-info badge is
                // hidden only when none remain.
                if (!levelRecord.HaveUnlockInfo)
                {
                    newInfoSign.SetActive(false);
                }
            }
        }
        else
        {
            if (levelRecord.HaveUnlockInfo)
            {
                levelRecord.UnlockInfo();
                newInfoSign.SetActive(false);
            }

            for (int i = 0; i < descMaskImgs.Length; i++)
            {
                var image = descMaskImgs[i];

                // The first HasUnlockedInfoNum lines are shown. For example, with 2 unlocked,
                // masks 0 and 1 are off and the rest stay on.
                if (i < levelRecord.HasUnlockedInfoNum)
                {
                    image.enabled = false;
                }
                else
                {
                    image.enabled = true;
                }
            }

            OpenWindow();
        }
    }

    private void OpenWindow()
    {
        windowGo.SetActive(true);
    }

    private void HideWindow()
    {
        windowGo.SetActive(false);
    }
}
