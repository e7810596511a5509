using System;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// Horizontal pager: the pages are the children of _content, one view width apart, page i showing
/// when _content sits at x = -i * width. A sideways drag longer than _turnDistance turns one page,
/// a shorter one snaps back. Tools on the pages forward their drags here.
/// </summary>
public class PageView : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public RectTransform _content;

    /// <summary>
    /// Sideways distance, in the view's units, a drag must cover to turn the page.
    /// </summary>
    public float _turnDistance = 100f;

    public float _tweenDuration = 0.3f;

    /// <summary>
    /// Fired with the new page index whenever the current page changes.
    /// </summary>
    public event Action<int> OnPageChanged;

    private int _currentPage = 0;
    public int CurrentPage { get { return _currentPage; } }

    private bool _isDragging;
    private float _dragStartContentX;
    private float _dragStartPointerX;

    private float PageWidth
    {
        get { return (transform as RectTransform).rect.width; }
    }

    private int PageCount
    {
        get { return _content.childCount; }
    }

    /// <summary>
    /// Moves to the page (clamped to the pages there are), with a tween when animated; the page
    /// change event fires only when the page differs from the current one. Ends any drag of the
    /// pages.
    /// </summary>
    public void GotoPage(int index, bool animated)
    {
        _isDragging = false;

        if (PageCount == 0)
        {
            return;
        }

        index = Mathf.Clamp(index, 0, PageCount - 1);
        float targetX = -index * PageWidth;

        _content.DOKill();
        if (animated)
        {
            _content.DOAnchorPosX(targetX, _tweenDuration);
        }
        else
        {
            Vector2 pos = _content.anchoredPosition;
            pos.x = targetX;
            _content.anchoredPosition = pos;
        }

        if (index != _currentPage)
        {
            _currentPage = index;
            if (null != OnPageChanged)
            {
                OnPageChanged(_currentPage);
            }
        }
    }

    private float PointerLocalX(PointerEventData eventData)
    {
        Vector2 local;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, eventData.position, Camera.main, out local);
        return local.x;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        _isDragging = true;
        _content.DOKill();
        _dragStartContentX = _content.anchoredPosition.x;
        _dragStartPointerX = PointerLocalX(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!_isDragging)
        {
            OnBeginDrag(eventData);
        }

        float x = _dragStartContentX + PointerLocalX(eventData) - _dragStartPointerX;
        // The content stays between the first and the last page.
        x = Mathf.Clamp(x, -(PageCount - 1) * PageWidth, 0);

        Vector2 pos = _content.anchoredPosition;
        pos.x = x;
        _content.anchoredPosition = pos;
    }

    /// <summary>
    /// Ends a drag of the pages; without one under way (a tap) it does nothing.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (!_isDragging)
        {
            return;
        }
        _isDragging = false;

        float moved = _content.anchoredPosition.x - (-_currentPage * PageWidth);
        int page = _currentPage;
        if (moved < -_turnDistance)
        {
            page++;
        }
        else if (moved > _turnDistance)
        {
            page--;
        }

        GotoPage(page, true);
    }
}
