using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class ScribbleTool : BaseTool
{
    [Space]
    [Header("Scribble Tool")]
    public ScribbleMode _scribbleMode;
    public ScribbleType _scribbleType;
    public RenderTexturePainter[] _arrayPainter;

    public Texture _penTexture;
    public bool _usePenTexture;

    public Texture2D _eraseTexture;
    public bool _useLastTexture;
    public Texture2D _lastTexture;

    [Header("Use Finger Move")]
    bool _isFingerMoved = false;
    public Image _finger;
    public bool _isHideFingerInMove;
    private Vector3 _cacheFingerPos;
    private Vector3 _mousePressPos;

    protected bool _isStopFingerTouch;

    [Header("Particle Effect")]
    public ParticleSystem _particleDragging;

    [Header("Click Item Callback")]
    [SerializeField]
    private UnityEngine.Events.UnityEvent _onShowSidebar = new UnityEngine.Events.UnityEvent();
    [SerializeField]
    private UnityEngine.Events.UnityEvent _onCutShapeCallback = new UnityEngine.Events.UnityEvent();

    public float _penScale = 1;

    public UnityEngine.Events.UnityEvent OnShowSidebarEvent
    {
        get { return _onShowSidebar; }
    }

    public UnityEngine.Events.UnityEvent OnCutShapeCallback
    {
        get { return _onCutShapeCallback; }
    }

    protected override void Start()
    {
        base.Start();
        StartCoroutine(InitTool());
    }

    public IEnumerator InitTool()
    {
        if (_scribbleMode == ScribbleMode.MoveFinger 
            && null != _finger)
        {
            _cacheFingerPos = _finger.transform.localPosition;
        }

        yield return new WaitForEndOfFrame();
    }

    protected override void OnClickTool()
    {
        base.OnClickTool();

        ClickAction();
    }

    protected virtual void ClickAction()
    {
        if (_scribbleType == ScribbleType.Replace)
        {
            _onShowSidebar.Invoke();
        }
        else
        {
            if (_scribbleMode == ScribbleMode.DragTool)
            {
                return;
            }

            if (null != _currentTool
                && _currentTool is ScribbleTool)
            {
                _currentTool.ResetAnim();
            }

            if (this != _currentTool)
            {
                PlayRotateAnim();

                _currentTool = this;

                foreach (RenderTexturePainter painter in _arrayPainter)
                {
                    InitPainter(painter);
                }

                ShowFinger();
            }
            else
            {
                _currentTool = null;

                HideFinger();
            }
        }
    }

    protected void ShowFinger(bool doAnim = true)
    {
        if (null == _finger)
        {
            return;
        }

        _finger.gameObject.SetActive(true);

        if (_isHideFingerInMove)
        {
            _finger.enabled = true;
        }

        _finger.transform.SetAsLastSibling();

        if (doAnim)
        {
            _finger.transform.localPosition = _cacheFingerPos;
            _finger.DOKill();
            _finger.color = new Color(1, 1, 1, 0);
            _finger.DOFade(1, 0.5f);
        }
    }

    protected delegate void HideFingerCallback();
    protected void HideFinger(HideFingerCallback callback = null, bool doAnim = true)
    {
        if (null == _finger)
        {
            return;
        }

        if (doAnim)
        {
            _finger.DOKill();
            _finger.DOFade(0, 0.5f).OnComplete(() => {
                _finger.gameObject.SetActive(false);

                if (null != callback)
                {
                    callback();
                }
            });
        }
        else
        {
            _finger.gameObject.SetActive(false);
            if (null != callback)
            {
                callback();
            }
        }
    }

    /// <summary>
    /// 选中的工具再次进行操作时需要重置工具的状态
    /// </summary>
    public static void DisableCurrentScribbleTool()
    {
        if (null != _currentTool && _currentTool is ScribbleTool)
        {
            var tool = _currentTool as ScribbleTool;
            if (tool._scribbleMode == ScribbleMode.MoveFinger)
            {
                tool.ResetAnim();

            }

            Image finger = tool._finger;
            if (null != finger)
            {
                finger.DOKill();
                finger.DOFade(0, 0.5f).OnComplete(() => {
                    finger.gameObject.SetActive(false);
                });
            }
        }

        _currentTool = null;
    }

    public void ResetPainter()
    {
        if (_scribbleType == ScribbleType.Replace)
        {
            RenderTexturePainter mainPainter = _arrayPainter[0];
            mainPainter.Reset();
        }
        else
        {
            foreach (RenderTexturePainter painter in _arrayPainter)
            {
                painter.ResetCanvas();
            }
        }
    }

    public void ResetPainterStatus(bool isEraser)
    {
        foreach (RenderTexturePainter painter in _arrayPainter)
        {
            painter.IsEraser = isEraser;
        }
    }

    protected IEnumerator FadeOutPaintCanvas()
    {
        foreach (RenderTexturePainter painter in _arrayPainter)
        {
            if (painter.IsInited)
            {
                for (int i = 0; i < 100; i += 2)
                {
                    painter.CanvasAlpha = 1 - i * 0.01f;
                    yield return new WaitForEndOfFrame();
                }

                painter.Dispose();
            }
        }
    }

    public override void ResetStatus()
    {
        base.ResetStatus();

        if (!_isKeepStatus
            && _scribbleType != ScribbleType.Erase)
        {
            StopCoroutine("FadeOutPaintCanvas");
            StartCoroutine("FadeOutPaintCanvas");
        }

        DisableCurrentScribbleTool();
    }

    public override void InitStatus()
    {

    }

    /// <summary>
    /// 用于动态加载图片后的初始化
    /// </summary>
    protected void InitPainter(RenderTexturePainter painter, string texturePath = null)
    {
        if (!painter.IsInited)
        {
            painter.Init();
        }

        painter._penTexture = null != _penTexture ? _penTexture : painter._penTexture;
        painter._brushScale = _penScale > 0 ? _penScale : painter._brushScale;
    }

    public void SetInitPainterSpriteRenderer(string path)
    {
        RenderTexturePainter mainPainter = _arrayPainter[0];
        ResManager.Instance.LoadAsset(new ResManager.Asset(path, ResManager.AssetType.Sprite, ResManager.AssetPath.StreamingAssets),
            (ResManager.Asset obj) => {
                mainPainter.GetComponent<SpriteRenderer>().sprite = obj.sprite;
            });
    }

    public RenderTexturePainter getRenderTexturePainterByIndex(int index)
    {
        return _arrayPainter[index];
    }

    /// <summary>
    /// 设置工具的材质
    /// </summary>
    public void SetReplaceTexture(Texture2D texture)
    {
        if (_scribbleType != ScribbleType.Replace)
        {
            return;
        }

        RenderTexturePainter mainPainter = _arrayPainter[0];
        RenderTexturePainter eraserPainter = _arrayPainter[1];

        InitPainter(mainPainter);
        InitPainter(eraserPainter);

        mainPainter.SourceTexture = texture;
        eraserPainter.SourceTexture = texture;
    }

    public void SetBackupTexture(Texture2D texture)
    {
        if (!_useLastTexture)
        {
            return;
        }

        _lastTexture = texture;
    }

    /// <summary>
    /// 配合UGUI，使用拖拽方式进行选择目标
    /// </summary>
    protected override void OnDragToolBegin(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);

        if (_particleDragging)
        {
            _particleDragging.Play();
        }

        if (_scribbleMode == ScribbleMode.DragTool)
        {
            _currentTool = this;

            // 如果是替换材质，那么第一个绘制笔刷是主笔刷，比如涂鸦笔则是白色，替换材质则是新材质，第二个绘制笔刷是辅助笔刷，比如涂鸦笔则是镂空，替换材质则是白色
            if (_scribbleType == ScribbleType.Replace
                || _scribbleType == ScribbleType.ReplaceErase)
            {
                if (_useLastTexture 
                    && null != _lastTexture)
                {
                    SetReplaceTexture(_lastTexture);
                }

                RenderTexturePainter mainPainter = _arrayPainter[0];
                RenderTexturePainter eraserPainter = _arrayPainter[1];

                InitPainter(mainPainter);
                InitPainter(eraserPainter);

                if (_scribbleType == ScribbleType.ReplaceErase)
                {
                    eraserPainter.SourceTexture = _eraseTexture;
                }
                else
                {
                    eraserPainter.SourceTexture = mainPainter.SourceTexture;
                }

                mainPainter.IsEraser = true;
                eraserPainter.CanvasMat.SetFloat("_BlendSrc", 5);
                eraserPainter.CanvasMat.SetFloat("_BlendDst", 10);

                if (_scribbleType == ScribbleType.ReplaceErase)
                {
                    for (int i = 2; i < _arrayPainter.Length; i++)
                    {
                        RenderTexturePainter painter = _arrayPainter[i];
                        InitPainter(painter);
                        painter.IsEraser = true;
                    }
                }
            }
            else
            {
                foreach (RenderTexturePainter painter in _arrayPainter)
                {
                    InitPainter(painter);

                    bool islEraser = painter.IsEraser;
                    if (_scribbleType == ScribbleType.Scribble)
                    {
                        islEraser = false;
                    }
                    else if (_scribbleType == ScribbleType.Erase
                        || _scribbleType == ScribbleType.CutShape)
                    {
                        islEraser = true;
                    }

                    painter.IsEraser = islEraser;
                }
            }
        }
    }

    protected override void OnDragTool(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnDragTool(drag, eventData);

        if (_scribbleMode != ScribbleMode.DragTool || null == _drag)
        {
            return;
        }

        if (_scribbleType == ScribbleType.CutShape)
        {
            return;
        }

        var dragTarget = null != _drag._triggerPosition ? _drag._triggerPosition : _drag._dragTarget;
        Vector3 pressScreenPos = Camera.main.WorldToScreenPoint(dragTarget.position);
        foreach (RenderTexturePainter painter in _arrayPainter)
        {
            var isUseVectorGraphic = painter._isUseVectorGraphic;
            if (_usePenTexture)
            {
                painter._isUseVectorGraphic = false;
            }

            painter.Drawing(pressScreenPos, null, false);

            if (_usePenTexture)
            {
                painter._isUseVectorGraphic = isUseVectorGraphic;
            }
        }
    }

    protected override void OnDragToolEnd(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (_scribbleType == ScribbleType.CutShape)
        {
            OnCutShapeCallback.Invoke();
        }
        base.OnDragToolEnd(drag, eventData);

        if (_scribbleMode != ScribbleMode.DragTool)
        {
            return;
        }

        if (_scribbleType == ScribbleType.CutShape)
        {
            var dragTarget = null != _drag._triggerPosition ? _drag._triggerPosition : _drag._dragTarget;
            Vector3 pressScreenPos = Camera.main.WorldToScreenPoint(dragTarget.position);
            foreach (RenderTexturePainter painter in _arrayPainter)
            {
                var isUseVectorGraphic = painter._isUseVectorGraphic;
                painter._isUseVectorGraphic = false;
                painter.Drawing(pressScreenPos, null, true);
                painter._isUseVectorGraphic = isUseVectorGraphic;
            }
        }

        foreach (RenderTexturePainter painter in _arrayPainter)
        {
            painter.EndDraw();
        }

        if (_scribbleType == ScribbleType.Replace    // 记录上一次的笔刷，用于替换材质，保证替换材质的继承性
            || _scribbleType == ScribbleType.ReplaceErase)
        {
            RenderTexturePainter mainPainter = _arrayPainter[0];
            RenderTexturePainter eraserPainter = _arrayPainter[1];

            eraserPainter.CanvasMat.SetFloat("_BlendSrc", 1);
            eraserPainter.CanvasMat.SetFloat("_BlendDst", 0);

            mainPainter.IsEraser = false;
            mainPainter.ClickDraw(Camera.main.WorldToScreenPoint(eraserPainter.transform.position), Camera.main,
                mainPainter.RenderTexture, 1, eraserPainter.CanvasMat);

            eraserPainter.ClearCanvas();
            if (_scribbleType == ScribbleType.ReplaceErase)
            {
                for (int i = 2; i < _arrayPainter.Length; i++)
                {
                    RenderTexturePainter painter = _arrayPainter[i];
                    painter.IsEraser = false;
                }
            }
        }
        else if (_scribbleType == ScribbleType.Erase
            || _scribbleType == ScribbleType.CutShape)
        {
            foreach (RenderTexturePainter painter in _arrayPainter)
            {
                bool islEraser = !painter.IsEraser;
                if (_scribbleType == ScribbleType.Scribble)
                {
                    islEraser = true;
                }
                else if (_scribbleType == ScribbleType.Erase)
                {
                    islEraser = false;
                }

                painter.IsEraser = islEraser;
            }
        }

        _onToolEnd.Invoke();
    }

    /// <summary>
    /// 拖拽结束后，工具回到起始位置，此时回调
    /// </summary>
    protected override void OnDragToolTweenOver(UGUIDrag drag)
    {
        base.OnDragToolTweenOver(drag);

        if (_particleDragging)
        {
            _particleDragging.Stop();
        }
    }

    protected virtual void MouseButtonDownAction()
    {

    }

    protected virtual void MouseButtonMovingAction()
    {

    }

    protected virtual void MouseButtonUpAction()
    {

    }

    /// <summary>
    /// 用移动手指铅笔的方式进行涂鸦
    /// </summary>
    private void Update()
    {
        if (_scribbleMode == ScribbleMode.DragTool)
        {
            return;
        }

        if (_currentTool != this)
        {
            return;
        }

        if (_isStopFingerTouch)
        {
            return;
        }

#if UNITY_EDITOR || UNITY_STANDALONE
        if (Input.GetMouseButtonDown(0))
        {
            if (!_isFingerMoved)
            {
                _mousePressPos = Input.mousePosition;
            }

            MouseButtonDownAction();

            _onToolStart.Invoke();

            if (_soundStartDrag)
            {
                AudioManager.Instance.PlaySoundEffect(_soundStartDrag);
            }
            else if (!string.IsNullOrEmpty(_soundPathStartDrag))
            {
                AudioManager.Instance.PlaySoundEffect(_soundPathStartDrag);
            }
        }

        if (Input.GetMouseButton(0))
        {
            if (!_isFingerMoved && Vector3.Distance(Input.mousePosition, _mousePressPos) > 10)
            {
                _isFingerMoved = true;

                if (_isHideFingerInMove)
                {
                    _finger.DOKill();
                    _finger.enabled = false;
                }

                if (_soundDragging)
                {
                    _draggingSoundId = AudioManager.Instance.PlayMusic(_soundDragging, 1, true);
                }
                else if (!string.IsNullOrEmpty(_soundPathDragging))
                {
                    _draggingSoundId = AudioManager.Instance.PlayMusic(_soundPathDragging, 1, true);
                }
            }

            Vector2 localCursor;
            if (_isFingerMoved)
            {
                if (_finger
                    && RectTransformUtility.ScreenPointToLocalPointInRectangle(_finger.transform.parent as RectTransform, Input.mousePosition, Camera.main, out localCursor)
                    && _finger.transform.GetSiblingIndex() == _finger.transform.parent.childCount - 1)  // 保证手指处于Canvas下层级最深处，防止被挡住
                {
                    _finger.rectTransform.anchoredPosition = localCursor;
                    Vector3 screenPos = Camera.main.WorldToScreenPoint(_finger.transform.position);
                    foreach (RenderTexturePainter painter in _arrayPainter)
                    {
                        painter.Drawing(screenPos, null, false);
                    }
                }
            }
            else
            {
                foreach (RenderTexturePainter painter in _arrayPainter)
                {
                    painter.Drawing(Input.mousePosition, null, false);
                }
            }

            MouseButtonMovingAction();
        }

        if (Input.GetMouseButtonUp(0)
            && _isFingerMoved)
        {
            if (_soundEndDrag)
            {
                AudioManager.Instance.PlaySoundEffect(_soundEndDrag);
            }
            else if (!string.IsNullOrEmpty(_soundPathEndDrag))
            {
                AudioManager.Instance.PlaySoundEffect(_soundPathEndDrag);
            }

            if (!string.IsNullOrEmpty(_draggingSoundId))
            {
                AudioManager.Instance.StopMusicByGUID(_draggingSoundId);
                _draggingSoundId = null;
            }

            _isFingerMoved = false;
            foreach (RenderTexturePainter painter in _arrayPainter)
            {
                painter.EndDraw();
            }

            MouseButtonUpAction();

            _onToolEnd.Invoke();
        }
        else if (Input.GetMouseButtonUp(0))
        {
            foreach (RenderTexturePainter painter in _arrayPainter)
            {
                painter.EndDraw();
            }
        }
#else

        if (Input.touchCount > 0
            && null != _finger)
        {
            Touch touch = Input.touches[0];

            if (touch.phase == TouchPhase.Began)
            {
                if (!_isFingerMoved)
                {
                    _mousePressPos = touch.position;
                }

                MouseButtonDownAction();

                _onToolStart.Invoke();
                if (_soundStartDrag)
                {
                    AudioManager.Instance.PlaySoundEffect(_soundStartDrag);
                }
                else if (!string.IsNullOrEmpty(_soundPathStartDrag))
                {
                    AudioManager.Instance.PlaySoundEffect(_soundPathStartDrag);
                }
            }
            else if(touch.phase == TouchPhase.Moved)
            {
                if (!_isFingerMoved && Vector3.Distance(touch.position, _mousePressPos) > 10)
                {
                    _isFingerMoved = true;

                    if (_isHideFingerInMove)
                    {
                        _finger.DOKill();
                        _finger.enabled = false;
                    }

                    if (_soundDragging)
                    {
                        _draggingSoundId = AudioManager.Instance.PlayMusic(_soundDragging, 1, true);
                    }
                    else if (!string.IsNullOrEmpty(_soundPathDragging))
                    {
                        _draggingSoundId = AudioManager.Instance.PlayMusic(_soundPathDragging, 1, true);
                    }
                }

                Vector2 localCursor;
                if (_isFingerMoved)
                {
                    if (_finger
                        && RectTransformUtility.ScreenPointToLocalPointInRectangle(_finger.transform.parent as RectTransform, touch.position, Camera.main, out localCursor)
                        && _finger.transform.GetSiblingIndex() == _finger.transform.parent.childCount - 1)  // 保证手指处于Canvas下层级最深处，防止被挡住
                    {
                        _finger.rectTransform.anchoredPosition = localCursor;
                        Vector3 screenPos = Camera.main.WorldToScreenPoint(_finger.transform.position);
                        foreach (RenderTexturePainter painter in _arrayPainter)
                        {
                            painter.Drawing(screenPos, null, false);
                        }
                    }
                }
                else
                {
                    foreach (RenderTexturePainter painter in _arrayPainter)
                    {
                        painter.Drawing(touch.position, null, false);
                    }
                }

                MouseButtonMovingAction();
            }
            else if(touch.phase == TouchPhase.Ended)
            {
                if (_isFingerMoved)
                {
                    if (_soundEndDrag)
                    {
                        AudioManager.Instance.PlaySoundEffect(_soundEndDrag);
                    }
                    else if (!string.IsNullOrEmpty(_soundPathEndDrag))
                    {
                        AudioManager.Instance.PlaySoundEffect(_soundPathEndDrag);
                    }

                    if (!string.IsNullOrEmpty(_draggingSoundId))
                    {
                        AudioManager.Instance.StopMusicByGUID(_draggingSoundId);
                        _draggingSoundId = null;
                    }

                    _isFingerMoved = false;
                    foreach (RenderTexturePainter painter in _arrayPainter)
                    {
                        painter.EndDraw();
                    }

                    MouseButtonUpAction();

                    _onToolEnd.Invoke();
                }
                else
                {
                    foreach (RenderTexturePainter painter in _arrayPainter)
                    {
                        painter.EndDraw();
                    }
                }
            }
        }
#endif
    }

    public enum ScribbleMode
    {
        MoveFinger = 0,
        DragTool = 1,
    }

    public enum ScribbleType
    {
        Scribble = 0,
        Erase = 1,
        Replace = 2,
        ReplaceErase = 3,
        CutShape = 4,
    }
}
