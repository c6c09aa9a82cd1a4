// Stand-in for UnityEngine.EventSystems: UIBehaviour, EventSystem, pointer event data, ExecuteEvents and the handler interfaces the project uses.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    // Base of the UI components. The engine's messaging calls these hooks by reflection (virtual dispatch).
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnRectTransformDimensionsChange() { }
        protected virtual void OnBeforeTransformParentChanged() { }
        // Sent by CanvasGroup to every UIBehaviour at and under its object when one of its values changes.
        protected internal virtual void OnCanvasGroupChanged() { }

        public virtual bool IsActive() { return isActiveAndEnabled; }
        public bool IsDestroyed() { return this == null; }
    }

    // The current EventSystem is the last one enabled that is still enabled.
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_Enabled = new List<EventSystem>();

        public static EventSystem current
        {
            get
            {
                for (int i = s_Enabled.Count - 1; i >= 0; i--)
                {
                    if (s_Enabled[i] == null) s_Enabled.RemoveAt(i); // destroyed without OnDisable (e.g. host reset)
                    else return s_Enabled[i];
                }
                return null;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_Enabled.Remove(this);
            s_Enabled.Add(this);
        }

        protected override void OnDisable()
        {
            s_Enabled.Remove(this);
            base.OnDisable();
        }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public InputButton button { get; set; } = InputButton.Left;
        public Vector2 position { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        static readonly EventFunction<IPointerDownHandler> s_PointerDown = (h, d) => h.OnPointerDown((PointerEventData)d);
        static readonly EventFunction<IPointerUpHandler> s_PointerUp = (h, d) => h.OnPointerUp((PointerEventData)d);
        static readonly EventFunction<IPointerClickHandler> s_PointerClick = (h, d) => h.OnPointerClick((PointerEventData)d);

        public static EventFunction<IPointerDownHandler> pointerDownHandler { get { return s_PointerDown; } }
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get { return s_PointerUp; } }
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get { return s_PointerClick; } }

        // Calls the handler on every component of target that implements T (behaviours only when active and
        // enabled). An exception in a handler is logged and the others still run. True if any handler ran.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null) return false;
            var handlers = new List<T>();
            foreach (Component c in target.GetComponents<Component>())
            {
                if (!(c is T handler)) continue;
                if (c is Behaviour b && !b.isActiveAndEnabled) continue;
                handlers.Add(handler);
            }
            foreach (T handler in handlers)
            {
                try { functor(handler, eventData); }
                catch (Exception e) { Debug.LogError(e.ToString()); }
            }
            return handlers.Count > 0;
        }
    }
}
