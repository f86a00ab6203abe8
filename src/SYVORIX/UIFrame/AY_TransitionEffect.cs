/*
 * Static helper that runs DOTween-driven transitions between two view GameObjects. Each call wraps
 * its arguments in a TransitionItem with an id from a rising counter, stores it in transDict and
 * starts it. The item is removed and the completion callback invoked once the expected number of
 * animations report completion. Transit drives slides, moves, zooms and fades selected by an
 * "effect" string in a Hashtable. TransitWithViewAnim plays named animations through IAY_ViewAnim
 * components, starting B's enter animation once A's progress reaches 1 minus the blending time.
 * The canvas that supplies screen sizes is looked up once and cached statically for later calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace SYVORIX.UIFrame
{
    /// <summary>
    /// 过渡效果。
    /// </summary>
    public class AY_TransitionEffect
    {
        /// <summary>
        /// State for one running transition. reference selects which object moves in non-slide
        /// Transit effects, and hideBAtBeginning is read only by the view-animation path.
        /// </summary>
        public class TransitionItem
        {
            public int id;
            public GameObject gameObjectA;
            public GameObject gameObjectB;
            public int completedCount;
            public string effectType;
            public Hashtable effectArgs;
            public Action<object> completeCallback;
            public object completeParam;
            public int reference;
            public bool hideBAtBeginning;
        }
        /// <summary>
        /// Transitions still running, keyed by id; each entry is removed once its completion
        /// callback has been called.
        /// </summary>
        public static Dictionary<int, TransitionItem> transDict = new Dictionary<int, TransitionItem>();
        /// <summary>
        /// Seconds used when args has no "time" entry.
        /// </summary>
        public static float effectTimeDefault = 0.4f;

        /// <summary>
        /// Post-incremented by GenrateId, so ids start at 0 and each call to Transit or
        /// TransitWithViewAnim gets a new one.
        /// </summary>
        private static int lastId = 0;

        /// <summary>
        /// Canvas found from the first object passed to GetCanvas. Later calls reuse it for every
        /// transition until Unity reports it destroyed, and then the lookup repeats.
        /// </summary>
        private static Canvas _canvas;
        private static Canvas GetCanvas(GameObject g)
        {
            if (_canvas == null)
            {
                _canvas = g.GetComponentInParent<Canvas>();
            }

            return _canvas;
        }

        /// <summary>
        /// 开始过渡效果。
        /// </summary>
        /// <param name="goA"></param>
        /// <param name="goB"></param>
        /// <param name="reference">2=以B为参照，其他=以A为参照</param>
        /// <param name="args">
        /// 以"key1,value1,key2,value2,..."前后键值对的存放方式。
        /// -key：args包含的参数名称；value：参数的值。
        /// 参数：
        /// "effect"    ： String,效果
        /// "time"      :  float,效果时间（秒）
        /// "easetype"  :  String,效果曲线，如"inOutSine"。以EaseTye.xxx为准，若以"Custom"开始则表示自定义曲线。
        /// "easecurve"  :  AnimationCurve,  效果曲线，"easetype"为Custom时使用。
        /// "distance"   :  "From*" 、 "To*"为前缀的效果参数，distance指定了，使用指定值，否则使用屏幕大小。
        /// </param>
        /// <param name="onComplete"></param>
        public static void Transit(GameObject goA, GameObject goB, int reference, Hashtable args, Action<object> onComplete = null, object onCompleteParam = null)
        {
            var item = new TransitionItem();
            item.gameObjectA = goA;
            item.gameObjectB = goB;
            item.reference = reference;
            item.effectArgs = args;
            item.completeCallback = onComplete;
            item.completeParam = onCompleteParam;
            item.id = GenrateId();
            // Registered before starting, because the completion handler removes the item by id
            // and can run synchronously inside DoTransit.
            transDict.Add(item.id, item);

            DoTransit(item);
        }

        /// <summary>
        /// 指定视图动画资源实现视图过渡效果。
        /// </summary>
        /// <param name="goA">视图A</param>
        /// <param name="goB">视图B</param>
        /// <param name="hideBAtBeginning">参数B是否在开始为隐藏状态。</param>
        /// <param name="args">
        /// 以"key1,value1,key2,value2,..."前后键值对的存放方式。
        /// -key：args包含的参数名称；value：参数的值。
        /// 参数：
        /// "enteranim" ： string, B动画名称，没有则无B动画，就表示A到B只有A动画。
        /// "exitanim"  :  string, A动画名称，没有则无A动画，就表示A到B只有B动画。
        /// "blendingtime" :float, 混合时间点，A动画结束前某个时间点动画B开始。
        /// </param>
        public static void TransitWithViewAnim(GameObject goA, GameObject goB, bool hideBAtBeginning, Hashtable args, Action<object> onComplete = null, object onCompleteParam = null)
        {
            var item = new TransitionItem();
            item.gameObjectA = goA;
            item.gameObjectB = goB;
            item.hideBAtBeginning = hideBAtBeginning;
            item.effectArgs = args;
            item.completeCallback = onComplete;
            item.completeParam = onCompleteParam;
            item.id = GenrateId();
            transDict.Add(item.id, item);

            DoTransitWithViewAnim(item);
        }

        private static int GenrateId()
        {
            return lastId++;
        }

        private static float GetDuration(Hashtable effectArgs)
        {
            var duration = effectTimeDefault;
            if (effectArgs.Contains("time"))
            {
                // The value must be a boxed float: 0.5f works, while a boxed int such as 1 or a
                // double fails the unboxing cast.
                duration = (float)effectArgs["time"];
            }
            return duration;
        }

        private static Ease GetEase(Hashtable effectArgs)
        {
            var easeType = Ease.Linear;
            if (effectArgs.Contains("easetype"))
            {
                // Matching compares against each Ease name and ignores case; text that matches
                // none keeps Linear.
                var typeText = effectArgs["easetype"].ToString();
                var list = Enum.GetNames(typeof(Ease));
                for (int i = 0; i < list.Length; i++)
                {
                    if (list[i].ToLower() == typeText.ToLower())
                    {
                        easeType = (Ease)i;
                        break;
                    }
                }

                // Any text containing "custom" overrides the name search with INTERNAL_Custom,
                // which the callers take as the signal to apply the "easecurve" AnimationCurve.
                if (typeText.ToLower().Contains("custom"))
                {
                    easeType = Ease.INTERNAL_Custom;
                }
            }
            return easeType;
        }

        /// <summary>
        /// Adds a fixed 0.3-second alpha tween alongside a movement or zoom, independent of the
        /// main duration. "FadeIn" in the type tweens the CanvasGroup alpha up from 0, "FadeOut"
        /// tweens it down to 0, and anything else adds no fade.
        /// </summary>
        private static void FadeGameObject(GameObject go, string type, Ease ease, AnimationCurve easeCurve)
        {
            Tweener tweenFade = null;
            if (type.Contains("FadeIn"))
            {
                tweenFade = go.GetCanvasGroup().DOFade(0f, 0.3f).From().SetEase(ease);
            }
            else if (type.Contains("FadeOut"))
            {
                tweenFade = go.GetCanvasGroup().DOFade(0f, 0.3f).SetEase(ease);
            }
            if (tweenFade != null && ease == Ease.INTERNAL_Custom)
            {
                tweenFade.SetEase(easeCurve);
            }
        }

        /// <summary>
        /// Each branch needs the shared counter to reach 2. Slides run two tweens, while
        /// single-object effects pre-increment once so their one tween completes it.
        /// </summary>
        static void DoTransit(TransitionItem item)
        {
            var viewA = item.gameObjectA;
            var viewB = item.gameObjectB;
            Hashtable args = item.effectArgs;

            string type = args["effect"].ToString();

            var cmplCount = 0;
            TweenCallback HandleComplete = () =>
            {
                cmplCount++;
                if (cmplCount >= 2)
                {
                    if (item.completeCallback != null)
                        item.completeCallback(item.completeParam);

                    transDict.Remove(item.id);
                }
            };

            // Slide and move offsets default to the width or height of the canvas rect, so views
            // travel exactly one screen.
            var camRect = GetCanvas(item.gameObjectB).GetComponent<RectTransform>().rect;
            float positionA = 0;
            float positionB = 0;
            float duration = GetDuration(item.effectArgs);
            Ease easeType = GetEase(item.effectArgs);
            // A missing "easecurve" key yields null, which matters only for custom easing.
            AnimationCurve easeCurve = (AnimationCurve)item.effectArgs["easecurve"];

            if (type.StartsWith("Slide"))
            {
                if (viewA == null || viewB == null)
                {
                    // Together with the increment inside HandleComplete, this reaches 2 at once,
                    // so the callback fires immediately and no tween starts.
                    cmplCount++;
                    HandleComplete();
                }
                else if (type.Contains("ToRight"))
                {
                    // Example: with a canvas width of 1080 and both views at x 0, A tweens to 1080
                    // while B starts at -1080 via From and slides back to 0.
                    positionA = viewA.transform.localPosition.x + camRect.width;
                    positionB = viewB.transform.localPosition.x - camRect.width;
                }
                else if (type.Contains("ToLeft"))
                {
                    positionA = viewA.transform.localPosition.x - camRect.width;
                    positionB = viewB.transform.localPosition.x + camRect.width;
                }
                else if (type.Contains("ToTop"))
                {
                    positionA = viewA.transform.localPosition.y + camRect.height;
                    positionB = viewB.transform.localPosition.y - camRect.height;
                }
                else if (type.Contains("ToBottom"))
                {
                    positionA = viewA.transform.localPosition.y - camRect.height;
                    positionB = viewB.transform.localPosition.y + camRect.height;
                }
                else if (type.Contains("None"))
                {
                    // "None" targets the current positions, so both tweens run in place and the
                    // callback still arrives after the duration.
                    positionA = viewA.transform.localPosition.x;
                    positionB = viewB.transform.localPosition.x;
                }

                if (viewA != null && viewB != null)
                {
                    // "Top" or "Bottom" anywhere in the name selects the Y axis; everything else
                    // moves along X.
                    if (type.Contains("Top") || type.Contains("Bottom"))
                    {
                        if (easeType == Ease.INTERNAL_Custom)
                        {
                            viewA.transform.DOLocalMoveY(positionA, duration).SetEase(easeCurve).OnComplete(HandleComplete);
                            viewB.transform.DOLocalMoveY(positionB, duration).SetEase(easeCurve).From().OnComplete(HandleComplete);
                        }
                        else
                        {
                            viewA.transform.DOLocalMoveY(positionA, duration).SetEase(easeType).OnComplete(HandleComplete);
                            viewB.transform.DOLocalMoveY(positionB, duration).SetEase(easeType).From().OnComplete(HandleComplete);
                        }
                    }
                    else
                    {
                        if (easeType == Ease.INTERNAL_Custom)
                        {
                            viewA.transform.DOLocalMoveX(positionA, duration).SetEase(easeCurve).OnComplete(HandleComplete);
                            viewB.transform.DOLocalMoveX(positionB, duration).SetEase(easeCurve).From().OnComplete(HandleComplete);
                        }
                        else
                        {
                            viewA.transform.DOLocalMoveX(positionA, duration).SetEase(easeType).OnComplete(HandleComplete);
                            viewB.transform.DOLocalMoveX(positionB, duration).SetEase(easeType).From().OnComplete(HandleComplete);
                        }
                    }
                }
            }
            else
            {
                // B is animated when reference equals AY_TransitionType.Overlap, and A for any
                // other value.
                var go = item.reference == (int)AY_TransitionType.Overlap ? viewB : viewA;
                cmplCount++;
                Vector2 origPos = go.transform.localPosition;
                float moveValue = 0;
                float customDistance = 0f;
                if (args.Contains("distance"))
                {
                    // Unparsable text leaves 0, the sign is dropped, and 0 means use the canvas
                    // size instead.
                    float.TryParse(args["distance"].ToString(), out customDistance);
                }
                customDistance = Mathf.Abs(customDistance);
                Tweener tweenPosition = null;

                //MOVE ANIMATIONS
                if (type.StartsWith("From") || type.StartsWith("To"))
                {
                    if (type.Contains("Right"))
                    {
                        // Example: origPos.x 50 with distance "200" gives 250; without a distance
                        // and with canvas width 1080 it gives 1130.
                        moveValue = (customDistance == 0) ? origPos.x + camRect.width : origPos.x + customDistance;
                    }
                    else if (type.Contains("Left"))
                    {
                        moveValue = (customDistance == 0) ? origPos.x - camRect.width : origPos.x - customDistance;
                    }
                    else if (type.Contains("Top"))
                    {
                        moveValue = (customDistance == 0) ? origPos.y + camRect.height : origPos.y + customDistance;
                    }
                    else if (type.Contains("Bottom"))
                    {
                        moveValue = (customDistance == 0) ? origPos.y - camRect.height : origPos.y - customDistance;
                    }

                    if (type.Contains("Top") || type.Contains("Bottom"))
                    {
                        if (easeType == Ease.INTERNAL_Custom)
                        {
                            tweenPosition = go.transform.DOLocalMoveY(moveValue, duration).SetEase(easeCurve);
                        }
                        else
                        {
                            tweenPosition = go.transform.DOLocalMoveY(moveValue, duration).SetEase(easeType);
                        }
                    }
                    else
                    {
                        if (easeType == Ease.INTERNAL_Custom)
                        {
                            tweenPosition = go.transform.DOLocalMoveX(moveValue, duration).SetEase(easeCurve);
                        }
                        else
                        {
                            tweenPosition = go.transform.DOLocalMoveX(moveValue, duration).SetEase(easeType);
                        }
                    }

                    // From turns the tween around, so the object starts at moveValue and returns
                    // to origPos. "From*" effects therefore bring a view in, and "To*" effects
                    // take it out.
                    if (type.StartsWith("From"))
                        tweenPosition.From();

                    FadeGameObject(go, type, easeType, easeCurve);
                }
                else if (type.StartsWith("ZoomOut"))
                {
                    // ZoomOut shrinks to 10% scale; ZoomIn below grows from 10% back to the
                    // current scale.
                    tweenPosition = go.transform.DOScale(new Vector2(0.1f, 0.1f), duration).SetEase(easeType);
                    FadeGameObject(go, type, easeType, easeCurve);
                }
                else if (type.StartsWith("ZoomIn"))
                {
                    tweenPosition = go.transform.DOScale(new Vector2(0.1f, 0.1f), duration).SetEase(easeType).From();
                    FadeGameObject(go, type, easeType, easeCurve);
                }
                else if (type == "FadeOut")
                {
                    // The exact names "FadeOut" and "FadeIn" use the full duration rather than the
                    // fixed 0.3 seconds.
                    tweenPosition = go.GetCanvasGroup().DOFade(0f, duration).SetEase(easeType);
                }
                else if (type == "FadeIn")
                {
                    tweenPosition = go.GetCanvasGroup().DOFade(0f, duration).SetEase(easeType).From();
                }

                // Custom easing replaces the ease set by whichever branch ran, for move, zoom and
                // fade alike.
                if (easeType == Ease.INTERNAL_Custom)
                {
                    tweenPosition.SetEase(easeCurve);
                }
                tweenPosition.OnComplete(HandleComplete);
            }
        }


        /// <summary>
        /// Plays A's exit animation first and starts B's enter animation from A's progress updates,
        /// or plays B alone when A has none.
        /// </summary>
        static void DoTransitWithViewAnim(TransitionItem item)
        {
            Hashtable args = item.effectArgs;
            var viewA = item.gameObjectA;
            var viewB = item.gameObjectB;

            IAY_ViewAnim viewAnimA = null;
            IAY_ViewAnim viewAnimB = null;
            string viewAnimNameA = null;
            string viewAnimNameB = null;
            float animBlendingTime = 0f;
            var animCmplCount = 0;

            // An animation counts only when the view has an IAY_ViewAnim component and a non-empty
            // name.
            Func<bool> HasAnimA = () =>
            {
                return (viewAnimA != null) && !String.IsNullOrEmpty(viewAnimNameA);
            };
            Func<bool> HasAnimB = () =>
            {
                return (viewAnimB != null) && !String.IsNullOrEmpty(viewAnimNameB);
            };
            // The needed count is rebuilt from HasAnimA and HasAnimB on each call. With both
            // animations the callback waits for 2 completions, and with neither it fires at 0.
            Action HandleComplete = () =>
            {
                var needCmplCount = 0;

                if (HasAnimA())
                    needCmplCount++;

                if (HasAnimB())
                    needCmplCount++;

                if (animCmplCount >= needCmplCount)
                {
                    if (item.completeCallback != null)
                        item.completeCallback(item.completeParam);

                    transDict.Remove(item.id);
                }
            };
            // Declared before assignment so the lambda can remove itself; each completion handler
            // therefore runs once per transition.
            UnityEngine.Events.UnityAction<object> OnViewAnimAComplete = null;
            OnViewAnimAComplete = (info) =>
            {
                viewAnimA.onComplete.RemoveListener(OnViewAnimAComplete);
                animCmplCount++;
                HandleComplete();
            };
            UnityEngine.Events.UnityAction<object> OnViewAnimBComplete = null;
            OnViewAnimBComplete = (info) =>
            {
                viewAnimB.onComplete.RemoveListener(OnViewAnimBComplete);
                animCmplCount++;
                HandleComplete();
            };

            UnityEngine.Events.UnityAction<object> OnViewAnimAUpdate = null;
            OnViewAnimAUpdate = (info) =>
            {
                // info is unboxed as a float and compared with 1 minus blendingtime. Example:
                // blendingtime 0.25 starts B once the value reaches 0.75, while 0 waits for 1.
                var value = (float)info;
                if (value >= 1 - animBlendingTime)
                {
                    // Removed first so that B is shown and started only once.
                    viewAnimA.onUpdate.RemoveListener(OnViewAnimAUpdate);
                    if (viewB != null)
                    {
                        viewB.GetComponent<AY_View>().alpha = 1f;
                        if (HasAnimB())
                        {
                            viewAnimB.onComplete.AddListener(OnViewAnimBComplete);
                            viewAnimB.Play(viewAnimNameB);
                        }
                    }
                }
            };

            if (viewA != null)
            {
                viewAnimA = viewA.GetComponent<IAY_ViewAnim>();
            }
            if (viewB != null)
            {
                viewAnimB = viewB.GetComponent<IAY_ViewAnim>();
            }
            if (args.ContainsKey("enteranim"))
            {
                viewAnimNameB = args["enteranim"].ToString();
            }
            if (args.ContainsKey("exitanim"))
            {
                viewAnimNameA = args["exitanim"].ToString();
            }
            if (args.ContainsKey("blendingtime"))
            {
                try
                {
                    // Text that does not parse as a float falls back to 0, meaning no overlap.
                    animBlendingTime = float.Parse(args["blendingtime"].ToString());
                }
                catch
                {
                    animBlendingTime = 0;
                }
            }
            // Capped at 1, where the threshold becomes 0 and B starts on A's first update.
            animBlendingTime = Mathf.Min(animBlendingTime, 1);

            if (!HasAnimA() && !HasAnimB())
            {
                // With nothing to play, HandleComplete sees 0 needed and finishes the transition
                // immediately.
                Debug.LogWarning("no found view animation definition.");
                HandleComplete();
                return;
            }

            if (HasAnimA())
            {
                if (item.hideBAtBeginning && viewB != null)
                {
                    // B stays invisible until A's update reaches the blending threshold.
                    viewB.GetComponent<AY_View>().alpha = 0f;
                }

                viewAnimA.onComplete.AddListener(OnViewAnimAComplete);
                viewAnimA.onUpdate.AddListener(OnViewAnimAUpdate);
                viewAnimA.Play(viewAnimNameA);
            }
            else
            {
                // HasAnimB is true here, which implies that viewB and its animation component
                // exist. B is shown at once because there is no A animation to wait for.
                viewB.GetComponent<AY_View>().alpha = 1f;
                viewAnimB.onComplete.AddListener(OnViewAnimBComplete);
                viewAnimB.Play(viewAnimNameB);
            }
        }
    }
}
