// Stand-in for UnityEngine.AnimationCurve: straight lines between keys, clamped at the ends (a curve with no keys is 0).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        /// <summary>
        /// Keys hold only time and value; Unity keys also carry tangents, and this stub exposes no
        /// AddKey.
        /// </summary>
        private readonly List<Vector2> keys = new List<Vector2>();

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            var curve = new AnimationCurve();
            curve.keys.Add(new Vector2(timeStart, valueStart));
            curve.keys.Add(new Vector2(timeEnd, valueEnd));
            return curve;
        }

        public float Evaluate(float time)
        {
            if (keys.Count == 0)
            {
                return 0f;
            }
            if (time <= keys[0].x)
            {
                return keys[0].y;
            }
            for (int i = 1; i < keys.Count; i++)
            {
                if (time <= keys[i].x)
                {
                    Vector2 a = keys[i - 1], b = keys[i];
                    return a.y + (b.y - a.y) * (time - a.x) / (b.x - a.x);
                }
            }
            return keys[keys.Count - 1].y;
        }
    }
}
