/*
 * Records the blade's rest pose at Start; SetUse tweens the blade over 0.1s to a fixed use pose or
 * back to rest, killing the previous sequence first.
 */
using UnityEngine;
using DG.Tweening;

public class ToolScraper : MonoBehaviour
{
    public RectTransform _handle;

    public RectTransform _blade;

    private Sequence _animBlade;

    private Vector2 _markPos;
    private Quaternion _markRotate;

    // Use this for initialization
    void Start()
    {
        _markPos = _blade.anchoredPosition;
        _markRotate = _blade.transform.localRotation;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetUse(bool isUse)
    {
        _animBlade.Kill();
        Sequence anim = DOTween.Sequence();
        if (isUse)
        {
            // The use pose sets world rotation, while the return below restores local rotation.
            anim.Append(_blade.DOAnchorPos(new Vector2(-21, 117), 0.1f))
                .Join(_blade.DORotate(new Vector3(0,0,-125), 0.1f));
        }
        else
        {
            anim.Append(_blade.DOAnchorPos(_markPos, 0.1f))
                .Join(_blade.DOLocalRotate(_markRotate.eulerAngles, 0.1f));
        }
        _animBlade = anim;
    }
}
