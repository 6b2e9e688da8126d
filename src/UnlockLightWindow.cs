/*
 * Offers to unlock a light for coins. OpenWindow compares the cost with the current balance and
 * shows both, with the balance in red when short. The confirm button either pays and unlocks or
 * reports a shortfall, and then hides the window.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockLightWindow : MonoBehaviour
{
    [SerializeField]
    private GameObject windowGo = null;

    [SerializeField]
    private Button btn = null;

    [SerializeField]
    private Text consumeText = null;

    [SerializeField]
    private Button clostBtn = null;

    private bool canUnlock;

    private MyLight curLight;

    public void Init()
    {
        Hide();
        btn.onClick.AddListener(OnBtnClick);
        clostBtn.onClick.AddListener(Hide);
    }

    public void OpenWindow(MyLight light)
    {
        curLight = light;

        int need = curLight.GetUnlockNeedCoin();
        int have = GameSystem.Instance.GameRecord.Coin;

        // canUnlock is fixed when the window opens, and confirming later uses this flag rather
        // than checking the balance again.
        canUnlock = need <= have;

        string str = "光明：{0}/{1}";
        if(!canUnlock)
        {
            str = "光明：<color=red>{0}</color>/{1}";
        }

        consumeText.text = string.Format(str, have, need);

        windowGo.SetActive(true);
    }

    private void Hide()
    {
        windowGo.SetActive(false);
    }

    private void OnBtnClick()
    {
        if(canUnlock)
        {
            GameSystem.Instance.GameRecord.SubtractCoin(curLight.GetUnlockNeedCoin());
            curLight.UnlockLight();
        }
        else
        {
            GameSystem.Instance.CoinNotEnough();
        }

        Hide();
    }
}
