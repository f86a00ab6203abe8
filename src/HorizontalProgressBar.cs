/*
 * Wraps a filled Image as a horizontal bar: progress is the image's fill amount, and a colour
 * change also tints the background image when one is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class HorizontalProgressBar : MonoBehaviour
{
    public Image barImg;
    public Image bgImg;

    public void SetProgress(float progress)
    {
        barImg.fillAmount = progress;
    }

    public float GetProgress()
    {
        return barImg.fillAmount;
    }

    public void SetColor(Color color)
    {
        barImg.color = color;
        if (bgImg != null)
        {
            bgImg.color = color;
        }
    }
}
