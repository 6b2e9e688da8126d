/*
 * Tints a grid's image by its On or Off state. The image stays hidden until the grid reports
 * HasInited; then the current state is applied once and StateChangeEvent drives later changes. An
 * overlay image shows only in the On state and only once it has a sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowState : MonoBehaviour
{
   [SerializeField]
   private LightGrid grid;
   [SerializeField]
   private Color onColor = Color.white;
   [SerializeField]
   private Color offColor = Color.gray;
   private bool hasInitState;
   [SerializeField]
   private Image img;
   [SerializeField]
   private Image onImg;

   private void Start()
   {
      Init();
   }

   private void OnDestroy()
   {
      this.grid.StateChangeEvent -= OnChangeState;
   }

   private void Update()
   {
      if (!hasInitState && grid.HasInited)
      {
         InitState();
      }
   }

   private void Init()
   {
      hasInitState = false;
      this.grid.StateChangeEvent += OnChangeState;
      // The image stays hidden until InitState has applied the real state colour.
      img.enabled = false;
   }

   private void InitState()
   {
      OnChangeState(grid.State);
      img.enabled = true;
      hasInitState = true;
   }

   private void OnChangeState(GridState state)
   {
      // States other than On and Off fall back to white.
      Color color = Color.white;
      switch (state)
      {
         case GridState.On:
            color = this.onColor;
            // Without a sprite the overlay stays disabled even when the grid is On.
            if (onImg.sprite != null)
            {
               onImg.enabled = true;
            }
            break;
         case GridState.Off:
            color = this.offColor;
            this.onImg.enabled = false;
            break;
      }
      this.img.color = color;
   }

   public void SetOnImg(Sprite sprite)
   {
      // Only the first sprite is kept, and later calls cannot replace it.
      if (this.onImg.sprite == null)
      {
         this.onImg.sprite = sprite;
      }
      RefreshOnImg();
   }

   private void RefreshOnImg()
   {
      // This only enables the overlay; the Off case is handled by OnChangeState.
      if (this.grid.State == GridState.On)
      {
         this.onImg.enabled = true;
      }
   }
}
