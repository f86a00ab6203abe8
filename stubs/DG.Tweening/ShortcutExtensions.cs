// Stand-in for DOTween (DG.Tweening): the shortcut tweens on Transform, RectTransform, CanvasGroup and Graphic, and DOKill.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return Float(target, () => target.localPosition.x, x =>
            {
                Vector3 p = target.localPosition;
                p.x = x;
                target.localPosition = p;
            }, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Float(target, () => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                p.y = y;
                target.localPosition = p;
            }, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        // Fast: each angle turns the short way round.
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return DOTween.Add(new TweenerCore<Vector3>(target, () => target.localRotation.eulerAngles,
                v => target.localRotation = Quaternion.Euler(v), endValue, duration,
                (a, b, t) => new Vector3(a.x + DeltaAngle(a.x, b.x) * t, a.y + DeltaAngle(a.y, b.y) * t, a.z + DeltaAngle(a.z, b.z) * t)));
        }

        // The path starts at the position the tween starts from and runs through the waypoints, each leg taking an
        // equal share of the time (CatmullRom: a smooth curve through them).
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            // The resolution argument is ignored and every leg takes the same time, whereas
            // DOTween moves at a constant speed along the measured length of the path.
            var points = new Vector3[path.Length + 1];
            path.CopyTo(points, 1);
            return DOTween.Add(new TweenerCore<float>(target, () =>
            {
                points[0] = target.position;
                return 0f;
            }, t => target.position = PathPoint(points, pathType, t), 1f, duration, (a, b, t) => a + (b - a) * t));
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Float(target, () => target.alpha, a => target.alpha = a, endValue, duration);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Float(target, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return Float(target, () => target.anchoredPosition.x, x =>
            {
                Vector2 p = target.anchoredPosition;
                p.x = x;
                target.anchoredPosition = p;
            }, endValue, duration);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        private static Tweener Float(object target, Func<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return DOTween.Add(new TweenerCore<float>(target, getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t));
        }

        private static Tweener Vector(object target, Func<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return DOTween.Add(new TweenerCore<Vector3>(target, getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t));
        }

        private static float DeltaAngle(float from, float to)
        {
            return ((to - from) % 360f + 540f) % 360f - 180f;
        }

        private static Vector3 PathPoint(Vector3[] p, PathType pathType, float t)
        {
            int legs = p.Length - 1;
            int i = Math.Clamp((int)(t * legs), 0, legs - 1);
            float u = t * legs - i;
            if (pathType == PathType.Linear)
            {
                return p[i] + (p[i + 1] - p[i]) * u;
            }
            Vector3 a = p[Math.Max(i - 1, 0)], b = p[i], c = p[i + 1], d = p[Math.Min(i + 2, legs)];
            return (b * 2f + (c - a) * u + (a * 2f - b * 5f + c * 4f - d) * (u * u) + (b * 3f - a - c * 3f + d) * (u * u * u)) * 0.5f;
        }
    }
}
