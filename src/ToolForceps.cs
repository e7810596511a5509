/*
 * On a trigger with a collider, swaps _state1 for _state2 for 0.5s with a sound and invokes
 * OnTriggerAction. _isCanTrigger stops a new flash while one runs, but the event still fires on
 * every such trigger.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ToolForceps : MonoBehaviour
{
    public Image _state1;

    public Image _state2;

    public AudioClip _soundEffect;

    /// <summary>
    /// False while the flash runs; reset when the sequence completes.
    /// </summary>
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

    }

    // Update is called once per frame
    void Update()
    {

    }

    bool ShowAnim()
    {
        if (!_isCanTrigger)
        {
            return false;
        }
        _isCanTrigger = false;

        if (_soundEffect)
            AudioManager.Instance.PlaySoundEffect(_soundEffect);

        _state1.enabled = false;
        _state2.enabled = true;
        // After 0.5s both images are restored and triggering is allowed again.
        DOTween.Sequence()
            .AppendInterval(0.5f)
            .AppendCallback(() =>
            {
                _state1.enabled = true;
                _state2.enabled = false;
            })
            .OnComplete(() =>
            {
                _state1.enabled = true;
                _state2.enabled = false;
                _isCanTrigger = true;
            });

        return true;
    }

    public void OnFurTrigger(CollisionTriggerTool tool)
    {
        if (!tool.CurrentCollider)
        {
            return;
        }

        // Result ignored: the event below fires even when no flash starts.
        ShowAnim();

        OnTriggerAction.Invoke();
    }
}
