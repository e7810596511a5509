/*
 * Turns UGUI pointer callbacks into C# events that pass the receiving GameObject and the event
 * data, so code can subscribe to click, press, release and hover on any object. Get reuses an
 * existing listener or adds one, so repeated calls share one component and its subscribers.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EventTriggerListener : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Because handlers receive the listener's own GameObject, one method can serve many objects.
    /// </summary>
    public delegate void ListenerDelegate(GameObject gameObject, PointerEventData eventData);
    public event ListenerDelegate OnClick;
    public event ListenerDelegate OnDown;
    public event ListenerDelegate OnUp;
    public event ListenerDelegate OnEnter;
    public event ListenerDelegate OnExit;
    // 给Button组件加事件监听器
    public static EventTriggerListener Get(GameObject gameObject)
    {
        EventTriggerListener listener = gameObject.GetComponent<EventTriggerListener>();
        if (listener == null) listener = gameObject.AddComponent<EventTriggerListener>();
        return listener;
    }
    /// <summary>
    /// Each handler checks for subscribers first, since raising an event with no subscribers would
    /// throw a NullReferenceException.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (OnClick != null)
        {
            OnClick(gameObject, eventData);
        }
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        if (OnDown != null)
        {
            OnDown(gameObject, eventData);
        }
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        if (OnUp != null)
        {
            OnUp(gameObject, eventData);
        }
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (OnEnter != null)
        {
            OnEnter(gameObject, eventData);
        }
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        if (OnExit != null)
        {
            OnExit(gameObject, eventData);
        }
    }
}
