/*
 * Sizes a GridLayoutGroup to the board that LightMap builds, and plays a short closing animation
 * when the level is solved. Init must run first, because it caches the layout group and subscribes
 * to the map. The background object shows when a map is created and hides when the grids are
 * destroyed or a challenge stops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(GridLayoutGroup))]
public class LightMapLayout : MonoBehaviour
{
    [SerializeField]
    private float completeEffectTime = 0.5f;

    private LightMap lightMap;
    private GridLayoutGroup gridLayoutGroup;

    [SerializeField]
    private GameObject bgGo;


    void OnDestroy()
    {
        lightMap.CreateLightMapEvent -= OnCreateMap;
        lightMap.CompleteEvent -= OnComplete;
        lightMap.DestroyAllGridsEvent -= HideBg;
        GameSystem.Instance.StopChallengeEvent -= HideBg;
    }

    public void Init(LightMap lightMap)
    {
        gridLayoutGroup = GetComponent<GridLayoutGroup>();
        this.lightMap = lightMap;
        lightMap.CreateLightMapEvent += OnCreateMap;
        lightMap.CompleteEvent += OnComplete;
        lightMap.DestroyAllGridsEvent += HideBg;
        HideBg();

        GameSystem.Instance.StopChallengeEvent += HideBg;
    }

    private void OnCreateMap(float gridWidth, float gridInterval, int widthNum)
    {
        gridLayoutGroup.cellSize = Vector2.one * gridWidth;
        gridLayoutGroup.spacing = Vector2.one * gridInterval;
        // With a fixed-column constraint, child order fills rows of widthNum cells, which matches
        // the row-by-row grid ids.
        gridLayoutGroup.constraintCount = widthNum;

        ShowBg();
    }

    private void OnComplete()
    {
        StartCoroutine(PlayCompleteEffectCoroutine(completeEffectTime));
    }

    IEnumerator PlayCompleteEffectCoroutine(float time)
    {
        var timer = 0.0f;
        var beginValue = gridLayoutGroup.spacing.x;
        var endValue = 0;

        while (timer < time)
        {
            // Spacing shrinks linearly to 0; for example, a spacing of 10 over 0.5 s is 5 at 0.25
            // s.
            gridLayoutGroup.spacing = Vector2.one *
                Mathf.Lerp(beginValue, endValue, timer / time);
            timer += Time.deltaTime;

            yield return null;
        }

        // The loop ends before reaching t = 1, so the exact final value is set here.
        gridLayoutGroup.spacing = Vector2.one * endValue;
    }

    private void HideBg()
    {
        bgGo.SetActive(false);
    }
    private void ShowBg()
    {
        bgGo.SetActive(true);
    }
}
