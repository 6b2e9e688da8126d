/*
 * Plays a closing sequence. Init splits the Text's scene content into segments on '~'. OpenWindow
 * shows the background, spawns persistent music and reveals the segments one at a time. After a
 * delay the end button appears, and clicking it fades a white overlay in before
 * GameSystem.ClearData runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class DesignerWindow : MonoBehaviour
{
   [SerializeField]
   private float showCharInterval = 0.2f;
   [SerializeField]
   private GameObject bg;
   [SerializeField]
   private Button endBtn;
   [Header("文字内容")]
   [SerializeField]
   private Text text;
   [SerializeField]
   private float delayShowEndBtnTime = 2f;
   private string content;
   private string[] contents;
   [Header("背景音乐")]
   [SerializeField]
   private AudioLifeTime bgmTemplate;
   [Header("结束流程")]
   [SerializeField]
   private Image endImg;
   [SerializeField]
   private float endProcessDuration = 1f;
   private readonly Color EndImgBeginColor = new Color(1f, 1f, 1f, 0f);
   private readonly Color EndImgEndColor = Color.white;

   private void Start()
   {
      Init();
   }

   private void Init()
   {
      this.bg.SetActive(false);
      this.endBtn.gameObject.SetActive(false);
      endBtn.onClick.AddListener(End);
      this.endImg.color = EndImgBeginColor;
      // The Text's scene text is the full script and is read before ShowContent clears it; for
      // example "Hi~ there" splits into "Hi" and " there".
      this.content = text.text;
      contents = content.Split('~');
   }

   public void OpenWindow()
   {
      bg.SetActive(true);
      PlayMusic();
      ShowContent();
   }

   private void End()
   {
      endBtn.gameObject.SetActive(false);
      StartCoroutine(EndCoroutine());
   }

   private IEnumerator EndCoroutine()
   {
      float timer = 0f;
      // If endProcessDuration is 0 or less, the loop is skipped and the overlay jumps straight to
      // white.
      while (timer < this.endProcessDuration)
      {
         this.endImg.color = Color.Lerp(EndImgBeginColor, EndImgEndColor, timer / endProcessDuration);
         timer += Time.deltaTime;
         yield return null;
      }
      // The last frame's lerp factor stays below 1, so the final colour is set explicitly.
      this.endImg.color = EndImgEndColor;
      GameSystem.Instance.ClearData();
   }

   private void PlayMusic()
   {
      // DontDestroyOnLoad keeps the spawned music object alive across scene loads.
      DontDestroyOnLoad(Instantiate(this.bgmTemplate).GetComponent<AudioLifeTime>().gameObject);
   }

   private void ShowContent()
   {
      text.text = string.Empty;
      text.gameObject.SetActive(true);
      StartCoroutine(ShowContentCoroutine());
   }

   private IEnumerator ShowContentCoroutine()
   {
      // The first segment appears after 1 s plus one interval, which is 1.2 s with the default
      // 0.2.
      yield return new WaitForSeconds(1f);
      int index = -1;
      string str = string.Empty;
      while (true)
      {
         yield return new WaitForSeconds(this.showCharInterval);
         index++;
         if (index >= contents.Length)
         {
            break;
         }
         str += contents[index];
         this.text.text = str;
         // A segment containing a newline adds a pause of ten intervals, which is 2 s with the
         // default interval.
         if (contents[index].Contains("\n"))
         {
            yield return new WaitForSeconds(this.showCharInterval * 10);
         }
      }
      yield return new WaitForSeconds(this.delayShowEndBtnTime);
      this.endBtn.gameObject.SetActive(true);
   }
}
