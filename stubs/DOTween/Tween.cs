// Stand-in for DOTween (DG.Tweening): Tween, Tweener and Sequence with real interpolation.
// Start values are read when a tween starts (after its delay); a tween inside a sequence is
// started and driven by the sequence.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType = Ease.OutQuad;
        internal bool isRelative;
        internal bool active = true;
        internal bool isPlaying = true;
        internal Sequence sequenceParent;
        internal bool started;
        internal bool isComplete;
        // Sums of frame times are kept in double, so n frames of 1/60 s reach n/60 s.
        internal double elapsedDelay;
        internal double elapsed;
        internal TweenCallback onComplete;

        /// <summary>Length of one loop.</summary>
        internal abstract float LoopDuration { get; }

        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : LoopDuration * loops; }
        }

        /// <summary>Reads the start values.</summary>
        internal abstract void Startup();

        /// <summary>Shows the state after the given time played (all loops, no delay).</summary>
        internal abstract void Render(float time);

        internal bool IsTargetDestroyed()
        {
            UnityEngine.Object o = target as UnityEngine.Object;
            return !ReferenceEquals(o, null) && o == null;
        }

        /// <summary>Splits a played time into loop index and position in that loop.</summary>
        internal void LoopPosition(float time, out int loop, out float position)
        {
            float d = LoopDuration;
            if (d <= 0f)
            {
                loop = 0;
                position = 0f;
                return;
            }
            loop = (int)Math.Floor(time / d);
            position = time - loop * d;
            if (loops >= 0 && loop >= loops)
            {
                loop = loops - 1;
                position = d;
            }
        }

        internal void Update(float deltaTime)
        {
            if (!isPlaying)
                return;
            double step = deltaTime;
            if (elapsedDelay < delay)
            {
                elapsedDelay += step;
                if (elapsedDelay < delay)
                    return;
                step = elapsedDelay - delay;
                elapsedDelay = delay;
            }
            if (!started)
            {
                started = true;
                Startup();
            }
            elapsed += step;
            bool done = loops >= 0 && elapsed >= FullDuration;
            if (done)
                elapsed = FullDuration;
            Render((float)elapsed);
            if (!active)
                return;
            if (done)
                Finish();
        }

        private void Finish()
        {
            isComplete = true;
            if (null != onComplete)
                onComplete();
            if (active)
                KillSilently();
        }

        internal void DoKill(bool complete)
        {
            if (!active)
                return;
            if (complete && !isComplete && loops >= 0)
            {
                if (!started)
                {
                    started = true;
                    Startup();
                }
                elapsed = FullDuration;
                Render((float)elapsed);
                if (!active)
                    return;
                isComplete = true;
                if (null != onComplete)
                    onComplete();
            }
            KillSilently();
        }

        internal virtual void KillSilently()
        {
            active = false;
            isPlaying = false;
            DOTween.Remove(this);
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float back = 1.70158f;
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InSine:
                    return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine:
                    return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InBack:
                    return t * t * ((back + 1f) * t - back);
                case Ease.OutBack:
                    t -= 1f;
                    return t * t * ((back + 1f) * t + back) + 1f;
                // Any ease without its own case is drawn here with the OutQuad curve, while
                // DOTween gives each of its eases its own curve. For example, an InQuad at t = 0.5
                // gives 0.25 in DOTween but 0.75 through this branch.
                default:
                    return -t * (t - 2f);
            }
        }
    }

    public abstract class Tweener : Tween
    {
        /// <summary>Makes this a FROM tween: the end becomes the current value and the target jumps to the given one.</summary>
        internal abstract void SetFrom();
    }

    /// <summary>A tween of one value read and written through a getter and a setter.</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly DOGetter<T> _getter;
        private readonly DOSetter<T> _setter;
        private readonly Func<T, T, T> _add;
        private readonly Func<T, T, T> _change;
        private readonly Func<T, T, float, T> _at;
        private readonly float _duration;
        private T _start;
        private T _end;
        private T _delta;
        private bool _hasFrom;

        /// <param name="add">a + b, for relative ends.</param>
        /// <param name="change">the way from start to end (end - start).</param>
        /// <param name="at">start + way * t.</param>
        internal ValueTweener(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            Func<T, T, T> add, Func<T, T, T> change, Func<T, T, float, T> at)
        {
            this.target = target;
            _getter = getter;
            _setter = setter;
            _end = endValue;
            _duration = duration;
            _add = add;
            _change = change;
            _at = at;
            DOTween.Add(this);
        }

        internal override float LoopDuration
        {
            get { return _duration; }
        }

        internal override void SetFrom()
        {
            T current = _getter();
            _start = isRelative ? _add(current, _end) : _end;
            _end = current;
            _hasFrom = true;
            _setter(_start);
        }

        internal override void Startup()
        {
            if (!_hasFrom)
            {
                _start = _getter();
                if (isRelative)
                    _end = _add(_start, _end);
            }
            _delta = _change(_end, _start);
        }

        internal override void Render(float time)
        {
            int loop;
            float position;
            LoopPosition(time, out loop, out position);
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
                position = _duration - position;
            float t = _duration > 0f ? Evaluate(easeType, position / _duration) : 1f;
            _setter(_at(_start, _delta, t));
        }
    }

    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
        }

        private readonly List<Item> _items = new List<Item>();
        private Item[] _sorted;
        private float _duration;
        private float _lastTweenInsertTime;
        private float _position;
        private int _loop;
        private bool _atLoopStart = true;

        internal Sequence()
        {
        }

        internal override float LoopDuration
        {
            get { return _duration; }
        }

        internal void Insert(float at, Tween t)
        {
            DOTween.Remove(t);
            t.sequenceParent = this;
            _items.Add(new Item { at = at, tween = t });
            _lastTweenInsertTime = at;
            _duration = Math.Max(_duration, at + t.FullDuration);
        }

        internal void Join(Tween t)
        {
            Insert(_lastTweenInsertTime, t);
        }

        internal void Append(Tween t)
        {
            Insert(_duration, t);
        }

        internal void AddInterval(float interval, bool prepend)
        {
            if (prepend)
            {
                foreach (Item item in _items)
                    item.at += interval;
                _lastTweenInsertTime += interval;
            }
            _duration += interval;
        }

        internal void AddCallback(TweenCallback callback)
        {
            _items.Add(new Item { at = _duration, callback = callback });
        }

        internal override void Startup()
        {
            // Nested tweens read their start values when the sequence first reaches them.
            _sorted = _items.OrderBy(i => i.at).ToArray();
        }

        internal override void Render(float time)
        {
            if (null == _sorted)
                Startup();
            if (_duration <= 0f)
            {
                Goto(0f);
                return;
            }
            int loop;
            float position;
            LoopPosition(time, out loop, out position);
            while (_loop < loop)
            {
                bool backward = loopType == LoopType.Yoyo && _loop % 2 == 1;
                Goto(backward ? 0f : _duration);
                if (!active)
                    return;
                _loop++;
                if (loopType == LoopType.Restart)
                {
                    Goto(0f);
                    _atLoopStart = true;
                }
            }
            Goto(loopType == LoopType.Yoyo && loop % 2 == 1 ? _duration - position : position);
        }

        /// <summary>
        /// Moves the timeline to a position. Forward, it starts the tweens it reaches and fires the
        /// callbacks it passes; backward, it only rewinds the tweens already started.
        /// </summary>
        private void Goto(float to)
        {
            float from = _position;
            bool includeFrom = _atLoopStart;
            if (to >= from)
            {
                _atLoopStart = false;
                foreach (Item item in _sorted)
                {
                    if (null != item.callback)
                    {
                        if ((item.at > from || (includeFrom && item.at >= from)) && item.at <= to)
                        {
                            item.callback();
                            if (!active)
                                return;
                        }
                        continue;
                    }
                    Tween t = item.tween;
                    float full = t.FullDuration;
                    if (item.at > to || (t.started && item.at + full < from))
                        continue;
                    if (!Advance(t, Math.Min(to - item.at, full)))
                        return;
                }
            }
            else
            {
                for (int i = _sorted.Length - 1; i >= 0; i--)
                {
                    Tween t = _sorted[i].tween;
                    if (null == t || !t.started || _sorted[i].at > from || _sorted[i].at + t.FullDuration <= to)
                        continue;
                    if (!Advance(t, Math.Max(0f, to - _sorted[i].at)))
                        return;
                }
            }
            _position = to;
        }

        /// <summary>Shows a nested tween at a time of its own; false once this sequence is gone.</summary>
        private bool Advance(Tween t, float time)
        {
            if (t.IsTargetDestroyed())
            {
                Root().KillSilently();
                return false;
            }
            if (!t.started)
            {
                t.started = true;
                t.Startup();
            }
            t.Render(time);
            if (time < t.FullDuration)
            {
                t.isComplete = false;
            }
            else if (!t.isComplete)
            {
                t.isComplete = true;
                if (null != t.onComplete)
                    t.onComplete();
            }
            return active;
        }

        private Tween Root()
        {
            Tween t = this;
            while (null != t.sequenceParent)
                t = t.sequenceParent;
            return t;
        }

        internal override void KillSilently()
        {
            base.KillSilently();
            foreach (Item item in _items)
            {
                if (null != item.tween)
                    item.tween.active = false;
            }
        }
    }
}
