/*
 * Animates a bottle's cap between the rest position recorded at Start and an in-use pose.
 * SetBottleUsing moves it vertically; SetCreamBottleUsing shifts and rotates it. Each call kills
 * the previous cap sequence first.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;

public class ToolBottleWithCap : MonoBehaviour
{
    public RectTransform _cap;

    private Vector2 _markCapPos;

    private Sequence _animCap;

    // Use this for initialization
    void Start()
    {
        // Rest position; calls made before Start use zero.
        _markCapPos = _cap.anchoredPosition;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetBottleUsing(bool isUsing)
    {
        _animCap.Kill();

        float y = _markCapPos.y;
        if (isUsing)
        {
            // Absolute anchored Y, not an offset from rest.
            y = -80;
        }

        // Detaching then reattaching makes the cap the last child, so it draws above its siblings.
        _cap.SetParent(gameObject.GetComponent<RectTransform>().parent);
        _cap.SetParent(gameObject.GetComponent<RectTransform>());

        _animCap = DOTween.Sequence()
            .Append(_cap.DOAnchorPosY(y, 0.5f).SetEase(Ease.Linear));
    }

    public void SetCreamBottleUsing(bool isUsing)
    {
        _animCap.Kill();

        Vector2 v2CapPos = _markCapPos;
        Vector3 rotate = Vector3.zero;

        if (isUsing)
        {
            // Offset from rest, e.g. rest (10,20) becomes (-44,-16) with 60° rotation.
            v2CapPos += new Vector2(-54f, -36f);
            rotate += new Vector3(0, 0, 60);
        }

        _cap.SetParent(gameObject.GetComponent<RectTransform>().parent);
        _cap.SetParent(gameObject.GetComponent<RectTransform>());

        _animCap = DOTween.Sequence()
            .Append(_cap.DOAnchorPos(v2CapPos, 0.5f).SetEase(Ease.Linear))
            .Join(_cap.DOLocalRotate(rotate, 0.5f))
            .OnComplete(() =>
            {

            });
    }
}
