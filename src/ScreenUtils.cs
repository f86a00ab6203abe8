/*
 * Measures the main UI canvas once and answers aspect-ratio and tablet-layout questions from that
 * cached rect. GetCanvasRect reads the canvas RectTransform on first use and derives m_isPad from
 * it, and the other getters call it before reading the cache. The first call must therefore come
 * after the view manager's main canvas exists, and later canvas resizes are not re-read.
 */
#define Old


using UnityEngine;
using RalbeVex.Utils;

public class ScreenUtils
{
    //适配板子 面板 时使用 把手机屏幕转换为 canvas的尺寸
    static Rect m_CanvasRect;
    static bool inited = false;
	static Canvas m_MainCanvas = null;
	
    public const float PAD_RATIO = 0.7f;		//当手机比例超过这个值时 使物编使用 pad版的物编

    static bool m_isPad;


    /// <summary>
    /// 手机屏幕长宽比
    /// </summary>
    /// <returns></returns>
    public static float GetScreenAspectRatio()
	{
        return (float)Screen.width / (float)Screen.height;
    }

    /// <summary>
    /// canvas的长宽比
    /// </summary>
    /// <returns></returns>
    public static float GetCanvasAspectRatio()
	{
        if (!inited) {
            GetCanvasRect();
        }

        return m_CanvasRect.width / m_CanvasRect.height;
    }

    static Canvas GetCanvas () {

		if (m_MainCanvas == null) {
            m_MainCanvas = SYVORIX.UIFrame.AY_ViewManager.main.MainCanvas;
		}

		return m_MainCanvas;
	}

    /// <summary>
    /// 获取面板的尺寸
    /// </summary>

	public static Rect GetCanvasRect()
	{
        if (inited) {
            return m_CanvasRect;
        }

        m_CanvasRect = GetCanvas().GetComponent<RectTransform>().rect;
        // Portrait phones give small ratios: a 1080×1920 canvas is 0.5625, below 0.7, while
        // 1536×2048 is 0.75 and counts as pad.
        m_isPad = (m_CanvasRect.width / m_CanvasRect.height) > PAD_RATIO;
        inited = true;
        return m_CanvasRect;
    }


    /// <summary>
    ///     判断是否为ipad
    /// </summary>
    /// <returns> True - iPad; False = not iPad</returns>
    public static bool isPad()
    {
        if (inited)
        {
            return m_isPad;
        }

        GetCanvasRect();
        return m_isPad;
    }
}
