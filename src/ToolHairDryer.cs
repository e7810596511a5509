/*
 * Times the dryer's stay on visible "WetHair". The first qualifying trigger only starts the clock.
 * Update then finishes the change once _targetTriggerTime has passed, whether or not the dryer is
 * still touching the hair. At that point wet and water sprites are hidden, dry is shown and
 * OnTriggerDone fires.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class ToolHairDryer : MonoBehaviour
{
    [SerializeField]
    protected UnityEvent _onTriggerDone = new UnityEvent();
    public UnityEvent OnTriggerDone
    {
        get { return _onTriggerDone; }
    }
    /// <summary>
    /// True means idle. A trigger flips it to false to start a countdown, and Update sets it back
    /// once the countdown ends.
    /// </summary>
    private bool _hasTriggerDone = true;
    public float _targetTriggerTime = 0;
    private float _triggerTime = -1f;
    
    public SpriteRenderer _wetHair;
    public SpriteRenderer _dryHair;
    public SpriteRenderer _waterHair;
    public GameObject _messyHair;

    public Image _effect;

    private bool _isEnabledTrigger = true;
    public bool IsEnabledTrigger
    {
        get
        { return _isEnabledTrigger; }
        set
        { _isEnabledTrigger = value; }
    }

    void Start ()
    {
        _hasTriggerDone = true;
        _isEnabledTrigger = true;
    }
	
	void Update ()
    {
        if (_hasTriggerDone) return;
        // Update does nothing while idle or while no start time is recorded.
        if (_triggerTime == -1f) return;

        if (Time.time - _triggerTime > _targetTriggerTime)
        {
            _hasTriggerDone = true;
            WetToDry();
            OnTriggerDone.Invoke();
        }
    }

    public void SetEffectShow(bool isShow)
    {
        // Any running fade is stopped and the image hidden first, so repeated calls never stack
        // tweens.
        _effect.enabled = false;
        _effect.DOKill();

        if (!isShow) return;
        
        _effect.enabled = true;
        // Fades up to full over 0.1 s, then loops forever between 0 and 1 in 0.5 s halves until
        // the next call kills it.
        _effect.DOFade(1, 0.1f).OnComplete(() =>
        {
            _effect.DOFade(0, 0.5f).SetLoops(-1, LoopType.Yoyo);
        });
    }

    void WetToDry()
    {
        _wetHair.enabled = false;
        _waterHair.enabled = false;
        _dryHair.enabled = true;
    }

    public void OnHairAreaTrigger(CollisionTriggerTool tool)
    {
        if (!IsEnabledTrigger) return;
        if (!tool.CurrentCollider) return;

        if (!tool.CurrentCollider.gameObject.activeSelf || !tool.CurrentCollider.GetComponent<SpriteRenderer>().enabled) return;

        GameObject go = tool.CurrentCollider.gameObject;
        if (go.tag != "WetHair") return;

        // Only an idle dryer starts a countdown. Triggers during a countdown are ignored, so the
        // timer is never pushed back.
        if (_hasTriggerDone)
        {
            _hasTriggerDone = false;
            _triggerTime = Time.time;
            return;
        }
    }
    /// <summary>
    /// Leaving the hair does not cancel a running countdown.
    /// </summary>
    public void OnHairAreaOutTrigger()
    {
    }
}
