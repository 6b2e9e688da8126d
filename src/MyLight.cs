/*
 * A level light in the world, whose look follows its level's LevelRecord. Init positions it from
 * screen factors, reads the record's unlock state, picks the matching appearance and subscribes to
 * the record's events. CannotUnlocked shows nothing, CanBeUnlocked shows the hidden effect, and
 * Unlocked shows either the unlock effect or a sprite for its progress. SetCanbeUnlockState and
 * UnlockLight each advance the record by one step, only from the expected previous state, so
 * repeated calls do nothing.
 */
using UnityEngine;

public class MyLight : MonoBehaviour
{
    [SerializeField]
    private int levelId;

    private LevelRecord levelRecord;

    /// <summary>
    /// 隐藏时候的特效
    /// </summary>
    [SerializeField]
    private GameObject hideEffect;

    /// <summary>
    /// 解锁时候的特效
    /// </summary>
    [SerializeField]
    private GameObject unlockEffect;

    /// <summary>
    /// 显示的外观
    /// </summary>
    [SerializeField]
    private GameObject appearance;

    [SerializeField]
    private SpriteRenderer appearanceRenderer;

    [SerializeField]
    private GameObject lightEffect;

    [SerializeField]
    private GameObject completeChallengeEffect;

    #region 位置相关

    [Header("位置相关")]
    [SerializeField]
    [Range(0, 1)]
    private float posXFactor = 0.5f;

    [SerializeField]
    [Range(0, 1)]
    private float posYFactor = 0.5f;

    #endregion

    public int LevelId
    {
        get { return levelId; }
    }

    public LightUnlockState LightUnlockState { get; private set; }

    private LightsSystem lightsSystem;

    #region 创建/销毁

    void OnDestroy()
    {
        if (levelRecord != null)
        {
            levelRecord.UnlockEvent -= SetUnlockAppearance;
            levelRecord.CompleteAllChallengeEvent -= OnCompleteAllChallenge;
        }
    }

    public void Init(LightsSystem lightsSystem)
    {
        this.lightsSystem = lightsSystem;

        InitPos();  // 初始化位置

        levelRecord = GameSystem.Instance.GameRecord.GetLevelRecord(LevelId);
        // Later unlocks on the record refresh the appearance through this handler.
        levelRecord.UnlockEvent += SetUnlockAppearance;

        // 初始化解锁状态
        InitLightUnlockState();
        // 设置可解锁时候的外观
        switch (LightUnlockState)
        {
            case LightUnlockState.Unlocked:
                SetUnlockAppearance(levelRecord.MaxUnlockLevelIndex);
                break;
            case LightUnlockState.CanBeUnlocked:
                SetCanBeUnlockedAppearance();
                break;
            case LightUnlockState.CannotUnlocked:
                unlockEffect.SetActive(false);
                hideEffect.SetActive(false);
                appearance.SetActive(false);
                break;
        }

        if (levelRecord.HasCompletedAllChallenge())
        {
            completeChallengeEffect.SetActive(true);
        }
        else
        {
            completeChallengeEffect.SetActive(false);
            // This listens until the first completion, which removes it in OnCompleteAllChallenge,
            // or until OnDestroy.
            levelRecord.CompleteAllChallengeEvent += OnCompleteAllChallenge;
        }
    }

    private void SetCanBeUnlockedAppearance()
    {
        unlockEffect.SetActive(false);
        hideEffect.SetActive(true);
        appearance.SetActive(false);
    }

    private void SetUnlockAppearance(int maxUnlockLevelIndex)
    {
        // Unlocked but with no result yet on index 1: only the unlock effect is shown.
        if (maxUnlockLevelIndex == 1 && !levelRecord.GetLevelIndexRecord(maxUnlockLevelIndex).HasRecord)
        {
            unlockEffect.SetActive(true);
            hideEffect.SetActive(false);
            appearance.SetActive(false);
        }
        else
        {
            unlockEffect.SetActive(false);
            hideEffect.SetActive(false);

            // Shows the sprite for the index below the highest unlocked one; for example, a
            // highest index of 3 shows index 2.
            appearanceRenderer.sprite = GameSystem.Instance.LevelSystem.GetTargetLevelIndexSprite(new LevelInfo(LevelId, maxUnlockLevelIndex - 1));

            // Only when the last index is unlocked and has a result does the sprite move to that
            // index and the glow turn on.
            if (maxUnlockLevelIndex == LevelRecord.MaxLevelIndex && levelRecord.GetLevelIndexRecord(maxUnlockLevelIndex).HasRecord)
            {
                appearanceRenderer.sprite = GameSystem.Instance.LevelSystem.GetTargetLevelIndexSprite(new LevelInfo(LevelId, maxUnlockLevelIndex));

                lightEffect.SetActive(true);
            }
            else
            {
                lightEffect.SetActive(false);
            }

            appearance.SetActive(true);
        }

    }
    #endregion

    private void InitLightUnlockState()
    {
        LightUnlockState = levelRecord.LightUnlockState;
    }

    public void SetCanbeUnlockState()
    {
        // Acts only from CannotUnlocked, so a light that is already unlockable or unlocked keeps
        // its look.
        if (levelRecord.LightUnlockState == LightUnlockState.CannotUnlocked)
        {
            levelRecord.SetCanbeUnlockLightState();
            LightUnlockState = levelRecord.LightUnlockState;
            SetCanBeUnlockedAppearance();
        }
    }

    public void UnlockLight()
    {
        // Acts only from CanBeUnlocked, so a locked light cannot skip straight to unlocked.
        if (levelRecord.LightUnlockState == LightUnlockState.CanBeUnlocked)
        {
            levelRecord.UnlockLight();
            LightUnlockState = levelRecord.LightUnlockState;
            SetUnlockAppearance(levelRecord.MaxUnlockLevelIndex);
        }
    }

    /// <summary>
    /// 获取点亮该灯总共所需的硬币数量
    /// </summary>
    public int GetUnlockNeedCoin()
    {
        // Any level id other than 1..5 keeps this value.
        var unlockNeedCoin = 99999;

        switch (LevelId)
        {
            case 1:
                unlockNeedCoin = 0;
                break;
            case 2:
                unlockNeedCoin = 200;
                break;
            case 3:
                unlockNeedCoin = 100;
                break;
            case 4:
                unlockNeedCoin = 300;
                break;
            case 5:
                unlockNeedCoin = 500;
                break;
        }

        return unlockNeedCoin;
    }

    [ContextMenu("设置位置")]
    private void InitPos()
    {
        // Needs lightsSystem, which is set in Init.
        transform.position = lightsSystem.GetPos(posXFactor, posYFactor);
    }

    private void OnCompleteAllChallenge(int levelId)
    {
        completeChallengeEffect.SetActive(true);
        levelRecord.CompleteAllChallengeEvent -= OnCompleteAllChallenge;
    }
}
