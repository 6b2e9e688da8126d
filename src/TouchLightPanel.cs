/*
 * Turns a press on an image into a lookup of a light within checkRadius of the press and acts on
 * that light's unlock state. Unlocked lights open the level select window and disable this image,
 * and unlockable lights open the unlock window. The image is enabled again when the select window
 * raises CloseEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TouchLightPanel : MonoBehaviour, IPointerDownHandler
{
    [SerializeField]
    private float checkRadius = 1f;

    private Camera cam;

    private Image img;

    private SelectLevelWindow selectLevelWindow;

    private void Start()
    {
        Init();
    }

    private void OnDestroy()
    {
        selectLevelWindow.CloseEvent -= Activate;
    }

    private void Init()
    {
        img = GetComponent<Image>();
        cam = Camera.main;

        selectLevelWindow = GameSystem.Instance.SelectLevelWindow;
        selectLevelWindow.CloseEvent += Activate;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // The screen position is converted with the main camera, then a circle of checkRadius
        // world units picks one 2D collider; a collider without MyLight yields null.
        MyLight light = GetLight(ScreenPosToWorld(eventData.position));

        if(light != null)
        {
            switch (light.LightUnlockState)
            {
                case LightUnlockState.Unlocked:
                    selectLevelWindow.Open(light.LevelId);
                    // Disabling the image stops it from receiving presses while the select window
                    // is open.
                    Deactivate();
                    break;
                case LightUnlockState.CanBeUnlocked:
                    GameSystem.Instance.UnlockLightWindow.OpenWindow(light);
                    break;
                case LightUnlockState.CannotUnlocked:
                    Debug.Log(light.LevelId + " 解锁状态 " + light.LightUnlockState);
                    break;
                default:
                    break;
            }
        }
    }

    private MyLight GetLight(Vector2 center)
    {
        Collider2D col2D = Physics2D.OverlapCircle(center, checkRadius);

        if(col2D != null)
        {
            return col2D.GetComponent<MyLight>();
        }

        return null;
    }

    private Vector2 ScreenPosToWorld(Vector2 pos)
    {
        return cam.ScreenToWorldPoint(pos);
    }

    private void Activate()
    {
        img.enabled = true;
    }

    private void Deactivate()
    {
        img.enabled = false;
    }
}
