/*
 * Shows a settings panel whose buttons clear saved data, exit through GameSystem or close the
 * panel. Init runs from Start, hides the panel and wires the buttons, and Show makes the panel
 * visible again.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingWindow : MonoBehaviour
{
    [SerializeField]
    private GameObject windowGo = null;

    [SerializeField]
    private Button delDataBtn = null;

    [SerializeField]
    private Button exitBtn = null;

    [SerializeField]
    private Button closeBtn = null;

    private void Start()
    {
        Init();
    }

    private void Init()
    {
        Hide();
        delDataBtn.onClick.AddListener(DelData);
        exitBtn.onClick.AddListener(Exit);
        closeBtn.onClick.AddListener(Close);
    }

    public void Show()
    {
        windowGo.SetActive(true);
    }

    private void Hide()
    {
        windowGo.SetActive(false);
    }

    private void DelData()
    {
        GameSystem.Instance.ClearData();
    }

    private void Exit()
    {
        GameSystem.Instance.Exit();
    }

    private void Close()
    {
        Hide();
    }
}
