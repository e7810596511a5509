// Stand-in for DOTween (DG.Tweening): the static entry point, the enums and the callback types.
// The player loop (UnityEngine.Engine) steps every tween through ManualUpdate once a frame.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        InSine,
        OutSine,
        OutQuad,
        InBack,
        OutBack,
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
    }

    public enum RotateMode
    {
        Fast,
    }

    public static class DOTween
    {
        /// <summary>Tweens that are not part of a sequence, in creation order.</summary>
        private static readonly List<Tween> _tweens = new List<Tween>();

        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            Add(s);
            return s;
        }

        internal static void Add(Tween t)
        {
            _tweens.Add(t);
        }

        internal static void Remove(Tween t)
        {
            _tweens.Remove(t);
        }

        /// <summary>
        /// Steps every playing tween by deltaTime. A tween created while this runs (in a callback)
        /// starts with the next call. A tween whose target was destroyed stops without callbacks.
        /// </summary>
        public static void ManualUpdate(float deltaTime, float unscaledDeltaTime)
        {
            Tween[] running = _tweens.ToArray();
            foreach (Tween t in running)
            {
                if (!t.active || null != t.sequenceParent)
                    continue;
                if (t.IsTargetDestroyed())
                {
                    t.KillSilently();
                    continue;
                }
                try
                {
                    t.Update(deltaTime);
                }
                catch (Exception e)
                {
                    // A fault in a callback stops that tween only.
                    t.KillSilently();
                    UnityEngine.Engine.Report(e);
                }
            }
        }

        /// <summary>Kills the tweens of a target that are not inside a sequence.</summary>
        internal static int KillByTarget(object target, bool complete)
        {
            int count = 0;
            foreach (Tween t in _tweens.ToArray())
            {
                if (!t.active || null != t.sequenceParent || !ReferenceEquals(t.target, target))
                    continue;
                t.DoKill(complete);
                count++;
            }
            return count;
        }

        public static int KillAll(bool complete = false)
        {
            Tween[] all = _tweens.ToArray();
            foreach (Tween t in all)
            {
                if (t.active && null == t.sequenceParent)
                    t.DoKill(complete);
            }
            _tweens.Clear();
            return all.Length;
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T value);
}
