/*
 * Runs a finger-mode scribble tool that plays a bottle squeeze animation when selected and lets
 * the user draw one stroke. Clicking selects it and starts a DOTween sequence. While the sequence
 * runs, _blockLayer is shown and _isStopFingerTouch makes the base Update ignore input. The final
 * callback shows the finger and re-enables input. Releasing after a stroke deselects the tool and
 * hides the finger.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TanTool : ScribbleTool {
    [Space]
    [Header("Bottle Anim Tool")]
    public Image _bottle;
    public GameObject _bottleSqueeze;
    public GameObject _liquid;
    public GameObject _blockLayer;

    Sequence _squeezeAnimSequence;

    bool _isCanClick = true;

    protected override void Start()
    {
        var pos = _finger.transform.localPosition;
        // Shifts the finger by the gap between 1136 and the screen height; a 960-pixel screen
        // lowers y by 176. This must run before base.Start, because InitTool caches this position
        // for ShowFinger to restore.
        pos.y -= 1136 - Screen.height;
        _finger.transform.localPosition = pos;

        base.Start();
    }

    protected override void ClickAction()
    {
        if (_scribbleMode == ScribbleMode.DragTool)
        {
            return;
        }

        if (!_isCanClick)
        {
            return;
        }
        // Stays false until the sequence's last callback or HideFinger's completion, so repeated
        // clicks can't restart the animation.
        _isCanClick = false;

        if (null != _currentTool
            && _currentTool is TanTool)
        {
            _currentTool.ResetAnim();
        }

        if (this != _currentTool)
        {
            _currentTool = this;

            ShowSqueezeAnim();
        }
        else
        {
            _currentTool = null;

            HideFinger(() => {
                _isCanClick = true;
            });
        }
    }

    void ShowSqueezeAnim()
    {
        _isStopFingerTouch = true;

        _blockLayer.SetActive(true);

        // Clears the previous drawing before the squeeze starts.
        ResetPainter();

        Vector3 initBottlePosition = _bottle.transform.localPosition;
        Vector3 initBottleRotation = _bottle.transform.localEulerAngles;

        _squeezeAnimSequence = DOTween.Sequence();

        _squeezeAnimSequence.AppendCallback(() => {
            foreach (RenderTexturePainter painter in _arrayPainter)
            {
                InitPainter(painter);
            }
        }).Append(_bottle.rectTransform.DOLocalMove(new Vector3(460, 560, 0), 1).SetEase(Ease.OutSine))
        .Join(_bottle.rectTransform.DOLocalRotate(new Vector3(0, 0, -20), 1))
        .AppendCallback(() => {
            _bottle.enabled = false;
            _bottleSqueeze.SetActive(true);
        }).AppendInterval(0.5f)
        .AppendCallback(() => {
            _liquid.SetActive(true);
        }).AppendInterval(0.5f)
        .AppendCallback(() => {
            _bottleSqueeze.SetActive(false);
            _bottle.enabled = true;
        }).Append(_bottle.rectTransform.DOLocalMove(initBottlePosition, 0.6f).SetEase(Ease.InSine))
        .Join(_bottle.rectTransform.DOLocalRotate(initBottleRotation, 0.6f))
        .AppendInterval(0.5f)
        .AppendCallback(() => {
            // Last step: makes the finger visible and lets clicks and touches through again.
            ShowFinger();

            _isCanClick = true;

            _blockLayer.SetActive(false);

            _isStopFingerTouch = false;
        });
    }

    protected override void MouseButtonDownAction()
    {

    }
    protected override void MouseButtonMovingAction()
    {
        if (null != _squeezeAnimSequence)
        {
            _squeezeAnimSequence.Kill();

            _liquid.SetActive(false);
        }
    }
    protected override void MouseButtonUpAction()
    {
        // _hasPlayVODone keeps this voice line from playing again.
        if (_voDone && !_hasPlayVODone)
        {
            AudioManager.Instance.PlaySoundEffect(_voDone);
            _hasPlayVODone = true;
        }

        // Deselecting makes the base Update return early, so each selection allows a single
        // stroke.
        _currentTool = null;

        _isCanClick = true;

        HideFinger(() => {
            _isCanClick = true;
        });
    }
}
