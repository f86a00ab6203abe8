// Stand-in for DOTween (DG.Tweening): the tween list, advanced each frame by a hidden updater on a "[DOTween]" object.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static DOTweenComponent updater;

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return Add(new TweenerCore<float>(null, () => startValue, setter, endValue, duration, (a, b, t) => a + (b - a) * t));
        }

        // Kills the tweens with this id or target; complete: they jump to their end and call OnComplete first.
        public static int Kill(object targetOrId, bool complete = false)
        {
            int count = 0;
            foreach (Tween tween in tweens.ToArray())
            {
                if (!tween.killed && (ReferenceEquals(tween.target, targetOrId) || Equals(tween.id, targetOrId)))
                {
                    tween.Kill(complete);
                    count++;
                }
            }
            return count;
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            if (updater == null)
            {
                var go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                updater = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(tween);
            return tween;
        }

        // DOTween's safe mode: a tween whose target was destroyed, or whose step throws, is killed and the others go on.
        internal static void Update(float deltaTime)
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.target is Object unityObject && unityObject == null)
                {
                    tween.killed = true;
                }
                if (tween.killed)
                {
                    continue;
                }
                try
                {
                    tween.Step(deltaTime);
                }
                catch (System.Exception e)
                {
                    tween.killed = true;
                    Debug.LogWarning("DOTween: a tween's step failed and it was killed: " + e);
                }
            }
            tweens.RemoveAll(t => t.killed);
        }
    }

    internal class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }
}
