/*
 * Shrinks a UI panel to a safe drawing area on tall screens. GetSafeArea computes the area in
 * pixels, ApplySafeArea converts it to normalized anchors, and Start applies both once to the
 * component's own RectTransform.
 */
using UnityEngine;
using SelbeRix.Analytics.GTA;

/// <summary>
/// 安全绘制区域
/// 全面屏
/// </summary>
namespace RalbeVex.Public
{
    public class AY_SafeArea : MonoBehaviour
    {
        RectTransform MainPanel = null;
        [SerializeField]
        private bool alsoForAndroid = true;

        /// <summary>
        /// 获取安全区域Rect
        /// </summary>
        /// <returns></returns>
        public static Rect GetSafeArea(bool alsoAndroid = true)
        {
            float y =0;
            float safeWidth = Screen.width;
            float safeHeight = Screen.height;
            // Only the flag and an aspect ratio above 2 decide this, not the platform. For
            // 1080x2340 the ratio is 2.17, y becomes 117 and the height 2223, so the rect keeps y
            // 0 and loses its top 117 pixels.
            if(alsoAndroid &&  (safeHeight / safeWidth) > 2)
            {
              	//通知栏高度：Screen.height - rect.yMax（y从底部算起）
               	y = (int)(safeHeight / 20);
               	safeHeight -= y;
            }
            return new Rect(0, 0, safeWidth, safeHeight);
        }

        // Start is called before the first frame update
        void Start()
        {
            MainPanel = GetComponent<RectTransform>();
            ApplySafeArea(GetSafeArea(alsoForAndroid), MainPanel);
        }

        public static void ApplySafeArea(Rect area, RectTransform panel)
        {
            // Dividing by the screen size gives 0 to 1 anchors; in the example above anchorMax.y
            // is 2223/2340 = 0.95.
            var anchorMin = area.position;
            var anchorMax = area.position + area.size;
            anchorMin.x /= Screen.width;
            anchorMin.y /= Screen.height;
            anchorMax.x /= Screen.width;
            anchorMax.y /= Screen.height;
            panel.anchorMin = anchorMin;
            panel.anchorMax = anchorMax;
        }
    }
}
