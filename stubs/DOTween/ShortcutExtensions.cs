// Stand-in for DOTween (DG.Tweening): the shortcut tweens on Unity objects that the game calls,
// and DOKill on a target. Each shortcut's target is the object it is called on.
using System;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // Transform

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector3Tween(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        /// <summary>Scales all three axes to the same value.</summary>
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return Vector3Tween(target, () => target.localScale, v => target.localScale = v, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector3Tween(target, () => target.localPosition, v => target.localPosition = Snap(v, snapping), endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return FloatTween(target, () => target.localPosition.x, x =>
            {
                Vector3 p = target.localPosition;
                p.x = Snap(x, snapping);
                target.localPosition = p;
            }, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return FloatTween(target, () => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                p.y = Snap(y, snapping);
                target.localPosition = p;
            }, endValue, duration);
        }

        /// <summary>Turns the local rotation to the given Euler angles, each axis the short way round.</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            // The mode argument is ignored in this stub, unlike DOTween, whose other RotateMode
            // values change the path; here each Euler axis moves by its shortest difference, so
            // from 350 to 10 it turns +20 (10 - 350 = -340, plus 360) rather than -340.
            return RotationTween(target, () => target.localEulerAngles, v => target.localRotation = Quaternion.Euler(v), endValue, duration);
        }

        /// <summary>Turns the world rotation to the given Euler angles, each axis the short way round.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            // As in DOLocalRotate, mode is ignored here, and each world Euler axis takes the short
            // way round.
            return RotationTween(target, () => target.eulerAngles, v => target.rotation = Quaternion.Euler(v), endValue, duration);
        }

        // RectTransform

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return new ValueTweener<Vector2>(target, () => target.anchoredPosition, v => target.anchoredPosition = Snap(v, snapping),
                endValue, duration, (a, b) => a + b, (e, s) => e - s, (s, d, t) => s + d * t);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return FloatTween(target, () => target.anchoredPosition.x, x =>
            {
                Vector2 p = target.anchoredPosition;
                p.x = Snap(x, snapping);
                target.anchoredPosition = p;
            }, endValue, duration);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return FloatTween(target, () => target.anchoredPosition.y, y =>
            {
                Vector2 p = target.anchoredPosition;
                p.y = Snap(y, snapping);
                target.anchoredPosition = p;
            }, endValue, duration);
        }

        // Colour

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return FloatTween(target, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return FloatTween(target, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration);
        }

        // Control

        /// <summary>Kills the tweens whose target is this component (Transform, Image...); returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            if (null == target)
                return 0;
            return DOTween.KillByTarget(target, complete);
        }

        private static Tweener FloatTween(object target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new ValueTweener<float>(target, getter, setter, endValue, duration, (a, b) => a + b, (e, s) => e - s, (s, d, t) => s + d * t);
        }

        private static Tweener Vector3Tween(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return new ValueTweener<Vector3>(target, getter, setter, endValue, duration, (a, b) => a + b, (e, s) => e - s, (s, d, t) => s + d * t);
        }

        private static Tweener RotationTween(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return new ValueTweener<Vector3>(target, getter, setter, endValue, duration, (a, b) => a + b,
                (e, s) => new Vector3(ShortAngle(e.x - s.x), ShortAngle(e.y - s.y), ShortAngle(e.z - s.z)),
                (s, d, t) => s + d * t);
        }

        /// <summary>An angle difference brought into (-180, 180].</summary>
        private static float ShortAngle(float degrees)
        {
            float a = degrees % 360f;
            if (a > 180f)
                a -= 360f;
            else if (a <= -180f)
                a += 360f;
            return a;
        }

        private static float Snap(float v, bool snapping)
        {
            return snapping ? (float)Math.Round(v) : v;
        }

        private static Vector2 Snap(Vector2 v, bool snapping)
        {
            return snapping ? new Vector2(Snap(v.x, true), Snap(v.y, true)) : v;
        }

        private static Vector3 Snap(Vector3 v, bool snapping)
        {
            return snapping ? new Vector3(Snap(v.x, true), Snap(v.y, true), Snap(v.z, true)) : v;
        }
    }
}
