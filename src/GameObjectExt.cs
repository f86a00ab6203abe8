/*
 * Extension helpers for GameObject, Transform and Image. Because localPosition and color are value
 * types returned as copies, each setter reads the current value, builds a new one with a single
 * component replaced and assigns the whole value back.
 */
using UnityEngine;
using UnityEngine.UI;

public static class GameObjectExt
{
    /// <summary>
    /// Returns the existing component when present and adds one only otherwise, so repeated calls
    /// never stack duplicate components.
    /// </summary>
    public static T GetAddComponent<T>(this GameObject g) where T : Component
    {
        T comp = g.GetComponent<T>();
        if (comp == null)
            comp = g.AddComponent<T>();

        return comp;
    }

    public static CanvasGroup GetCanvasGroup(this GameObject g)
    {
        return GetAddComponent<CanvasGroup>(g);
    }

    public static void SetLocalPosX(this Transform g,float PosX)
    {
        Vector3 posV3 = g.localPosition;
        g.localPosition = new Vector3(PosX,posV3.y,posV3.z);
    }
    public static void SetLocalPosY(this Transform g,float PosY)
    {
        Vector3 posV3 = g.localPosition;
        g.localPosition = new Vector3(posV3.x,PosY,posV3.z);
    }

    public static void SetImageColorAlpha(this Image img, float alpha)
    {
        Color imgColor = img.color;
        img.color = new Color(imgColor.r, imgColor.g, imgColor.b, alpha);
    }
    
    public static void SetImageColor(this Image img, Color color)
    {
        img.color = color;
    }
}
