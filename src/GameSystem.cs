/*
 * Acts as the scene's central hub: on Awake it finds each subsystem and window in the scene and
 * initializes them in dependency order, then exposes them through the static Instance. It also
 * tracks the currently selected grid and raises an event when that selection changes. It starts a
 * level by choosing a map seed and asking LightMap to build the map. It can wipe saved data and
 * reload the active scene, and it relays requests to stop a challenge as an event.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class GameSystem : MonoBehaviour
{
    /// <summary>
    /// Assigned at the start of Init, so it stays null until this component's Awake has run.
    /// </summary>
    public static GameSystem Instance
    {
        get;
        private set;
    }

    public LightMap LightMap
    {
        get;
        private set;
    }

    public LightMapLayout LightMapLayout
    {
        get;
        private set;
    }

    public LightGrid CurGrid
    {
        get;
        private set;
    }
    /// <summary>
    /// Raised only when SetCurGrid receives a different grid than the current one, including a
    /// change to null.
    /// </summary>
    public event System.Action<LightGrid> SetCurGridEvent;

    public EnergyProgress EnergyProgress
    {
        get;
        private set;
    }

    public EnergyProgressController EnergyProgressController
    {
        get;
        private set;
    }

    public LevelSystem LevelSystem
    {
        get;
        private set;
    }

    public SelectLevelWindow SelectLevelWindow
    {
        get;
        private set;
    }

    public GameRecord GameRecord
    {
        get;
        private set;
    }

    public TimeAndNumRecord TimeAndNumRecord
    {
        get;
        private set;
    }
    public LightInfoSystem LightInfoSystem
    {
        get;
        private set;
    }
    public AudioSystem AudioSystem
    {
        get;
        private set;
    }
    public LevelModeSystem LevelModeSystem
    {
        get;
        private set;
    }

    public CoinNotEnoughWindow CoinNotEnoughWindow
    {
        get;
        private set;
    }

    public ChallengeFailWindow ChallengeFailWindow
    {
        get;
        private set;
    }

    /// <summary>
    /// Levels whose LevelId is below this value get a fixed map seed. Levels at or above it get a
    /// random seed.
    /// </summary>
    public const int MaxLevelId = 5;

    public LevelResult LevelResult
    {
        get;
        private set;
    }

    public GameDataSystem GameDataSystem
    {
        get;
        private set;
    }

    public LightsSystem LightsSystem
    {
        get;
        private set;
    }

    public UnlockLightWindow UnlockLightWindow
    {
        get;
        private set;
    }

    private void Awake()
    {
        Init();
    }

    /// <summary>
    /// The order matters because several Init calls take previously found systems as arguments. For
    /// example, LightMap must be initialized before LightMapLayout, EnergyProgressController and
    /// LevelSystem receive it. If an object is missing from the scene, FindObjectOfType returns
    /// null and the following Init call throws.
    /// </summary>
    private void Init()
    {
        Instance = this;
        SetCurGrid(null);
        LightMap = FindObjectOfType<LightMap>();
        LightMap.Init();

        LightMapLayout = FindObjectOfType<LightMapLayout>();
        LightMapLayout.Init(LightMap);

        EnergyProgress = FindObjectOfType<EnergyProgress>();
        EnergyProgress.Init();

        EnergyProgressController = FindObjectOfType<EnergyProgressController>();
        EnergyProgressController.Init(EnergyProgress,LightMap);

        LevelSystem = FindObjectOfType<LevelSystem>();
        LevelSystem.Init(LightMap);

        LevelModeSystem = FindObjectOfType<LevelModeSystem>();
        LevelModeSystem.Init();
        
        SelectLevelWindow = FindObjectOfType<SelectLevelWindow>();
        SelectLevelWindow.Init(LevelModeSystem);

        GameRecord = FindObjectOfType<GameRecord>();

        GameDataSystem = FindObjectOfType<GameDataSystem>();
        GameDataSystem.Init(GameRecord);

        // GameRecord and GameDataSystem each receive the other. GameRecord is therefore looked up
        // first, but it is initialized only after GameDataSystem.
        GameRecord.Init(GameDataSystem);

        TimeAndNumRecord = FindObjectOfType<TimeAndNumRecord>();
        TimeAndNumRecord.Init();

        LightInfoSystem = FindObjectOfType<LightInfoSystem>();
        LightInfoSystem.Init();

        AudioSystem = FindObjectOfType<AudioSystem>();
        AudioSystem.Init();

        CoinNotEnoughWindow = FindObjectOfType<CoinNotEnoughWindow>();
        CoinNotEnoughWindow.Init();

        ChallengeFailWindow = FindObjectOfType<ChallengeFailWindow>();
        ChallengeFailWindow.Init();

        LevelResult = FindObjectOfType<LevelResult>();
        LevelResult.Init();

        LightsSystem = FindObjectOfType<LightsSystem>();
        LightsSystem.Init(GameRecord);

        UnlockLightWindow = FindObjectOfType<UnlockLightWindow>();
        UnlockLightWindow.Init();
    }

    public void SetCurGrid(LightGrid grid)
    {
        if(CurGrid != grid)
        {
            CurGrid = grid;
            SetCurGridEvent?.Invoke(grid);
        }
    }


    public void StartNewGame(LevelInfo levelInfo,LevelMode mode,bool layoutRandomly)
    {
        // Clears the selection so the new map does not start with a grid from the previous map
        // still selected.
        SetCurGrid(null);

        // With LevelId 2 and LevelIndex 7, the seed is 2 * 10000 + 7 = 20007, so the same level
        // always gets the same layout unless layoutRandomly replaces the seed.
        int seed = GetRandomSeedForCreateMap(levelInfo);
        if (layoutRandomly)
        {
            seed = Random.Range(0,10000);
        }

        LightMap.CreatMap(levelInfo, seed, mode);
    }

    public void ClearData()
    {
        GameDataSystem.DelData();
        Restart();
    }

    private void Restart()
    {
        // Reloading the active scene runs Awake again, so every system is found and initialized
        // again after the data has been deleted.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void Exit()
    {
        Application.Quit();
    }

    public event System.Action StopChallengeEvent;

    public void PlaySound(AudioClip clip)
    {
        AudioSystem.PlaySound(clip);
    }

    public void CoinNotEnough()
    {
        CoinNotEnoughWindow.Show();
    }

    public int GetRandomSeedForCreateMap(LevelInfo levelInfo)
    {
        if(levelInfo.LevelId < MaxLevelId)
        {
            return levelInfo.LevelId * 10000 + levelInfo.LevelIndex;
        }
        else
        {
            // Random.Range with integer arguments excludes the upper bound, so the seed falls
            // between 0 and 9999.
            return Random.Range(0, 10000);
        }
    }

    public void StopChallenge()
    {
        StopChallengeEvent?.Invoke();
    }
}
