/*
 * Times how long the comb rests on visible "DryHair". Once _targetTriggerTime has passed, it swaps
 * the dry sprite for the clean one, then the done one, and raises OnTriggerDone.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class ToolComb : MonoBehaviour
{
    [SerializeField]
    protected UnityEvent _onTriggerDone = new UnityEvent();
    public UnityEvent OnTriggerDone
    {
        get { return _onTriggerDone; }
    }
    private bool _hasTriggerDone = false;
    public float _targetTriggerTime = 0;
    /// <summary>
    /// -1 means no timing is running. OnHairAreaOutTrigger puts it back.
    /// </summary>
    private float _triggerTime = -1f;

    public SpriteRenderer _dryHair;
    public SpriteRenderer _cleanHair;
    public SpriteRenderer _doneHair;

    private bool _isHairCombDone;
    public bool IsHairCombDone
    {
        get { return _isHairCombDone; }
        set { _isHairCombDone = value; }
    }

    void Start ()
    {
        _isHairCombDone = false;
	}
	
	void Update ()
    {
	    
	}

    void DryToClean()
    {
        _isHairCombDone = true;
        var seq = DOTween.Sequence();
        // The first swap runs at once. One second later the clean sprite gives way to the done
        // sprite.
        seq.AppendCallback(() => {
            _dryHair.enabled = false;
            _cleanHair.enabled = true;
        });
        seq.AppendInterval(1);
        seq.AppendCallback(() => {
            _cleanHair.enabled = false;
            _doneHair.enabled = true;
        });
    }

    public void OnHairAreaTrigger(CollisionTriggerTool tool)
    {
        if (!tool.CurrentCollider) return;

        if (!tool.CurrentCollider.gameObject.activeSelf || !tool.CurrentCollider.GetComponent<SpriteRenderer>().enabled) return;

        GameObject go = tool.CurrentCollider.gameObject;
        if (go.tag != "DryHair") return;

        // The first qualifying call only starts the clock. Completion is checked only on later
        // calls, so the trigger must keep arriving while the comb stays. With a target of 2 and a
        // start at t=5, it fires on the first call after t=7.
        if (_triggerTime == -1f)
        {
            _triggerTime = Time.time;
            return;
        }

        if ((!_hasTriggerDone) &&
           (Time.time - _triggerTime > _targetTriggerTime))
        {
            _hasTriggerDone = true;
            DryToClean();
            OnTriggerDone.Invoke();
        }
    }
    public void OnHairAreaOutTrigger()
    {
        _triggerTime = -1f;
        // Leaving resets the timer and the done flag. Once dry hair is hidden, the activeSelf and
        // renderer check above stops any repeat.
        _hasTriggerDone = false;
    }
}
