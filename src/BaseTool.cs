/*
 * Turns a UI image into a draggable tool that works alongside a parent PageView. Start caches the
 * image's pose and sprites, then subscribes to the UGUIDrag on the same object, whose begin, drag,
 * end and tween-over callbacks swap sprites, fade the shadow, clamp and mirror the image, and play
 * the start, loop and end sounds. The EventSystem handlers decide for each gesture whether a swipe
 * goes to the page view or is left to UGUIDrag, using the same upward-angle test as
 * DragValidCheck. _isDown tracks a gesture begun here. _isDragTool marks an active tool drag and,
 * through IsRaycastLocationValid, hides this graphic from raycasts while it is set. Helper methods
 * give jump, swing and reset animations.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.Events;

/// <summary>
/// 几类工具的基类;
/// 部分常用功能及参数，会在此统一处理;
/// </summary>
public class BaseTool : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, ICanvasRaycastFilter
{
    public static BaseTool _currentTool = null;

    /// <summary>
    /// Read by subclasses: CollisionTriggerTool.ResetStatus leaves its colliders alone when this is
    /// set.
    /// </summary>
    public bool _isKeepStatus = false;

    public GameSceneManager _gameSceneManager;

    #region 道具
    [Header("Tool")]
    public Image _imageDefault;
    public Image _imageShadow;
    public Sprite _spritePickup;
    /// <summary>
    /// Taken from _imageDefault in Start and put back by OnDragToolTweenOver after the pickup
    /// sprite has been shown.
    /// </summary>
    protected Sprite _spriteDefault;
    #endregion

    #region 瓶子
    [Header("Bottle")]
    public Image _bottleImageDefault;
    public Image _bottleImageShadow;
    public Sprite _bottleSpriteSelected;
    /// <summary>
    /// Cached in Start; ResetStatus and OnDragToolTweenOver restore it.
    /// </summary>
    protected Sprite _bottleSpriteDefault;
    #endregion

    /// <summary>
    /// 抓取预开始事件
    /// </summary>
    [SerializeField]
    protected UnityEvent _onToolPreStart = new UnityEvent();
    public UnityEvent OnToolPreStart { get { return _onToolPreStart; } }

    /// <summary>
    /// 抓取开始事件
    /// </summary>
    [SerializeField]
    protected UnityEvent _onToolStart = new UnityEvent();
    public UnityEvent OnToolStart { get { return _onToolStart; } }

    /// <summary>
    /// 结束使用事件
    /// </summary>
    [SerializeField]
    protected UnityEvent _onToolEnd = new UnityEvent();
    public UnityEvent OnToolEnd { get { return _onToolEnd; } }

    /// <summary>
    /// 点击事件
    /// </summary>
    [SerializeField]
    protected UnityEvent _onToolClick = new UnityEvent();
    public UnityEvent OnToolClick { get { return _onToolClick; } }

    /// <summary>
    /// drag；
    /// </summary>
    protected UGUIDrag _drag;
    public UGUIDrag Drag { get { return _drag; } }

    /// <summary>
    /// pageview；
    /// </summary>
    protected PageView _pageView;

    /// <summary>
    /// lock 图标,不拖动时,显示的图标;
    /// </summary>
    protected Image _imageLock;
    public Image ImageLock
    {
        get
        {
            return _imageLock;
        }
        set
        {
            _imageLock = value;
        }
    }
    /// <summary>
    /// Id returned by AudioManager.PlayMusic for the looping drag sound; OnDragToolEnd stops the
    /// loop with it and clears it.
    /// </summary>
    protected string _draggingSoundId;

    #region 点击动画
    [Header("Anim")]
    public bool _isClickAnimEnabled = true;
    /// <summary>
    /// Anchored-position rise of the first hop in PlayJumpAnim (the second hop is half of it), and
    /// the lift used by PlayRotateAnim.
    /// </summary>
    public float _jumpHeight = 25f;
    /// <summary>
    /// Peak Z angle in degrees for PlayRotateAnim, which swings between plus and minus this value.
    /// </summary>
    public float _rotateAngle = 15.0f;
    #endregion

    /// <summary>
    /// 是否组合工具里的一部分；
    /// 组合里的道具，共用拖动判定；
    /// </summary>
    private BaseTool _groupTool;
    public BaseTool GroupTool
    {
        get { return _groupTool; }
        set { _groupTool = value; }
    }

    #region EdgeFlip
    [Header("Edge Flip")]
    public bool _isCanEdgeFlip = false;
    #endregion

    #region Drag
    [Header("Drag Area Restrict")]
    public bool _isRestrict;
    /// <summary>
    /// World-space bounds for DragAreaRestrict; the default spans x from -3.84 to 3.84 and y from
    /// -3 to 5.
    /// </summary>
    public Rect _dragArea = new Rect(-3.84f, -3f, 7.68f, 8f);
    /// <summary>
    /// Width in screen pixels of the bands at the left and right screen edges that FlipTool reacts
    /// to.
    /// </summary>
    public float _edgeDistance = 20f;
    #endregion

    #region Sound
    [Header("Sound AudioClip")]
    public AudioClip _soundClick;
    public AudioClip _soundStartDrag;
    public AudioClip _soundDragging;
    public AudioClip _soundEndDrag;

    public string _soundPathClick;
    public string _soundPathStartDrag;
    public string _soundPathDragging;
    public string _soundPathEndDrag;
    #endregion

    #region VO
    [Header("VO AudioClip")]
    protected bool _hasPlayVOTouchBegin;
    public AudioClip _voTouchBegin;
    protected bool _hasPlayVODone;
    public AudioClip _voDone;

    #endregion

    #region Tips
    [Header("Tips")]
    public GameObject _tipDragDestroy;
    /// <summary>
    /// Shown while dragging and hidden again on drag end.
    /// </summary>
    public GameObject _tipDragging;
    #endregion

    /// <summary>
    /// 自动播放拖动音频开关，默认为True；
    /// 因为有些业务产品会自行控制；
    /// </summary>
    public bool _autoPlaySoundEffect = true;

    /// <summary>
    /// 是否跳过下一次结束拖动时播放的音效；
    /// </summary>
    private bool _isSkipEndDragSoundOnce;
    /// <summary>
    /// Consumed by OnDragToolEnd: when true, the end-drag sound is skipped once and the flag is
    /// reset, but only while _autoPlaySoundEffect is on.
    /// </summary>
    public bool IsSkipEndDragSoundOnce
    {
        get
        {
            return _isSkipEndDragSoundOnce;
        }
        set
        {
            _isSkipEndDragSoundOnce = value;
        }
    }

    /// <summary>
    /// Captured in Start and zero until then, and stays zero if there is no _imageDefault.
    /// FlipTool, PlayJumpAnim and ResetAnim work from these values.
    /// </summary>
    protected Vector3 _cacheScale = Vector3.zero;
    protected Vector3 _cacheDefaultPostion = Vector3.zero;
    protected Vector3 _cacheDefaultRotation = Vector3.zero;


    /// <summary>
    /// True from drag begin until OnDragToolTweenOver, and recomputed in OnDrag from
    /// UGUIDrag.IsDragging. While it is true, IsRaycastLocationValid makes this graphic ignore
    /// raycasts, and OnEndDrag snaps the page view back instead of letting it swipe.
    /// </summary>
    protected bool _isDragTool = false;

    /// <summary>
    /// Set by OnBeginDrag so that repeated begins are ignored. It is cleared by OnEndDrag only when
    /// a page view exists, and by SetDragEnabled(false).
    /// </summary>
    protected bool _isDown = false;

    /// <summary>
    /// Caches the default anchored position, scale, rotation and sprites before any drag changes
    /// them, then finds the parent PageView and wires the UGUIDrag callbacks. Overrides need
    /// base.Start() before they use _drag.
    /// </summary>
    protected virtual void Start()
    {
        if (_imageDefault)
        {
            _cacheDefaultPostion = _imageDefault.rectTransform.anchoredPosition;
            _cacheScale = _imageDefault.transform.localScale;
            _cacheDefaultRotation = _imageDefault.transform.localEulerAngles;
            _spriteDefault = _imageDefault.sprite;
        }

        if (_bottleImageDefault)
        {
            _bottleSpriteDefault = _bottleImageDefault.sprite;
        }

        _pageView = GetComponentInParent<PageView>();


        _drag = GetComponent<UGUIDrag>();
        // Without a UGUIDrag the tool never gets begin, end or tween callbacks; only clicks and
        // page swipes work.
        if (_drag)
        {
            // 方向判定，往上拖动才触发拖动生效；
            _drag.DragValidCheckEvent += DragValidCheck;

            _drag.OnBeginDragAction += OnDragToolBegin;
            _drag.OnDragAction += OnDragTool;
            _drag.OnEndDragAction += OnDragToolEnd;
            _drag.OnTweenOverAction += OnDragToolTweenOver;
        }
    }



    /// <summary>
    /// // 方向判定，往上拖动才触发拖动生效；
    /// </summary>
    /// <param name="eventData"></param>
    /// <returns></returns>
    protected virtual bool DragValidCheck(PointerEventData eventData)
    {
        // Angle of the press-to-current vector with Y up, so a straight upward drag gives 90.
        // Example: moving 10 right and 10 up gives atan2(-10,-10) = -135, negated to 135, which
        // lies inside 30..150 and counts; 10 right and 1 up gives about 174 and fails.
        float angle = -Mathf.Atan2(eventData.pressPosition.y - eventData.position.y,
            eventData.pressPosition.x - eventData.position.x) * Mathf.Rad2Deg;

        // Also requires this frame's movement to be upward, so a gesture that has turned downward
        // is rejected even if its overall direction is still up.
        if (eventData.delta.y > 0 && angle > 30 && angle < 150)
        {
            return true;
        }

        return false;
    }

    #region 基础信息
    public virtual void InitStatus()
    {

    }

    /// <summary>
    /// Restores only the bottle sprite; the pose and pickup sprite are handled by ResetAnim and
    /// OnDragToolTweenOver.
    /// </summary>
    public virtual void ResetStatus()
    {
        // 瓶子信息还原
        if (_bottleSpriteSelected)
        {
            _bottleImageDefault.sprite = _bottleSpriteDefault;
        }
    }
    #endregion

    #region Drag Control
    protected virtual void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        // The pre-start event fires before any visuals or sounds change; OnToolStart fires at the
        // end, after they have.
        _onToolPreStart.Invoke();

        if (_tipDragDestroy)
        {
            // Destroyed rather than hidden, so this hint is gone for good after the first pickup.
            Destroy(_tipDragDestroy);
        }

        if (_tipDragging)
        {
            _tipDragging.SetActive(true);
        }

        if (_spritePickup)
        {
            _imageDefault.sprite = _spritePickup;
            // SetNativeSize resizes the image to the pickup sprite; OnDragToolTweenOver does the
            // same with the default sprite.
            _imageDefault.SetNativeSize();
        }

        if (_imageShadow)
        {
            // Kills running shadow tweens, such as a fade-in from an earlier drop, so they cannot
            // override the fade to 0.
            _imageShadow.DOKill();
            _imageShadow.DOFade(0, 0.1f);
        }

        if (_bottleSpriteSelected && _bottleImageDefault.sprite != _bottleSpriteSelected)
        {
            _bottleImageDefault.sprite = _bottleSpriteSelected;
        }

        _isDragTool = true;

        if (_autoPlaySoundEffect)
        {
            if (_soundStartDrag)
            {
                AudioManager.Instance.PlaySoundEffect(_soundStartDrag);
            }
            else if (!string.IsNullOrEmpty(_soundPathStartDrag))
            {
                AudioManager.Instance.PlaySoundEffect(_soundPathStartDrag);
            }

            if (_soundDragging)
            {
                // The returned id is kept so OnDragToolEnd can stop this loop. For every sound in
                // this class, a clip takes priority over a path.
                _draggingSoundId = AudioManager.Instance.PlayMusic(_soundDragging);
            }
            else if (!string.IsNullOrEmpty(_soundPathDragging))
            {
                _draggingSoundId = AudioManager.Instance.PlayMusic(_soundPathDragging);
            }
        }
        // Plays only on the first drag of this instance, even when _autoPlaySoundEffect is off.
        if (_voTouchBegin && !_hasPlayVOTouchBegin)
        {
            AudioManager.Instance.PlaySoundEffect(_voTouchBegin);
            _hasPlayVOTouchBegin = true;
        }

        // 抓取开始;
        _onToolStart.Invoke();
    }

    protected virtual void OnDragTool(UGUIDrag drag, PointerEventData eventData)
    {
        // On every drag callback from UGUIDrag, clamps the position first and then mirrors the
        // image.
        DragAreaRestrict();

        FlipTool();
    }

    protected virtual void DragAreaRestrict()
    {
        if (_isRestrict && _isDragTool)
        {
            // Works on UGUIDrag's world-space target. Example with the default area: a target at
            // (5, -4) is written back as (3.84, -3).
            Vector3 pos = _drag.DragTargetWorldPosition;
            if (pos.x < _dragArea.xMin)
            {
                pos.x = _dragArea.xMin;
            }
            else if (pos.x > _dragArea.xMax)
            {
                pos.x = _dragArea.xMax;
            }

            if (pos.y < _dragArea.yMin)
            {
                pos.y = _dragArea.yMin;
            }
            else if (pos.y > _dragArea.yMax)
            {
                pos.y = _dragArea.yMax;
            }

            _drag.DragTargetWorldPosition = pos;
        }
    }

    protected virtual void FlipTool()
    {
        if (_isCanEdgeFlip)
        {
            // Near the left edge the image is mirrored (negative X scale); near the right edge it
            // returns to the cached scale; in between it keeps its last facing.
            if (Input.mousePosition.x < _edgeDistance)
            {
                _imageDefault.transform.localScale = new Vector3(-_cacheScale.x, _cacheScale.y, _cacheScale.z);
            }
            else if (Input.mousePosition.x > Screen.width - _edgeDistance)
            {
                _imageDefault.transform.localScale = _cacheScale;
            }
        }
    }

    protected virtual void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        if (_tipDragging)
        {
            _tipDragging.SetActive(false);
        }

        _isDragTool = true;

        if (_pageView)
        {
            // Snaps the page view back to its current page so it settles without turning.
            _pageView.GotoPage(_pageView.CurrentPage, true);
        }

        if (_autoPlaySoundEffect)
        {
            // When the skip flag is set, the end sound is skipped this once and the flag is
            // cleared in the else branch.
            if (!IsSkipEndDragSoundOnce)
            {
                if (_soundEndDrag)
                {
                    AudioManager.Instance.PlaySoundEffect(_soundEndDrag);
                }
                else if (!string.IsNullOrEmpty(_soundPathEndDrag))
                {
                    AudioManager.Instance.PlaySoundEffect(_soundPathEndDrag);
                }
            }
            else
            {
                IsSkipEndDragSoundOnce = false;
            }

            // Stops, by its id, the drag loop started in OnDragToolBegin.
            if (!string.IsNullOrEmpty(_draggingSoundId))
            {
                AudioManager.Instance.StopMusicByGUID(_draggingSoundId);
                _draggingSoundId = null;
            }
        }

        // Like the touch-begin voice, the done voice plays only once per instance.
        if (_voDone && !_hasPlayVODone)
        {
            AudioManager.Instance.PlaySoundEffect(_voDone);
            _hasPlayVODone = true;
        }
    }
    #endregion

    #region DragView
    /// <summary>
    /// Runs when UGUIDrag reports its tween is over. Puts back the default sprite, fades the shadow
    /// in and clears _isDragTool, which lets this graphic receive raycasts again.
    /// </summary>
    protected virtual void OnDragToolTweenOver(UGUIDrag drag)
    {
        if (_spritePickup)
        {
            _imageDefault.sprite = _spriteDefault;
            _imageDefault.SetNativeSize();
        }

        if (_imageShadow)
        {
            _imageShadow.DOFade(1, 0.5f);
        }

        if (_bottleSpriteSelected)
        {
            _bottleImageDefault.sprite = _bottleSpriteDefault;
        }

        _isDragTool = false;
    }
    #endregion

    #region base event
    public virtual void OnPointerClick(PointerEventData eventData)
    {
        // A tap on a locked drag only unlocks it; no animation, sound or click event follows.
        if (null != _drag && _drag.IsLock())
        {
            _drag.Unlock();
            return;
        }

        // A pointer-up counts as a click when no drag happened, or when the last move was under
        // 1.1 pixels and the pointer ended within 12 pixels of the press point; for example, a
        // 5-pixel jitter still clicks.
        if (!eventData.dragging || (eventData.delta.magnitude < 1.1f && Vector2.Distance(eventData.pressPosition, eventData.position) < 12))
        {
            // The jump is skipped while UGUIDrag is disabled. Because PlayJumpAnim disables it
            // until the jump completes, a second tap during a jump does not start another one.
            if (_drag && _drag.enabled && _isClickAnimEnabled)
            {
                PlayJumpAnim();
            }

            if (_soundClick)
            {
                AudioManager.Instance.PlaySoundEffect(_soundClick);
            }
            else if (!string.IsNullOrEmpty(_soundPathClick))
            {
                AudioManager.Instance.PlaySoundEffect(_soundPathClick);
            }

            OnClickTool();
        }

        if (_pageView)
        {
            // Lets the page view finish its swipe state after a tap.
            _pageView.OnEndDrag(eventData);
        }

        if (_bottleSpriteSelected)
        {
            // Marks the bottle as selected on a tap; ResetStatus or OnDragToolTweenOver return it
            // to the default sprite.
            _bottleImageDefault.sprite = _bottleSpriteSelected;
        }
    }

    protected virtual void OnClickTool()
    {
        _onToolClick.Invoke();
    }

    public virtual void OnBeginDrag(PointerEventData eventData)
    {
        // Ignores a begin while a gesture is still marked down.
        if (_isDown)
        {
            return;
        }
        _isDown = true;

        if (_pageView)
        {
            // Starts the page view's swipe in parallel; OnDrag later decides whether to keep
            // feeding it.
            _pageView.OnBeginDrag(eventData);
        }
    }

    public virtual void OnDrag(PointerEventData eventData)
    {
        if (!_isDown)
        {
            return;
        }

        // Cleared at the start of each move and set again below from UGUIDrag, so
        // IsRaycastLocationValid follows the current state.
        _isDragTool = false;

        if (!_drag)
        {
            if (_pageView)
            {
                _pageView.OnDrag(eventData);
            }
            return;
        }

        // Same upward test as DragValidCheck: an upward gesture is left to UGUIDrag, and the page
        // view gets no movement from it.
        float angle = -Mathf.Atan2(eventData.pressPosition.y - eventData.position.y, eventData.pressPosition.x - eventData.position.x) * Mathf.Rad2Deg;
        if (eventData.delta.y > 0 && angle > 30 && angle < 150)
        {
            return;
        }

        // Once UGUIDrag is dragging, the page view stops receiving moves, so the page does not
        // scroll under the tool.
        if (!_drag.IsDragging && _pageView)
        {
            _pageView.OnDrag(eventData);
        }
        _isDragTool = _drag.IsDragging;

    }

    public virtual void OnEndDrag(PointerEventData eventData)
    {
        if (_pageView)
        {
            // If the tool was dragged, the page snaps back to its current page; otherwise the page
            // view completes its own swipe.
            if (_isDragTool)
            {
                _pageView.GotoPage(_pageView.CurrentPage, true);
            }
            else
            {
                _pageView.OnEndDrag(eventData);
            }

            _isDown = false;
        }
    }
    #endregion

    #region 动画效果
    /// <summary>
    /// Hops the image twice (the full _jumpHeight, then half, in four 0.1 s steps) while the shadow
    /// pulses in step. Dragging and this component stay disabled until the sequence completes. With
    /// a height of 25, y goes to default+25, default, default+12.5, default.
    /// </summary>
    public virtual void PlayJumpAnim()
    {
        if (_drag)
        {
            _drag.enabled = false;
        }

        this.enabled = false;

        float defY = _cacheDefaultPostion.y;
        Sequence seq = DOTween.Sequence();
        seq.Append(_imageDefault.rectTransform.DOAnchorPosY(defY + _jumpHeight, 0.1f));
        seq.Append(_imageDefault.rectTransform.DOAnchorPosY(defY, 0.1f));
        seq.Append(_imageDefault.rectTransform.DOAnchorPosY(defY + _jumpHeight / 2, 0.1f));
        seq.Append(_imageDefault.rectTransform.DOAnchorPosY(defY, 0.1f));
        seq.OnComplete(() =>
        {
            if (_drag)
            {
                _drag.enabled = true;
            }

            this.enabled = true;
        });
        seq.Play();

        if (_imageShadow)
        {
            Sequence seqOp = DOTween.Sequence();
            seqOp.Append(_imageShadow.DOFade(0.2f, 0.1f));
            seqOp.Append(_imageShadow.DOFade(1f, 0.1f));
            seqOp.Append(_imageShadow.DOFade(0.2f, 0.1f));
            seqOp.Append(_imageShadow.DOFade(1f, 0.1f));
            seqOp.Play();
        }
    }

    /// <summary>
    /// Lifts the image by _jumpHeight and swings it to +_rotateAngle, then loops forever between
    /// plus and minus _rotateAngle. ResetAnim kills tweens on the same transform and eases it back.
    /// </summary>
    public virtual void PlayRotateAnim()
    {
        if (null == _imageDefault)
        {
            return;
        }

        // Kills earlier tweens so a running jump or reset does not fight the new lift.
        _imageDefault.rectTransform.DOKill();
        _imageDefault.rectTransform.DOAnchorPosY(_cacheDefaultPostion.y + _jumpHeight, 0.5f);

        _imageDefault.transform.DOLocalRotate(new Vector3(0f, 0f, _rotateAngle), 0.25f).OnComplete(() =>
            {
                _imageDefault.transform.DOLocalRotate(new Vector3(0f, 0f, -_rotateAngle), 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
            });

        if (_imageShadow)
        {
            _imageShadow.DOKill();
            _imageShadow.DOFade(0, 0.5f);
        }
    }

    /// <summary>
    /// Eases position, rotation and scale back to the values cached in Start and fades the shadow
    /// back in; its DOKill also stops the looping swing from PlayRotateAnim.
    /// </summary>
    public virtual void ResetAnim()
    {
        if (null == _imageDefault)
        {
            return;
        }

        _imageDefault.rectTransform.DOKill();
        _imageDefault.rectTransform.DOAnchorPos(_cacheDefaultPostion, 0.5f);

        //恢复一些参数： 缩放、角度
        _imageDefault.transform.DOLocalRotate(_cacheDefaultRotation, 0.25f);
        _imageDefault.transform.DOScale(_cacheScale, 0.5f);


        if (_imageShadow)
        {
            _imageShadow.DOKill();
            _imageShadow.DOFade(1, 0.5f);
        }
    }
    #endregion

    #region 外部接口
    public virtual void SetTouchEnabled(bool isEnabled)
    {
        // Needs a Graphic on this GameObject; with raycastTarget off, the tool gets no pointer
        // events at all.
        GetComponent<Graphic>().raycastTarget = isEnabled;
    }

    public bool GetTouchEnabled()
    {
        return GetComponent<Graphic>().raycastTarget;
    }

    public virtual void SetDragEnabled(bool isEnabled)
    {
        if (!isEnabled)
        {
            // Clears the down flag so moves from the current gesture are ignored until a new
            // begin.
            _isDown = false;
        }

        if (!_drag)
        {
            return;
        }

        // Forwarded to UGUIDrag; without one, only _isDown changes.
        _drag.IsCanDrag = isEnabled;
    }


    /// <summary>
    /// 是否击中，用于抓取滑动翻页；
    /// </summary>
    /// <param name="sp"></param>
    /// <param name="eventCamera"></param>
    /// <returns></returns>
    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        // Unity asks this before a raycast hits the graphic. While the tool is being dragged it
        // reports a miss, so pointer events fall through to objects below it.
        return !_isDragTool;
    }

    /// <summary>
    /// 取消拖动，抓取滑动翻页逻辑时调用;
    /// </summary>
    public void CancelDrag()
    {
        // Assumes a UGUIDrag is present. Disabling dragging also clears _isDown before
        // BackPosition sends the tool back, and dragging stays off until SetDragEnabled(true).
        if (_drag.IsDragging)
        {
            SetDragEnabled(false);
            _drag.BackPosition();
        }
    }
    #endregion

}
