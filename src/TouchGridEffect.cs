/*
 * Shows feedback for one grid object by listening to events from the TouchGrid and LightGrid
 * components on the same object. Start subscribes and OnDestroy unsubscribes. A touch plays a
 * sound picked by its result and, on success, the touch animation. A change to On replays the
 * light effect.
 */
using UnityEngine;

public class TouchGridEffect : MonoBehaviour
{
    private TouchGrid touchGrid;
    private LightGrid grid;
    private Animator anim;

    private const string TouchAnimTriggerName = "Touch";

    [Header("音效")]
    [SerializeField] private AudioClip touchSuccessClip;
    [SerializeField] private AudioClip touchFailClip;
    [SerializeField] private AudioClip touchForceOnClip;

    [Header("光效")]
    [SerializeField] private GameObject turnOnEffect;

    void Start()
    {
        Init();
    }

    private void OnDestroy()
    {
        // The null checks cover Init never having run, since Start may not have been called before
        // the object is destroyed.
        if (touchGrid != null)
        {
            touchGrid.TouchEvent -= OnTouch;
        }

        if (grid != null)
        {
            grid.StateChangeEvent -= OnChangeState;
        }
    }

    private void Init()
    {
        touchGrid = GetComponent<TouchGrid>();
        touchGrid.TouchEvent += OnTouch;
        grid = GetComponent<LightGrid>();
        grid.StateChangeEvent += OnChangeState;
        anim = GetComponent<Animator>();
        // Hidden at start so it only appears after a switch to On.
        turnOnEffect.SetActive(false);
    }

    private void OnTouch(bool isSuccessfulTouch, bool isForceOn)
    {
        // Every branch below overwrites this value.
        AudioClip clipToPlay = touchSuccessClip;
        if (isSuccessfulTouch)
        {
            anim.SetTrigger(TouchAnimTriggerName);
            // 强行打开
            if (isForceOn)
            {
                clipToPlay = touchForceOnClip;
            }
            else
            {
                clipToPlay = touchSuccessClip;
            }
        }
        else
        {
            clipToPlay = touchFailClip;
        }

        GameSystem.Instance.PlaySound(clipToPlay);
    }

    private void OnChangeState(GridState state)
    {
        if (state == GridState.On) // 从关闭状态点亮时触发
        {
            // Turning it off first means the effect object is enabled again, so it restarts even
            // if it is still active from an earlier switch.
            turnOnEffect.SetActive(false);
            turnOnEffect.SetActive(true);
        }
    }
}
