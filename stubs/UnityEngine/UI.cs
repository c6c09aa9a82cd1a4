// Stand-in for UnityEngine.UI's controls and layout: Selectable, Button, ScrollRect, layout groups, RectMask2D, CanvasScaler.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color disabledColor { get; set; }
        public float fadeDuration { get; set; }
    }

    // A control with a pressed state; interactable when the canvas groups above allow it (the project
    // never sets a Selectable's own interactable flag).
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        protected enum SelectionState { Normal = 0, Pressed = 2, Disabled = 4 }

        bool m_PointerDown;

        public ColorBlock colors { get; set; } = new ColorBlock
        {
            highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f),
            pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f),
            disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f),
            fadeDuration = 0.1f
        };

        protected SelectionState currentSelectionState
        {
            get
            {
                if (!IsInteractable()) return SelectionState.Disabled;
                return m_PointerDown ? SelectionState.Pressed : SelectionState.Normal;
            }
        }

        public virtual bool IsInteractable() { return CanvasGroup.Allows(transform, false); }

        // Where the control shows its state (tint, sprite swap); the stand-in draws nothing.
        protected virtual void DoStateTransition(SelectionState state, bool instant) { }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_PointerDown = true;
            DoStateTransition(currentSelectionState, false);
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_PointerDown = false;
            DoStateTransition(currentSelectionState, false);
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        // A left click on an active, interactable button invokes onClick.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            onClick.Invoke();
        }
    }

    // A scroll view without dragging: normalizedPosition is where the content lies in the viewport ((0,0)
    // bottom-left, (1,1) top-right) and setting it moves the content along each axis where the content is the
    // larger. Each LateUpdate, a change of the content's or the viewport's rect raises onValueChanged.
    public class ScrollRect : UIBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        Rect m_PrevContent, m_PrevView;

        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public ScrollRectEvent onValueChanged { get; } = new ScrollRectEvent();

        public Vector2 normalizedPosition
        {
            get
            {
                Bounds(out Rect c, out Rect v);
                return new Vector2(Normalized(c.x, c.width, v.x, v.width), Normalized(c.y, c.height, v.y, v.height));
            }
            set
            {
                Bounds(out Rect c, out Rect v);
                float dx = c.width > v.width ? v.x - value.x * (c.width - v.width) - c.x : 0f;
                float dy = c.height > v.height ? v.y - value.y * (c.height - v.height) - c.y : 0f;
                content.anchoredPosition += new Vector2(dx, dy);
            }
        }

        // 0 with the content's low edge at the view's, 1 with its high edge there; a content no larger than
        // the view reads 0, or 1 when it starts below the view.
        static float Normalized(float contentMin, float contentSize, float viewMin, float viewSize)
        {
            float hidden = contentSize - viewSize;
            if (hidden <= 0f) return viewMin > contentMin ? 1f : 0f;
            return (viewMin - contentMin) / hidden;
        }

        // The content's and the viewport's rects (the scroll view's own without a viewport), placed by their
        // world positions (no rotation or scale).
        void Bounds(out Rect contentRect, out Rect viewRect)
        {
            RectTransform view = viewport != null ? viewport : (RectTransform)transform;
            Vector3 d = content.position - view.position;
            Rect r = content.rect;
            contentRect = new Rect(d.x + r.x, d.y + r.y, r.width, r.height);
            viewRect = view.rect;
        }

        protected virtual void LateUpdate()
        {
            if (content == null) return;
            Bounds(out Rect c, out Rect v);
            if (c.Equals(m_PrevContent) && v.Equals(m_PrevView)) return;
            m_PrevContent = c;
            m_PrevView = v;
            onValueChanged.Invoke(normalizedPosition);
        }
    }

    // Layout groups keep their settings; the stand-in does not place children.
    [DisallowMultipleComponent]
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
        public TextAnchor childAlignment { get; set; } = TextAnchor.UpperLeft;
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
        public bool childForceExpandWidth { get; set; } = true;
        public bool childForceExpandHeight { get; set; } = true;
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }
        public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }

        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; }
        public Axis startAxis { get; set; } = Axis.Horizontal;
        public Constraint constraint { get; set; } = Constraint.Flexible;
        public int constraintCount { get; set; } = 2;
    }

    // Marker interfaces of the layout system; the stand-in computes no layout, so it reads none of their members.
    public interface ILayoutElement { }
    public interface ILayoutIgnorer { }

    public static class LayoutRebuilder
    {
        // Schedules a layout pass for rect; the stand-in computes no layout.
        public static void MarkLayoutForRebuild(RectTransform rect) { }
    }

    // Clips children to its rect when drawn; the stand-in draws nothing.
    public class RectMask2D : UIBehaviour { }

    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        [SerializeField] Vector2 m_ReferenceResolution = new Vector2(800f, 600f);

        public Vector2 referenceResolution { get { return m_ReferenceResolution; } }
    }
}
