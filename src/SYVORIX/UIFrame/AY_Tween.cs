/*
 * Builds DOTween tweens from iTween-style Hashtables. Each public To/From method picks the
 * property and the target, and GetVector and GetFloat fill any missing key from the current value.
 * Setup then adds delay and easing, and for From variants DOTween's From(), so the tween starts at
 * the given value and ends at the current one. Color is the exception: TweenColor picks the start
 * and end itself and drives a 0 to 1 float. Tweens are not returned, so callers cannot hold or
 * kill them through this class.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace SYVORIX.UIFrame
{
    /// <summary>
    /// 以Hashtable传参的补间动画（参数形式同iTween），由DOTween实现。
    /// 参数："x","y","z"目标值（缺省的轴保持不变），"alpha"，"r","g","b","a"，
    /// "time"时长（秒，默认1），"delay"延迟，"easetype"（EaseType或AnimationCurve），"islocal"（移动用本地坐标）。
    /// *From：从参数给出的值变化到当前值。
    /// </summary>
    public class AY_Tween
    {
        //名称与DG.Tweening.Ease一致
        public enum EaseType
        {
            Linear,
            InSine, OutSine, InOutSine,
            InQuad, OutQuad, InOutQuad,
            InCubic, OutCubic, InOutCubic,
            InQuart, OutQuart, InOutQuart,
            InQuint, OutQuint, InOutQuint,
            InExpo, OutExpo, InOutExpo,
            InCirc, OutCirc, InOutCirc,
            InElastic, OutElastic, InOutElastic,
            InBack, OutBack, InOutBack,
            InBounce, OutBounce, InOutBounce
        }

        //"key1", value1, "key2", value2, ... => Hashtable
        public static Hashtable Hash(params object[] args)
        {
            // The capacity is a hint of one entry per key-value pair.
            Hashtable table = new Hashtable(args.Length / 2);
            // A trailing key without a value is dropped, so Hash("x", 1, "y") gives only x;
            // repeated keys keep the last value.
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                table[args[i]] = args[i + 1];
            }
            return table;
        }

        public static void MoveTo(GameObject target, Hashtable args)
        {
            Move(target, args, false);
        }

        public static void MoveFrom(GameObject target, Hashtable args)
        {
            Move(target, args, true);
        }

        public static void ScaleTo(GameObject target, Hashtable args)
        {
            Transform trans = target.transform;
            // DOScale targets localScale, and axes missing from args keep their current scale, so
            // passing only "x", 2 scales the x axis alone.
            Setup(trans.DOScale(GetVector(trans.localScale, args), GetTime(args)), args, false);
        }

        public static void ScaleFrom(GameObject target, Hashtable args)
        {
            Transform trans = target.transform;
            Setup(trans.DOScale(GetVector(trans.localScale, args), GetTime(args)), args, true);
        }

        public static void RotateTo(GameObject target, Hashtable args)
        {
            Transform trans = target.transform;
            // Targets the Euler angles of the local rotation; RotateMode.Fast takes the shortest
            // way, so a 270° target from 0° turns -90° instead.
            Setup(trans.DOLocalRotate(GetVector(trans.localRotation.eulerAngles, args), GetTime(args), RotateMode.Fast), args, false);
        }

        public static void RotateFrom(GameObject target, Hashtable args)
        {
            Transform trans = target.transform;
            Setup(trans.DOLocalRotate(GetVector(trans.localRotation.eulerAngles, args), GetTime(args), RotateMode.Fast), args, true);
        }

        public static void UGUIFadeTo(GameObject target, Hashtable args)
        {
            // Without "alpha", the fade goes to fully opaque.
            Setup(target.GetCanvasGroup().DOFade(GetFloat(args, "alpha", 1f), GetTime(args)), args, false);
        }

        public static void UGUIFadeFrom(GameObject target, Hashtable args)
        {
            // Without "alpha", this fades in from transparent to the current alpha.
            Setup(target.GetCanvasGroup().DOFade(GetFloat(args, "alpha", 0f), GetTime(args)), args, true);
        }

        public static void ColorTo(GameObject target, Hashtable args)
        {
            TweenColor(target, args, false);
        }

        public static void ColorFrom(GameObject target, Hashtable args)
        {
            TweenColor(target, args, true);
        }

        static void Move(GameObject target, Hashtable args, bool from)
        {
            Transform trans = target.transform;
            Tweener tween;
            // When present, "islocal" must be a boxed bool or the cast throws; when absent, the
            // move uses world position.
            if (args.Contains("islocal") && (bool)args["islocal"])
            {
                tween = trans.DOLocalMove(GetVector(trans.localPosition, args), GetTime(args));
            }
            else
            {
                tween = trans.DOMove(GetVector(trans.position, args), GetTime(args));
            }
            Setup(tween, args, from);
        }

        static void TweenColor(GameObject target, Hashtable args, bool from)
        {
            Graphic graphic = target.GetComponent<Graphic>();
            Color current = graphic.color;
            Color given = new Color(GetFloat(args, "r", current.r), GetFloat(args, "g", current.g),
                GetFloat(args, "b", current.b), GetFloat(args, "a", current.a));
            // Direction is chosen here and Setup gets false. With ColorFrom and "a", 0 over an
            // opaque graphic, alpha starts at 0 and is 0.5 at t = 0.5.
            Color start = from ? given : current;
            Color end = from ? current : given;
            // Applied at once, so the start color shows during any delay.
            graphic.color = start;
            Setup(DOTween.To((float t) =>
            {
                graphic.color = new Color(start.r + (end.r - start.r) * t, start.g + (end.g - start.g) * t,
                    start.b + (end.b - start.b) * t, start.a + (end.a - start.a) * t);
            }, 0f, 1f, GetTime(args)), args, false);
        }

        static void Setup(Tweener tween, Hashtable args, bool from)
        {
            if (args.Contains("delay"))
            {
                tween.SetDelay(GetFloat(args, "delay", 0f));
            }
            // A missing key yields null from the Hashtable indexer, which leaves DOTween's default
            // ease.
            object ease = args["easetype"];
            if (ease is AnimationCurve)
            {
                tween.SetEase((AnimationCurve)ease);
            }
            else if (ease != null)
            {
                // Anything that is not a curve is matched by its ToString name, so an EaseType
                // value and a string such as "OutBack" both work.
                tween.SetEase(ToEase(ease.ToString()));
            }
            if (from)
            {
                tween.From();
            }
        }

        static Ease ToEase(string name)
        {
            // A linear scan over Ease names; an unknown name falls back to Linear.
            foreach (Ease ease in Enum.GetValues(typeof(Ease)))
            {
                if (ease.ToString() == name)
                {
                    return ease;
                }
            }
            return Ease.Linear;
        }

        static Vector3 GetVector(Vector3 current, Hashtable args)
        {
            return new Vector3(GetFloat(args, "x", current.x), GetFloat(args, "y", current.y), GetFloat(args, "z", current.z));
        }

        static float GetTime(Hashtable args)
        {
            return GetFloat(args, "time", 1f);
        }

        static float GetFloat(Hashtable args, string key, float defaultValue)
        {
            // Convert.ToSingle lets callers pass an int, double or float, e.g. "time", 2 gives 2f.
            return args.Contains(key) ? Convert.ToSingle(args[key]) : defaultValue;
        }
    }
}
