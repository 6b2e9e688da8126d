// Stand-in for the Unity engine: the UI components (UnityEngine.UI), UnityEvent, the pointer-down
// event and SceneManager, as far as the scripts use them. Nothing is drawn. Not the real engine.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);

        public void RemoveListener(UnityAction call) => calls.RemoveAll(c => c == call);

        public void Invoke()
        {
            foreach (var call in calls.ToList())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
        public int fontSize = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        // Runtime listeners belong to this button alone: a copy gets an event of its own.
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class GridLayoutGroup : Behaviour
    {
        public Vector2 cellSize;
        public Vector2 spacing;
        public int constraintCount;

        // Places the active children in rows of constraintCount cells, as the layout pass does at
        // the end of a frame.
        internal void Layout()
        {
            int i = 0;
            foreach (var child in transform.children.Where(c => c.gameObject.activeSelf))
            {
                int column = constraintCount > 0 ? i % constraintCount : i;
                int row = constraintCount > 0 ? i / constraintCount : 0;
                child.position = transform.position + new Vector3(column * (cellSize.x + spacing.x), -row * (cellSize.y + spacing.y), 0f);
                if (child is RectTransform rect)
                {
                    rect.sizeDelta = cellSize;
                }
                i++;
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position { get; set; }
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = World.sceneName };

        /// <summary>The scene is loaded again at the start of the next frame.</summary>
        public static void LoadScene(string sceneName)
        {
            if (sceneName == World.sceneName)
            {
                World.loadPending = true;
            }
        }
    }
}
