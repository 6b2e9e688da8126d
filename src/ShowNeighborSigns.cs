/*
 * Draws markers on the sides of a grid that have neighbours. Update waits until the grid is
 * initialised, then runs the setup once. ShowSigns activates, sizes and anchors one marker per
 * neighbouring side, and ShowDistanceAndType writes either a distance number or a coloured icon
 * into each marker. When the map completes, every active marker plays its Complete animation.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ShowNeighborSigns : MonoBehaviour
{
   [SerializeField]
   private LightGrid grid;
   /// <summary>
   /// Set at the end of ShowSigns so Update does the setup only once.
   /// </summary>
   private bool hasShownSigns;
   [SerializeField]
   private RectTransform upTrans;
   [SerializeField]
   private RectTransform bottomTrans;
   [SerializeField]
   private RectTransform leftTrans;
   [SerializeField]
   private RectTransform rightTrans;
   [SerializeField, Range(0f, 1f)]
   private float sizeFactor = 0.5f;
   private LightMap lightMap;

   private void Start()
   {
      hasShownSigns = false;
      upTrans.gameObject.SetActive(false);
      bottomTrans.gameObject.SetActive(false);
      leftTrans.gameObject.SetActive(false);
      rightTrans.gameObject.SetActive(false);
      lightMap = GameSystem.Instance.LightMap;
      // This subscription is removed in OnDestroy.
      lightMap.CompleteEvent += OnComplete;
   }

   private void OnDestroy()
   {
      if (lightMap != null)
      {
         lightMap.CompleteEvent -= OnComplete;
      }
   }

   private void Update()
   {
      // Polling is used because the grid may finish initialising after Start, and both setup steps
      // run in the same frame.
      if (!hasShownSigns && grid.HasInited)
      {
         ShowSigns(grid.Neighbors);
         ShowDistanceAndType(grid.NeighborAndDistanceDict, grid.NeighborAndInfluenceTypeDict);
      }
   }

   private void ShowSigns(NeighborType[] neighbors)
   {
      // A quarter of the grid size, scaled; for example, a 200×200 grid with factor 0.5 gives
      // 25×25 markers.
      var vect = this.grid.GetComponent<RectTransform>().sizeDelta / 4f * sizeFactor;
      // Up
      if (System.Array.IndexOf(neighbors, NeighborType.Up) != -1)
      {
         // The marker is anchored at the top centre.
         this.upTrans.gameObject.SetActive(true);
         this.upTrans.sizeDelta = vect;
         this.upTrans.anchorMin = new Vector2(0.5f, 1f);
         this.upTrans.anchorMax = this.upTrans.anchorMin;
         // It is shifted down by half its width so it sits inside the grid; a width of 25 gives y
         // −12.5.
         this.upTrans.anchoredPosition = Vector2.up * vect.x / 2 * -1;
      }
      else
      {
         // A side without a neighbour hides its marker, so no stale sign remains.
         this.upTrans.gameObject.SetActive(false);
      }
      // Bottom
      if (System.Array.IndexOf(neighbors, NeighborType.Bottom) != -1)
      {
         this.bottomTrans.gameObject.SetActive(true);
         this.bottomTrans.sizeDelta = vect;
         // The marker is anchored at the bottom centre.
         this.bottomTrans.anchorMin = new Vector2(0.5f, 0f);
         this.bottomTrans.anchorMax = this.bottomTrans.anchorMin;
         // It is shifted up by half the width, +12.5 for a width of 25.
         this.bottomTrans.anchoredPosition = Vector2.up * vect.x / 2;
      }
      else
      {
         this.bottomTrans.gameObject.SetActive(false);
      }
      // Left
      if (System.Array.IndexOf(neighbors, NeighborType.Left) != -1)
      {
         this.leftTrans.gameObject.SetActive(true);
         this.leftTrans.sizeDelta = vect;
         // The marker is anchored at the left middle.
         this.leftTrans.anchorMin = new Vector2(0f, 0.5f);
         this.leftTrans.anchorMax = this.leftTrans.anchorMin;
         // It is shifted right by half the width.
         this.leftTrans.anchoredPosition = Vector2.right * vect.x / 2;
      }
      else
      {
         this.leftTrans.gameObject.SetActive(false);
      }
      // Right
      if (System.Array.IndexOf(neighbors, NeighborType.Right) != -1)
      {
         this.rightTrans.gameObject.SetActive(true);
         this.rightTrans.sizeDelta = vect;
         // The marker is anchored at the right middle.
         this.rightTrans.anchorMin = new Vector2(1f, 0.5f);
         this.rightTrans.anchorMax = this.rightTrans.anchorMin;
         // It is shifted left by half the width; all four offsets use vect.x.
         this.rightTrans.anchoredPosition = Vector2.right * vect.x / 2 * -1;
      }
      else
      {
         this.rightTrans.gameObject.SetActive(false);
      }
      this.hasShownSigns = true;
   }

   private void ShowDistanceAndType(Dictionary<NeighborType, int> neighborAndDistanceDict, Dictionary<NeighborType, NeighborInfluenceType> neighborAndInfluenceTypeDict)
   {
      // Every key in the distance dictionary must also exist in the influence dictionary, or the
      // indexer throws KeyNotFoundException.
      foreach (var type in neighborAndDistanceDict.Keys)
      {
         var distance = neighborAndDistanceDict[type];
         var influenceType = neighborAndInfluenceTypeDict[type];
         var trans = GetTransByNeighborType(type);
         // These lookups search the marker itself first, then its children, and return components
         // on active objects only.
         var distanceTxt = trans.GetComponentInChildren<Text>();
         var iconImg = trans.GetComponentInChildren<Image>();
         // A distance above 1 shows the number and hides the icon; for example, distance 3 shows
         // "3". A distance of 1 or less shows only the icon.
         if (distance > 1)
         {
            distanceTxt.text = distance.ToString();
            distanceTxt.fontSize = GetFontSizeByLevelIndexId(this.lightMap.CurLevelIndexId);
            if (influenceType == NeighborInfluenceType.Consecutive)
            {
               // Influence types other than Consecutive and No leave the colour as it is.
               distanceTxt.color = Color.yellow;
            }
            else if (influenceType == NeighborInfluenceType.No)
            {
               distanceTxt.color = Color.white;
            }
            iconImg.gameObject.SetActive(false);
         }
         else
         {
            if (influenceType == NeighborInfluenceType.Consecutive)
            {
               iconImg.color = Color.yellow;
            }
            else if (influenceType == NeighborInfluenceType.No)
            {
               iconImg.color = Color.white;
            }
            distanceTxt.gameObject.SetActive(false);
         }
      }
   }

   private void OnComplete()
   {
      // Only active markers are animated, which means only sides that have neighbours.
      if (this.upTrans.gameObject.activeSelf)
      {
         PlayCompleteAnim(this.upTrans);
      }
      if (this.bottomTrans.gameObject.activeSelf)
      {
         PlayCompleteAnim(this.bottomTrans);
      }
      if (this.leftTrans.gameObject.activeSelf)
      {
         PlayCompleteAnim(this.leftTrans);
      }
      if (this.rightTrans.gameObject.activeSelf)
      {
         PlayCompleteAnim(this.rightTrans);
      }
   }

   private void PlayCompleteAnim(Transform trans, string animTriggerName = "Complete")
   {
      // Each marker needs an Animator with a trigger of this name.
      trans.GetComponent<Animator>().SetTrigger(animTriggerName);
   }

   /// <summary>
   /// Any other NeighborType returns null.
   /// </summary>
   private RectTransform GetTransByNeighborType(NeighborType neighborType)
   {
      RectTransform trans = null;
      switch (neighborType)
      {
         case NeighborType.Up:
            trans = this.upTrans;
            break;
         case NeighborType.Bottom:
            trans = this.bottomTrans;
            break;
         case NeighborType.Left:
            trans = this.leftTrans;
            break;
         case NeighborType.Right:
            trans = this.rightTrans;
            break;
      }
      return trans;
   }

   private int GetFontSizeByLevelIndexId(int levelIndexId)
   {
      // Higher level ids get smaller text; for example, id 4 gives 35, and ids outside 1–5 keep
      // 50.
      int fontSize = 50;
      switch (levelIndexId)
      {
         case 1:
            fontSize = 50;
            break;
         case 2:
            fontSize = 50;
            break;
         case 3:
            fontSize = 40;
            break;
         case 4:
            fontSize = 35;
            break;
         case 5:
            fontSize = 30;
            break;
      }
      return fontSize;
   }
}
