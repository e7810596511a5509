using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// Lets a UI item be picked up and dragged in world space; at release the item tweens back to where
/// it rests. The owning tool listens to the actions below, and with _isSendHoverEvent the colliders
/// under the trigger point are sent to it by method name while dragging.
/// </summary>
public class UGUIDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public delegate bool DragValidCheckDelegate(PointerEventData eventData);

    /// <summary>
    /// The transform that follows the pointer; this object's own when left empty.
    /// </summary>
    public Transform _dragTarget;

    /// <summary>
    /// The point tested for colliders; the drag target when left empty.
    /// </summary>
    public Transform _triggerPosition;

    public bool _isSendHoverEvent = false;
    public string _onHoverMethodName;
    public string _onHoverOutMethodName;

    /// <summary>
    /// Time the target takes to go back to its resting place after a drag.
    /// </summary>
    public float _backDuration = 0.3f;


    /// <summary>
    /// Every listener must agree before a drag starts.
    /// </summary>
    public event DragValidCheckDelegate DragValidCheckEvent;
    public event Action<UGUIDrag, PointerEventData> OnBeginDragAction;
    public event Action<UGUIDrag, PointerEventData> OnDragAction;
    public event Action<UGUIDrag, PointerEventData> OnEndDragAction;
    public event Action<UGUIDrag> OnTweenOverAction;

    private bool _isDragging;
    public bool IsDragging { get { return _isDragging; } }

    private bool _isCanDrag = true;
    public bool IsCanDrag
    {
        get { return _isCanDrag; }
        set { _isCanDrag = value; }
    }

    /// <summary>
    /// Set while another item has to be used first; such an item cannot be dragged, and a tap on
    /// it does not lead to the shop.
    /// </summary>
    private bool _isLockByOtherItem;
    public bool IsLockByOtherItem
    {
        get { return _isLockByOtherItem; }
        set { _isLockByOtherItem = value; }
    }

    private bool _isLock;
    private GameObject _itemLock;

    public Vector3 DragTargetWorldPosition
    {
        get { return _dragTarget.position; }
        set { _dragTarget.position = value; }
    }

    private Vector3 _restLocalPosition;
    private Vector3 _pressOffset;
    private bool _isGestureRefused;
    private bool _isHovering;

    void Awake()
    {
        if (null == _dragTarget)
        {
            _dragTarget = transform;
        }
    }

    void Start()
    {
        _restLocalPosition = _dragTarget.localPosition;
    }

    #region Lock
    /// <summary>
    /// Locks the item with the given lock icon, or frees it with null; a destroyed icon also
    /// counts as freed.
    /// </summary>
    public void SetItemLock(GameObject itemLock)
    {
        if (null == itemLock && null != _itemLock)
        {
            _itemLock.SetActive(false);
        }

        _itemLock = itemLock;
        _isLock = null != itemLock;

        if (null != _itemLock)
        {
            _itemLock.SetActive(true);
        }
    }

    /// <summary>
    /// Locks or frees the item, showing or hiding its lock icon if it has one.
    /// </summary>
    public void SetItemLock(bool isLock)
    {
        _isLock = isLock;

        if (null != _itemLock)
        {
            _itemLock.SetActive(isLock);
        }
    }

    public bool IsLock()
    {
        if (!_isLock)
        {
            return false;
        }

        // The icon was given but has been destroyed since: the item is free.
        if (!ReferenceEquals(_itemLock, null) && null == _itemLock)
        {
            _isLock = false;
            return false;
        }

        return true;
    }

    /// <summary>
    /// Called on a tap of a locked item: opens the scene's shop, whose purchase frees it.
    /// </summary>
    public void Unlock()
    {
        if (null != GameSceneManager._instance)
        {
            GameSceneManager._instance.ShowShop();
        }
    }
    #endregion

    #region Drag
    private bool IsDragValid(PointerEventData eventData)
    {
        if (null != DragValidCheckEvent)
        {
            foreach (DragValidCheckDelegate check in DragValidCheckEvent.GetInvocationList())
            {
                if (!check(eventData))
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Starts the drag when allowed; a gesture that was refused for a reason other than its
    /// direction is not tried again until it ends.
    /// </summary>
    private void TryStartDrag(PointerEventData eventData)
    {
        if (_isDragging || _isGestureRefused)
        {
            return;
        }

        if (!enabled || !_isCanDrag || _isLockByOtherItem || IsLock())
        {
            _isGestureRefused = true;
            return;
        }

        if (!IsDragValid(eventData))
        {
            return;
        }

        _isDragging = true;
        _isHovering = false;

        _dragTarget.DOKill();

        // The target keeps the offset it had from the press point, so it moves as far as the
        // pointer has moved since the press.
        Vector3 pressWorld = ScreenToWorld(eventData.pressPosition);
        _pressOffset = _dragTarget.position - pressWorld;

        if (null != OnBeginDragAction)
        {
            OnBeginDragAction(this, eventData);
        }

        FollowPointer(eventData);
    }

    private Vector3 ScreenToWorld(Vector2 screenPosition)
    {
        return Camera.main.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 0));
    }

    private void FollowPointer(PointerEventData eventData)
    {
        Vector3 pos = ScreenToWorld(eventData.position) + _pressOffset;
        pos.z = _dragTarget.position.z;
        _dragTarget.position = pos;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        _isGestureRefused = false;
        TryStartDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!_isDragging)
        {
            // A gesture that began sideways may still turn into a drag of the item.
            TryStartDrag(eventData);
            return;
        }

        FollowPointer(eventData);

        if (null != OnDragAction)
        {
            OnDragAction(this, eventData);
        }

        SendHoverEvent();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        _isGestureRefused = false;

        if (!_isDragging)
        {
            return;
        }

        if (null != OnEndDragAction)
        {
            OnEndDragAction(this, eventData);
        }

        BackPosition();
    }

    /// <summary>
    /// Sends the enabled colliders under the trigger point to the hover method; once the point
    /// leaves them, the hover-out method gets an empty array, once.
    /// </summary>
    private void SendHoverEvent()
    {
        if (!_isSendHoverEvent)
        {
            return;
        }

        Transform trigger = null != _triggerPosition ? _triggerPosition : _dragTarget;
        Collider2D[] found = Physics2D.OverlapPointAll(trigger.position);
        List<Collider2D> hovered = new List<Collider2D>();
        foreach (Collider2D col in found)
        {
            if (null != col && col.enabled)
            {
                hovered.Add(col);
            }
        }

        if (hovered.Count > 0)
        {
            _isHovering = true;
            if (!string.IsNullOrEmpty(_onHoverMethodName))
            {
                SendMessage(_onHoverMethodName, hovered.ToArray(), SendMessageOptions.DontRequireReceiver);
            }
        }
        else if (_isHovering)
        {
            _isHovering = false;
            if (!string.IsNullOrEmpty(_onHoverOutMethodName))
            {
                SendMessage(_onHoverOutMethodName, new Collider2D[0], SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// Ends the drag and tweens the target back to its resting place; OnTweenOverAction fires when
    /// it arrives.
    /// </summary>
    public void BackPosition()
    {
        _isDragging = false;

        _dragTarget.DOKill();
        _dragTarget.DOLocalMove(_restLocalPosition, _backDuration).OnComplete(() =>
        {
            if (null != OnTweenOverAction)
            {
                OnTweenOverAction(this);
            }
        });
    }
    #endregion
}
