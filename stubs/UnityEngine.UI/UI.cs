// Stand-in for the engine's UI: graphics, images, texts, buttons and the canvas raycaster (no drawing).
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Sprite : Object { }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;

        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        float fill = 1f;

        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    /// <summary>
    /// This Button has no pointer handling, so onClick runs only when code invokes it, and
    /// interactable is never checked. Unity's Button invokes onClick on a click while it is
    /// interactable and active.
    /// </summary>
    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public bool interactable = true;
    }

    public class GraphicRaycaster : Behaviour
    {
        /// <summary>Every active graphic under this canvas whose raycastTarget is on and whose screen rect holds the pointer, topmost first.</summary>
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var hits = new List<RaycastResult>();
            Collect(transform, eventData.position, hits);
            hits.Reverse();
            resultAppendList.AddRange(hits);
        }

        static void Collect(Transform t, Vector2 point, List<RaycastResult> hits)
        {
            if (!t.gameObject.activeInHierarchy)
                return;
            foreach (var g in t.GetComponents<Graphic>())
            {
                if (g.enabled && g.raycastTarget && t is RectTransform rt && rt.ScreenRect.Contains(point))
                    hits.Add(new RaycastResult { gameObject = t.gameObject, screenPosition = point });
            }
            foreach (Transform ch in t)
                Collect(ch, point, hits);
        }
    }
}
