// Stand-in for Unity UI's event system (UnityEngine.EventSystems), written to run the game's scripts without the real package.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

    public class BaseEventData
    {
        /// <summary>
        /// The eventSystem argument is ignored here. Unity's BaseEventData keeps it to supply the
        /// current input module and the selected object.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
        static bool hooked;

        /// <summary>
        /// Enabling makes this the current system, and disabling clears it. Unity instead keeps
        /// every enabled system in a list and falls back to another one when the current one is
        /// disabled.
        /// </summary>
        void OnEnable()
        {
            current = this;
            if (!hooked) { hooked = true; EngineLoop.onReset += OnReset; }
        }

        void OnDisable() { if (current == this) current = null; }

        static void OnReset() { EngineLoop.onReset -= OnReset; hooked = false; current = null; }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        /// <summary>
        /// If a handler throws here, the remaining handlers are skipped and the exception reaches
        /// the caller. Unity catches and logs each handler's exception.
        /// </summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null) return false;
            var handlers = new List<T>();
            foreach (var c in target.GetComponents<MonoBehaviour>())
                if (c is T h && c.isActiveAndEnabled) handlers.Add(h);
            foreach (var h in handlers) functor(h, eventData);
            return handlers.Count > 0;
        }

        // Host-side helpers (stand-in only).
        public static void Click(GameObject target)
        {
            var data = new PointerEventData(EventSystem.current);
            Execute<IPointerEnterHandler>(target, data, (h, d) => h.OnPointerEnter((PointerEventData)d));
            Execute<IPointerDownHandler>(target, data, (h, d) => h.OnPointerDown((PointerEventData)d));
            Execute<IPointerUpHandler>(target, data, (h, d) => h.OnPointerUp((PointerEventData)d));
            Execute<IPointerClickHandler>(target, data, (h, d) => h.OnPointerClick((PointerEventData)d));
        }

        public static void Hover(GameObject target)
        {
            var data = new PointerEventData(EventSystem.current);
            Execute<IPointerEnterHandler>(target, data, (h, d) => h.OnPointerEnter((PointerEventData)d));
            Execute<IPointerExitHandler>(target, data, (h, d) => h.OnPointerExit((PointerEventData)d));
        }

        public static void Submit(GameObject target)
            => Execute<ISubmitHandler>(target, new BaseEventData(EventSystem.current), (h, d) => h.OnSubmit(d));

        public static void Drag(GameObject target)
        {
            var data = new PointerEventData(EventSystem.current);
            Execute<IBeginDragHandler>(target, data, (h, d) => h.OnBeginDrag((PointerEventData)d));
            Execute<IDragHandler>(target, data, (h, d) => h.OnDrag((PointerEventData)d));
            Execute<IEndDragHandler>(target, data, (h, d) => h.OnEndDrag((PointerEventData)d));
        }
    }
}
