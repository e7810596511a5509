/*
 * Adds collision targets to BaseTool: a set of Collider2D targets, given directly or gathered from
 * container transforms, is disabled except while the tool is dragged. UGUIDrag is told to report
 * hovers, by method name, to OnToolHover and OnToolHoverOut. These set CurrentCollider, raise the
 * hover UnityEvents, and start or stop a looping trigger sound. _sendCount, reset at each drag
 * begin, lets _isSendHoverEventOnce limit handling to the first report per drag. ResetTarget
 * restores each target's transform through its TransformInfoMark.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System.Collections.Generic;

/// <summary>
/// 碰撞触发的工具的基类;
/// 引入多碰撞体和目标容器的方式获取碰撞体，方便编辑器配置操作;
/// </summary>
public class CollisionTriggerTool : BaseTool
{
    #region Collider
    [Header("Collision Trigger Tool")]
    public bool _isSendHoverEventOnce = false;

    public bool _isTriggerAll = true;

    public Collider2D[] _colliders;
    public Transform[] _arrayCollidersContainer;
    public bool _isAutoInitColliders;

    private Collider2D _currentCollider;
    /// <summary>
    /// Set while hover events run, so listeners read it from inside their handlers; its value
    /// changes between invocations.
    /// </summary>
    public Collider2D CurrentCollider
    {
        get
        {
            return _currentCollider;
        }
    }
    #endregion

    #region Events
    [SerializeField]
    protected UnityEvent _onHoverCollisions = new UnityEvent();
    public UnityEvent OnHonverCollisions { get { return _onHoverCollisions; } }

    [SerializeField]
    protected UnityEvent _onHoverOutCollisions = new UnityEvent();
    public UnityEvent OnHonverOutCollisions { get { return _onHoverOutCollisions; } }

    #endregion

    #region Effects
    public ParticleSystem _draggingParticle;

    public AudioClip _triggerAudio;
    /// <summary>
    /// Id from PlayMusic; while it is non-empty, no second trigger loop is started.
    /// </summary>
    private string _triggerAudioId;
    #endregion


    protected int _sendCount;

    protected override void Start()
    {
        base.Start();

        if (_drag)
        {
            // These strings must match the method names below, since UGUIDrag is given names, not
            // delegates.
            _drag._isSendHoverEvent = true;
            _drag._onHoverMethodName = "OnToolHover";
            _drag._onHoverOutMethodName = "OnToolHoverOut";
        }

        if (_isAutoInitColliders)
        {
            RefreshCollidersList();
        }
    }

    /// <summary>
    /// Replaces _colliders only when containers are set, collecting Collider2D components on each
    /// container and its children (active objects only, the GetComponentsInChildren default);
    /// otherwise the inspector array is kept. Either way, the targets end up disabled until a drag
    /// begins.
    /// </summary>
    public void RefreshCollidersList()
    {
        List<Collider2D> foundColliders = new List<Collider2D>();
        if (null != _arrayCollidersContainer && _arrayCollidersContainer.Length > 0)
        {
            for (int i = 0; i < _arrayCollidersContainer.Length; i++)
            {
                Collider2D[] childColliders = _arrayCollidersContainer[i].GetComponentsInChildren<Collider2D>();
                for (int j = 0; j < childColliders.Length; j++)
                {
                    foundColliders.Add(childColliders[j]);
                }
            }

            _colliders = foundColliders.ToArray();
        }

        // 刷新后，碰撞体默认禁用
        SetCollidersEnabled(false);
    }

    protected virtual void OnToolHover(Collider2D[] hoverObjects)
    {
        if (_isSendHoverEventOnce && _sendCount > 0)
        {
            return;
        }

        // Nothing is handled unless targets are configured, even if hoverObjects is non-empty.
        if (null != _colliders && _colliders.Length > 0)
        {
            bool isHoverCollision = false;
            // With trigger-all, the hover event fires once per hovered collider with
            // CurrentCollider set to it, and once more below. Two hovered colliders give three
            // invocations, the last seeing the second collider. Even an empty list counts as a hit
            // here.
            if (_isTriggerAll)
            {
                foreach (Collider2D toolCol in hoverObjects)
                {
                    _currentCollider = toolCol;
                    _onHoverCollisions.Invoke();
                }
                isHoverCollision = true;
            }
            else
            {
                // In this branch any non-empty list counts as a hit, since each element matches
                // itself in the inner loop; an empty list stops the trigger audio.
                foreach (Collider2D toolCol in hoverObjects)
                {
                    _currentCollider = toolCol;
                    _onHoverCollisions.Invoke();

                    foreach (Collider2D col in hoverObjects)
                    {
                        if (toolCol == col)
                        {
                            if (!isHoverCollision)
                            {
                                _currentCollider = toolCol;
                            }

                            isHoverCollision = true;
                        }
                    }
                }
            }

            if (isHoverCollision)
            {
                _sendCount++;

                if (null != _triggerAudio)
                {
                    // Starts the loop only if none is playing, so repeated hovers do not stack
                    // copies.
                    if (string.IsNullOrEmpty(_triggerAudioId))
                    {
                        _triggerAudioId = AudioManager.Instance.PlayMusic(_triggerAudio);
                    }
                }

                _onHoverCollisions.Invoke();
            }
            else
            {
                StopTriggerAudio();
            }
        }
    }

    private void StopTriggerAudio()
    {
        if (null != _triggerAudio && !string.IsNullOrEmpty(_triggerAudioId))
        {
            AudioManager.Instance.StopMusicByGUID(_triggerAudioId);
            _triggerAudioId = null;
        }
    }

    protected virtual void OnToolHoverOut(Collider2D[] hoverObjects)
    {
        if (_isSendHoverEventOnce && _sendCount > 0)
        {
            return;
        }

        if (null != _colliders && _colliders.Length > 0)
        {
            bool isHoverOutCollision = false;
            // Every element matches itself in the inner loop, so the hover-out branch runs only
            // for an empty list.
            foreach (Collider2D toolCol in hoverObjects)
            {
                foreach (Collider2D col in hoverObjects)
                {
                    if (toolCol == col)
                    {
                        if (!isHoverOutCollision)
                        {
                            _currentCollider = toolCol;
                        }

                        isHoverOutCollision = true;
                    }
                }
            }

            if (!isHoverOutCollision)
            {
                _sendCount++;
                StopTriggerAudio();
                _onHoverOutCollisions.Invoke();

            }
        }
    }

    #region Drag Control
    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);

        // Targets are live only between drag begin and drag end.
        SetCollidersEnabled(true);

        if (_draggingParticle)
        {
            _draggingParticle.Play();
        }

        //抓取开始
        _onToolStart.Invoke();

        // Reset after the base begin, so once-mode counts per drag.
        _sendCount = 0;
    }

    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);

        SetCollidersEnabled(false);

        if (_draggingParticle)
        {
            _draggingParticle.Stop();
        }


        // Stops the trigger loop even if no hover-out arrived.
        StopTriggerAudio();
        //结束抓取使用
        _onToolEnd.Invoke();
    }
    #endregion


    #region 外部提供接口
    /// <summary>
    /// Does not call base, so the bottle sprite is not restored here; with _isKeepStatus set, the
    /// colliders keep their current state.
    /// </summary>
    public override void ResetStatus()
    {
        if (!_isKeepStatus)
        {
            SetCollidersEnabled(false);
        }
    }

    public override void InitStatus()
    {
    }

    public void ResetTarget()
    {
        if (null == _colliders || _colliders.Length == 0)
        {
            return;
        }

        foreach (Collider2D col in _colliders)
        {
            if (col)
            {
                // Each target object needs a TransformInfoMark. The reset restores the pose
                // recorded at its Start and reactivates the object, leaving the collider enabled
                // even outside a drag.
                col.GetComponent<TransformInfoMark>().ResetTransform();
                col.enabled = true;
                col.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Enable/Disable 目标容器内的目标碰撞体;
    /// </summary>
    /// <param name="isEnabled"></param>
    private void SetCollidersEnabled(bool isEnabled)
    {
        if (null != _colliders && _colliders.Length > 0)
        {
            foreach (Collider2D col in _colliders)
            {
                if (col)
                {
                    col.enabled = isEnabled;
                }
            }
        }
    }
    #endregion

}
