/*
 * Drives a lotion tool. A first click plays a scripted finger demo with input blocked, and a
 * second click on the same tool ends it through ActionDone. Dragging hides the liquid image.
 * Releasing fades out and disposes each initialised painter canvas, then calls ActionDone, which
 * releases the tool, hides the finger and reopens clicks. _isCanClick stays false from a click
 * until either the demo's final callback or ActionDone's finger hide completes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class ToolLegLotion : ScribbleTool
{
    [Space]
    [Header("Bottle Anim Tool")]
    public Image _bottle;
    public Image _liquid;
    public GameObject _blockLayer;
    public RectTransform _fingerStartPos;

    private Vector2 _markFingerPos;
    private bool _isCanClick = true;
    private Coroutine _fadeCoroutine;

    protected override void Start()
    {
        // The finger's layout position is saved before base Start runs, as the mark the demo moves
        // to.
        _markFingerPos = _finger.GetComponent<RectTransform>().anchoredPosition;

        base.Start();
    }

    protected override void ClickAction()
    {
        // Clicks are ignored while the tool is in drag mode.
        if (ScribbleMode.DragTool == _scribbleMode)
            return;

        if (!_isCanClick)
            return;

        // Locks clicks until the demo ends or ActionDone's finger hide completes, so the demo
        // cannot restart midway.
        _isCanClick = false;

        //reset other tool
        if (null != _currentTool && _currentTool is TanTool)
            _currentTool.ResetAnim();

        //init
        if (this != _currentTool)
        {
            // Becoming the current tool starts the demo; clicking again while current goes to
            // ActionDone instead.
            _currentTool = this;

            ShowFingerAnim();
        }
        else
        {
            ActionDone();
        }
    }

    private void SetCapUse(bool isUse)
    {
        // The cap component is optional; without it the cap step is skipped.
        var bottle = transform.GetComponent<ToolBottleWithCap>();
        if (null == bottle)
            return;

        bottle.SetCreamBottleUsing(isUse);
    }

    private void ShowFingerAnim()
    {
        SetCapUse(true);

        // Finger touch stays stopped and the block layer stays shown for the whole demo; only the
        // last callback undoes both.
        _isStopFingerTouch = true;
        _blockLayer.SetActive(true);

        ResetPainter();

        var finger = _finger.GetComponent<RectTransform>();
        finger.anchoredPosition = _fingerStartPos.anchoredPosition;

        // Timeline: painters are initialised, the finger slides to the mark in 1 s, the liquid is
        // shown, and the finger sways to 20 right, 40 left and 20 right of the mark in 1.2 s. The
        // finger is then hidden, and input reopens after 0.5 s.
        var seq = DOTween.Sequence();
        seq.AppendCallback(() =>
        {
            foreach (var painter in _arrayPainter)
            {
                InitPainter(painter);
            }
        });

        seq.AppendCallback(() =>
        {
            ShowFinger(false);
        });
        seq.Append(finger.DOAnchorPos(_markFingerPos, 1));

        seq.AppendCallback(() =>
        {
            _liquid.enabled = true;
        });
        seq.Append(finger.DOAnchorPosX(_markFingerPos.x + 20, 0.3f));
        seq.Append(finger.DOAnchorPosX(_markFingerPos.x - 40, 0.6f));
        seq.Append(finger.DOAnchorPosX(_markFingerPos.x + 20, 0.3f));

        seq.AppendCallback(() =>
        {   
            HideFinger(null);
        });

        seq.AppendInterval(0.5f);
        seq.AppendCallback(() =>
        {
            _blockLayer.SetActive(false);
            _isStopFingerTouch = false;
            _isCanClick = true;
        });
    }

    public override void ResetStatus()
    {
        base.ResetStatus();
        // Resetting also clears the demo state through ActionDone.
        ActionDone();
    }

    protected override void MouseButtonDownAction()
    {
        //emtpy
    }

    protected override void MouseButtonMovingAction()
    {
        // Once the player moves, the liquid image shown by the demo is hidden.
        _liquid.enabled = false;
    }

    protected override void MouseButtonUpAction()
    {
        // A running fade is stopped before a new one starts, so only one coroutine changes the
        // alpha.
        if (null != _fadeCoroutine)
            StopCoroutine(_fadeCoroutine);
        _fadeCoroutine = StartCoroutine(FadeLotion());
    }

    // make lotion invisible
    private void ActionDone()
    {
        SetCapUse(false);

        _liquid.enabled = false;

        // Clearing _currentTool means the next click starts the demo again.
        _currentTool = null;

        HideFinger(() =>
        {
            _isCanClick = true;
        });
    }

    private IEnumerator FadeLotion()
    {
        foreach (var painter in _arrayPainter)
        {
            if (painter.IsInited)
            {
                // Alpha drops by 0.02 per frame for 50 frames, ending at 0.02 before Dispose.
                // Painters fade one after another, not together.
                for (int i = 0; i < 100; i += 2)
                {
                    painter.CanvasAlpha = 1 - i * 0.01f;
                    yield return new WaitForEndOfFrame();
                }

                painter.Dispose();
            }
        }

        ActionDone();
    }
}
