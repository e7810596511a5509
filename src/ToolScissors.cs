/*
 * Snips the scissor blades with a sound, automatically once per _snipInterval seconds while picked
 * up and on each collision trigger, which also fires OnTriggerAction. _isKaCaAnimating stops
 * automatic snips from overlapping, and _isCanTrigger holds them off until a trigger snip
 * finishes.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;

public class ToolScissors : MonoBehaviour
{
    public RectTransform _left;

    public RectTransform _right;

    public AudioClip _soundEffect;

    private bool _isPickup = false;

    private bool _isKaCaAnimating = false;

    private float _lastSnipTime;

    private float _snipInterval = 1;

    private bool _isCanTrigger = true;

    [SerializeField]
    protected UnityEvent _onTriggerAction = new UnityEvent();
    public UnityEvent OnTriggerAction
    {
        get
        {
            return _onTriggerAction;
        }
    }

    // Use this for initialization
    void Start()
    {
        _isPickup = false;
        _isKaCaAnimating = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (!_isPickup)
        {
            return;
        }

        if (_isKaCaAnimating)
        {
            return;
        }

        if (!_isCanTrigger)
        {
            return;
        }

        // E.g. picked up at t=5.0 with interval 1: the first automatic snip comes at t≥6.0 because
        // SetPickup stamped the time.
        if (Time.time - _lastSnipTime < _snipInterval)
        {
            return;
        }
        _lastSnipTime = Time.time;

        KaCaAnim(null);
    }

    public void SetPickup(bool isPickup)
    {
        if (isPickup)
        {
            _lastSnipTime = Time.time;
        }
        else
        {
            _lastSnipTime = 0;
        }
        
        _isPickup = isPickup;
    }

    private delegate void KaCaCallback();

    private void KaCaAnim(KaCaCallback callback = null)
    {
        _isKaCaAnimating = true;

        if (_soundEffect)
            AudioManager.Instance.PlaySoundEffect(_soundEffect);

        // Stops earlier rotations so a new snip starts cleanly.
        _left.DOKill();
        _right.DOKill();

        // Each blade turns ±9° over 0.1s and back, 0.2s total.
        Tweener animLeft = _left.DOLocalRotate(new Vector3(0, 0, 9f), 0.1f).SetLoops(2, LoopType.Yoyo);
        _right.DOLocalRotate(new Vector3(0, 0, -9f), 0.1f).SetLoops(2, LoopType.Yoyo)
            .OnComplete(() =>
            {
                // Completion of the right blade ends the snip: both blades reset to closed and the
                // callback runs.
                animLeft.Kill();
                _left.localRotation = Quaternion.identity;
                _right.localRotation = Quaternion.identity;
                _isKaCaAnimating = false;
                if (null != callback)
                {
                    callback();
                }
            });
    }

    bool ShowAnim()
    {
        if (!_isCanTrigger)
        {
            return false;
        }
        _isCanTrigger = false;

        // Triggering is blocked until this snip's callback re-enables it.
        KaCaAnim(() =>
        {
            _isCanTrigger = true;
        });

        return true;
    }

    public void OnMessyTrigger(CollisionTriggerTool tool)
    {
        if (!tool.CurrentCollider)
        {
            return;
        }

        // The event fires even when ShowAnim refuses to start a snip.
        ShowAnim();

        OnTriggerAction.Invoke();
    }
}
