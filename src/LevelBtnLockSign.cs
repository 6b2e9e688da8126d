/*
 * Shows or hides a level button's lock image; for an index that is unlocked but unplayed, it also
 * fires the Shake trigger 0.1 seconds after showing it.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelBtnLockSign : MonoBehaviour
{
    [SerializeField]
    private GameObject lockImgGo = null;

    [SerializeField]
    private Animator anim = null;

    private const string AnimCanUnlockTriggerName = "Shake";

    private Button btn;

    public void Init(Button btn)
    {
        this.btn = btn;
    }

    public void ShowLockSign()
    {
        lockImgGo.SetActive(true);
    }

    public void Hide()
    {
        lockImgGo.SetActive(false);
    }

    public void ShowCanUnlockSign()
    {
        Invoke("DelayToShowCanUnlockSign", 0.1f);
        ShowLockSign();
    }

    public void Unlock()
    {
        Hide();
        // Refresh adds this method as a click listener, and removing it here means the first click
        // clears the sign and later clicks leave it alone.
        btn.onClick.RemoveListener(Unlock);
    }

    private void DelayToShowCanUnlockSign()
    {
        anim.SetTrigger(AnimCanUnlockTriggerName);
    }
}
