/*
 * Times the shower's stay on visible "DryHair". The first qualifying trigger starts the clock, and
 * Update finishes after _targetTriggerTime: it hides the dry sprite, shows the wet and water
 * sprites, and raises OnTriggerDone.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class ToolHairWet : MonoBehaviour
{
    public SpriteRenderer _wetHair;
    public SpriteRenderer _dryHair;
    public SpriteRenderer _waterHair;
    public GameObject _messyHair;

    [SerializeField]
    protected UnityEvent _onTriggerDone = new UnityEvent();
    public UnityEvent OnTriggerDone
    {
        get { return _onTriggerDone; }
    }
    /// <summary>
    /// True means idle. It is cleared when a countdown starts and set again when Update completes
    /// it.
    /// </summary>
    private bool _hasTriggerDone = true;
    public float _targetTriggerTime = 0;
    private float _triggerTime = -1f;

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
        // Update is idle until a trigger has cleared the done flag and recorded a start time.
        if (_hasTriggerDone) return;
        if (_triggerTime == -1f) return;

        if (Time.time - _triggerTime > _targetTriggerTime)
        {
            _hasTriggerDone = true;
            DryToWet();
            OnTriggerDone.Invoke();
        }
    }

    /// <summary>
    /// Public, so other code can make the hair wet without waiting for the timer.
    /// </summary>
    public void DryToWet()
    {
        _dryHair.enabled = false;
        _wetHair.enabled = true;
        _waterHair.enabled = true;
    }

    public void OnHairAreaTrigger(CollisionTriggerTool tool)
    {
        if (!IsEnabledTrigger) return;
        if (!tool.CurrentCollider) return;

        if (!tool.CurrentCollider.gameObject.activeSelf || !tool.CurrentCollider.GetComponent<SpriteRenderer>().enabled) return;

        GameObject go = tool.CurrentCollider.gameObject;
        if (go.tag != "DryHair") return;

        // Repeated triggers during a countdown do not restart it.
        if (_hasTriggerDone)
        {
            _hasTriggerDone = false;
            _triggerTime = Time.time;
            return;
        }
    }
    /// <summary>
    /// Leaving the hair keeps any running countdown going.
    /// </summary>
    public void OnHairAreaOutTrigger()
    {
    }
}
