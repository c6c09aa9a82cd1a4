// Stand-in for UnityEngine.UI's controls and layout: Selectable, Button, ScrollRect, layout groups, RectMask2D, CanvasScaler.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        [SerializeField] Color m_HighlightedColor, m_PressedColor, m_DisabledColor;
        [SerializeField] float m_FadeDuration;

        public Color highlightedColor { get { return m_HighlightedColor; } set { m_HighlightedColor = value; } }
        public Color pressedColor { get { return m_PressedColor; } set { m_PressedColor = value; } }
        public Color disabledColor { get { return m_DisabledColor; } set { m_DisabledColor = value; } }
        public float fadeDuration { get { return m_FadeDuration; } set { m_FadeDuration = value; } }
    }

    // A control with a pressed state; interactable when its own flag and the canvas groups above allow it.
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        protected enum SelectionState { Normal = 0, Pressed = 2, Disabled = 4 }

        [SerializeField] bool m_Interactable = true;
        [SerializeField] ColorBlock m_Colors = new ColorBlock
        {
            highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f),
            pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f),
            disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f),
            fadeDuration = 0.1f
        };
        bool m_PointerDown;

        public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }

        protected SelectionState currentSelectionState
        {
            get
            {
                if (!IsInteractable()) return SelectionState.Disabled;
                return m_PointerDown ? SelectionState.Pressed : SelectionState.Normal;
            }
        }

        public virtual bool IsInteractable() { return m_Interactable && CanvasGroup.Allows(transform, false); }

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

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } }

        // A left click on an active, interactable button invokes onClick.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }
    }

    // A scroll view without dragging: normalizedPosition is where the content lies in the viewport ((0,0)
    // bottom-left, (1,1) top-right) and setting it moves the content along each axis where the content is the
    // larger. Each LateUpdate, a change of the content's or the viewport's rect raises onValueChanged.
    public class ScrollRect : UIBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] RectTransform m_Content;
        [SerializeField] RectTransform m_Viewport;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        Rect m_PrevContent, m_PrevView;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } }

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
                m_Content.anchoredPosition += new Vector2(dx, dy);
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
        void Bounds(out Rect content, out Rect view)
        {
            RectTransform viewRect = m_Viewport != null ? m_Viewport : (RectTransform)transform;
            Vector3 d = m_Content.position - viewRect.position;
            Rect r = m_Content.rect;
            content = new Rect(d.x + r.x, d.y + r.y, r.width, r.height);
            view = viewRect.rect;
        }

        protected virtual void LateUpdate()
        {
            if (m_Content == null) return;
            Bounds(out Rect c, out Rect v);
            if (c.Equals(m_PrevContent) && v.Equals(m_PrevView)) return;
            m_PrevContent = c;
            m_PrevView = v;
            m_OnValueChanged.Invoke(normalizedPosition);
        }
    }

    // Layout groups keep their settings; the stand-in does not place children.
    [DisallowMultipleComponent]
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] RectOffset m_Padding = new RectOffset();
        [SerializeField] TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
        public TextAnchor childAlignment { get { return m_ChildAlignment; } set { m_ChildAlignment = value; } }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] float m_Spacing;
        [SerializeField] bool m_ChildForceExpandWidth = true;
        [SerializeField] bool m_ChildForceExpandHeight = true;

        public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }
        public bool childForceExpandWidth { get { return m_ChildForceExpandWidth; } set { m_ChildForceExpandWidth = value; } }
        public bool childForceExpandHeight { get { return m_ChildForceExpandHeight; } set { m_ChildForceExpandHeight = value; } }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }
        public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }

        [SerializeField] Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] Vector2 m_Spacing;
        [SerializeField] Axis m_StartAxis = Axis.Horizontal;
        [SerializeField] Constraint m_Constraint = Constraint.Flexible;
        [SerializeField] int m_ConstraintCount = 2;

        public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
        public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }
        public Axis startAxis { get { return m_StartAxis; } set { m_StartAxis = value; } }
        public Constraint constraint { get { return m_Constraint; } set { m_Constraint = value; } }
        public int constraintCount { get { return m_ConstraintCount; } set { m_ConstraintCount = value; } }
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
