/*
 * Extensions that place a RectTransform in its parent. TransformCenterParent pins both anchors to
 * the middle, so the centred size equals the existing sizeDelta. A rect previously filled by
 * TransformFullParent therefore ends up zero-sized.
 */
using UnityEngine;

namespace SYVORIX.UIFrame
{
    public static class AY_ViewUtil
    {
        //铺满父节点
        public static void TransformFullParent(this RectTransform rectTransform)
        {
            rectTransform.anchorMin = Vector2.zero;
            rectTransform.anchorMax = Vector2.one;
            rectTransform.offsetMin = Vector2.zero;
            rectTransform.offsetMax = Vector2.zero;
        }

        //居中于父节点，保持自身大小
        public static void TransformCenterParent(this RectTransform rectTransform)
        {
            rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
            rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
            rectTransform.anchoredPosition = Vector2.zero;
        }
    }
}
