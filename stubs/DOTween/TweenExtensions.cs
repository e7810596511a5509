// Stand-in for DOTween (DG.Tweening): the settings, sequence and control methods called on tweens.
// A tween inside a sequence is controlled through the sequence only.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// In this stub a sequence's ease is stored but never used, so its timeline always runs
        /// linearly. DOTween, by contrast, eases a sequence's timeline.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (null != t && t.active)
                t.easeType = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (null != t && t.active && !t.started)
                t.loops = loops < 0 ? -1 : (loops == 0 ? 1 : loops);
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (null != t && t.active && !t.started)
            {
                t.loops = loops < 0 ? -1 : (loops == 0 ? 1 : loops);
                t.loopType = loopType;
            }
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (null != t && t.active && !t.started)
                t.delay = delay;
            return t;
        }

        public static T SetRelative<T>(this T t) where T : Tween
        {
            if (null != t && t.active && !t.started)
                t.isRelative = true;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (null != t && t.active)
                t.onComplete = action;
            return t;
        }

        /// <summary>Tweens from the given end value to the current one; the target jumps to it at once.</summary>
        public static T From<T>(this T t) where T : Tweener
        {
            if (null != t && t.active && !t.started)
                t.SetFrom();
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            if (CanAdd(s, t))
                s.Append(t);
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            if (CanAdd(s, t))
                s.Join(t);
            return s;
        }

        public static Sequence PrependInterval(this Sequence s, float interval)
        {
            if (null != s && s.active && !s.started)
                s.AddInterval(interval, true);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            if (null != s && s.active && !s.started)
                s.AddInterval(interval, false);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            if (null != s && s.active && !s.started && null != callback)
                s.AddCallback(callback);
            return s;
        }

        private static bool CanAdd(Sequence s, Tween t)
        {
            return null != s && s.active && !s.started && null != t && t.active && !t.started && null == t.sequenceParent && s != t;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Stops the tween; with complete, it first jumps to its end and fires OnComplete.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (null == t || !t.active || null != t.sequenceParent)
                return;
            t.DoKill(complete);
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (null != t && t.active && null == t.sequenceParent)
                t.isPlaying = true;
            return t;
        }
    }
}
