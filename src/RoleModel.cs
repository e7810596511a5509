/*
 * Cycles a role's Spine skeleton through all of its animations in random order without repeats,
 * pausing 2.3 s after each, until SetState switches to a fixed clip. Start reads the animation
 * list, hooks the Complete handler and plays the first clip; each completion then schedules
 * NextAnim after the delay.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine;
using Spine.Unity;
using DG.Tweening;

public class RoleModel : MonoBehaviour
{
    public SkeletonAnimation _model;
    public GameObject _itemLock;

    Spine.Animation[] _animations;
    public string _normalAnim = "zhayan";
    public string _selectAnim = "daxiao";

    List<int> _listIndex = new List<int>();
    Sequence _delaySequence;

    void Start()
    {
        // Cached once; NextAnim indexes this array by the positions kept in _listIndex.
        _animations = _model.Skeleton.Data.Animations.Items;

        StartAnim();
    }

    void Update()
    {

    }

    public void StartAnim()
    {
        InitAnim();
        NextAnim();
    }

    void RefreshListIndex()
    {
        _listIndex.Clear();
        for (int i = 0; i < _animations.Length; i++)
        {
            _listIndex.Add(i);
        }
    }

    void CallbackComplete(Spine.TrackEntry trackEntry)
    {
        Sequence mySequence = DOTween.Sequence();
        _delaySequence = mySequence;
        mySequence.PrependInterval(2.3f);
        mySequence.AppendCallback(delegate
        {
            NextAnim();
        });
    }

    void InitAnim()
    {
        _model.state.Complete += CallbackComplete;
    }

    void NextAnim()
    {
        // The index list works as a shuffle bag: it is refilled with 0..n-1 when empty, and each
        // call removes one random entry, so every animation plays once before any repeats.
        if (_listIndex.Count == 0)
        {
            RefreshListIndex();
        }

        // The int form of Range excludes its max, so with 3 entries left it returns 0, 1 or 2.
        int randomIndex = UnityEngine.Random.Range(0, _listIndex.Count);
        int nextAnim = _listIndex[randomIndex];
        _listIndex.RemoveAt(randomIndex);

        _model.state.SetAnimation(0, _animations[nextAnim], false);
    }

    public void SetState(bool isSelected)
    {
        // Taking off the handler and killing a 2.3 s delay still running stops the random cycle.
        _model.state.Complete -= CallbackComplete;
        _delaySequence.Kill();

        string animName = isSelected ? _selectAnim : _normalAnim;
        // Plays the select or normal clip once; with the handler removed, the skeleton stays on
        // that clip.
        _model.state.SetAnimation(0, animName, false);
    }
}
