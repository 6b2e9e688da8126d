/*
 * Moves a marker onto whichever grid becomes current and shows it there. The marker is hidden when
 * the current grid is cleared, when the light map completes or stops, or when a challenge stops.
 * Init runs from Start and subscribes to GameSystem and its LightMap, and OnDestroy unsubscribes
 * the same handlers.
 */
using UnityEngine;

public class LockSign : MonoBehaviour
{
    [SerializeField]
    private GameObject appearance = null;

    private LightMap lightMap;

    private void Start()
    {
        Init();
    }

    private void OnDestroy()
    {
        if(GameSystem.Instance != null)
        {
            GameSystem.Instance.SetCurGridEvent -= OnSetCurGrid;
            GameSystem.Instance.StopChallengeEvent -= OnStopChallenge;
        }

        if (lightMap != null)
        {
            lightMap.CompleteEvent -= OnComplete;
            lightMap.StopGameEvent -= Hide;
        }
    }

    private void Init()
    {
        appearance.SetActive(false);
        GameSystem.Instance.SetCurGridEvent += OnSetCurGrid;
        GameSystem.Instance.StopChallengeEvent += OnStopChallenge;

        lightMap = GameSystem.Instance.LightMap;
        lightMap.CompleteEvent += OnComplete;
        lightMap.StopGameEvent += Hide;
    }

    private void OnSetCurGrid(LightGrid grid)
    {
        // A null grid only hides an already visible marker; a non-null grid moves the marker to
        // the grid's position and shows it if it is hidden.
        if(grid == null && appearance.activeSelf)
        {
            appearance.SetActive(false);
            return;
        }

        if(grid != null)
        {
            transform.position = grid.transform.position;

            if(!appearance.activeSelf)
            {
                appearance.SetActive(true);
            }
        }
    }

    private void OnComplete()
    {
        Hide();
    }

    private void OnStopChallenge()
    {
        Hide();
    }

    private void Hide()
    {
        appearance.SetActive(false);
    }
}
