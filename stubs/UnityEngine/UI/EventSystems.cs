// Stand-in for the Unity engine (UnityEngine.EventSystems): the event system without raycasts. The host decides
// which object a pointer is over (EventSystem.pointerOverObject, stand-in-only) and hands events to objects
// through ExecuteEvents, which calls every enabled component of the target implementing the handler interface.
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
    public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem s_current;

        public static EventSystem current
        {
            get => s_current != null ? s_current : null;
            set => s_current = value;
        }

        /// <summary>Stand-in-only: the object the pointer is over, set by the host (null when over nothing).</summary>
        public GameObject pointerOverObject { get; set; }

        protected virtual void Awake()
        {
            if (s_current == null)
                s_current = this;
        }

        protected virtual void OnEnable()
        {
            if (s_current == null)
                s_current = this;
        }

        /// <summary>
        /// Clearing current on disable leaves no current even when another event system is still
        /// enabled; Unity keeps a list of enabled event systems and makes the first of them
        /// current.
        /// </summary>
        protected virtual void OnDisable()
        {
            if (ReferenceEquals(s_current, this))
                s_current = null;
        }

        public bool IsPointerOverGameObject() => pointerOverObject != null;
        /// <summary>
        /// The pointerId is ignored here: every id reports the one host-set pointerOverObject,
        /// whereas Unity asks the current input module about that pointer.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId) => pointerOverObject != null;
    }

    public class BaseEventData
    {
        /// <summary>
        /// This stub drops the event system passed in; Unity's BaseEventData keeps it and reads the
        /// current input module and selected object from it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public int pointerId { get; set; } = -1;
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public bool dragging { get; set; }
        public int clickCount { get; set; }
        public InputButton button { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static T ValidateEventData<T>(BaseEventData data) where T : class
        {
            if (!(data is T))
                throw new ArgumentException("Invalid type: " + data.GetType() + " passed to event expecting " + typeof(T));
            return data as T;
        }

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } =
            (h, d) => h.OnPointerEnter(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } =
            (h, d) => h.OnPointerExit(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } =
            (h, d) => h.OnPointerDown(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } =
            (h, d) => h.OnPointerUp(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } =
            (h, d) => h.OnPointerClick(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IInitializePotentialDragHandler> initializePotentialDrag { get; } =
            (h, d) => h.OnInitializePotentialDrag(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IBeginDragHandler> beginDragHandler { get; } =
            (h, d) => h.OnBeginDrag(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IDragHandler> dragHandler { get; } =
            (h, d) => h.OnDrag(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IEndDragHandler> endDragHandler { get; } =
            (h, d) => h.OnEndDrag(ValidateEventData<PointerEventData>(d));

        // The components of target that would take the event: enabled behaviours (or plain components) implementing T.
        static List<T> Handlers<T>(GameObject target) where T : IEventSystemHandler
        {
            List<T> list = new List<T>();
            if (target == null || !target.activeInHierarchy)
                return list;
            foreach (Component c in target.GetComponents<Component>())
            {
                if (!(c is T handler))
                    continue;
                if (c is Behaviour b && !b.isActiveAndEnabled)
                    continue;
                list.Add(handler);
            }
            return list;
        }

        /// <summary>Calls functor on every enabled component of target implementing T; true if there was any.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            List<T> handlers = Handlers<T>(target);
            foreach (T handler in handlers)
            {
                if (handler is Object o && o == null)
                    continue;
                try
                {
                    functor(handler, eventData);
                }
                catch (Exception e)
                {
                    Engine.Report(e);
                }
            }
            return handlers.Count > 0;
        }
    }
}
