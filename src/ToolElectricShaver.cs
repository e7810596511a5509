/*
 * Shakes the shaver while shocking with an endless looping sequence of small moves. A true call
 * while running does nothing; false kills and clears it so the next true restarts.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;

public class ToolElectricShaver : MonoBehaviour
{
    public RectTransform _shaver;

    private Sequence _animShock;

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetShock(bool isShock)
    {
        if (!isShock)
        {
            _animShock.Kill();
            _animShock = null;
            return;
        }

        if (null != _animShock)
        {
            return;
        }

        // From() makes each 0.05s tween start at the ±5 offset and return to the current value.
        _animShock = DOTween.Sequence()
            .Append(_shaver.DOAnchorPosX(5, 0.05f).From())
            .Append(_shaver.DOAnchorPosY(-5, 0.05f).From())
            .Append(_shaver.DOAnchorPosY(5, 0.05f).From())
            .Append(_shaver.DOAnchorPosX(-5, 0.05f).From())
            .OnComplete(() =>
            {

            })
            .SetLoops(-1, LoopType.Yoyo);
    }
}
