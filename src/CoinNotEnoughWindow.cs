/*
 * Simple popup that starts hidden after Init. Show opens it, and its close button hides it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinNotEnoughWindow : MonoBehaviour
{
   [SerializeField]
   private GameObject windowGo;
   [SerializeField]
   private Button closeBtn;

   public void Init()
   {
      // The listener is added only once here, so Init should run only once.
      closeBtn.onClick.AddListener(Close);
      Hide();
   }

   public void Show()
   {
      windowGo.SetActive(true);
   }

   public void Hide()
   {
      windowGo.SetActive(false);
   }

   private void Close()
   {
      Hide();
   }
}
