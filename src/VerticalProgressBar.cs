/*
 * Draws a vertical fill bar with a marker line riding its top edge, hidden once the bar is full.
 */
using UnityEngine;
using UnityEngine.UI;

public class VerticalProgressBar : MonoBehaviour
{
    public Image barImg;
    public Image Line;

    public void SetProgress(float progress)
    {
        barImg.fillAmount = progress;
        // Marker y is progress times bar height, so 0.5 on a 200-high bar puts it at 100.
        float height = barImg.rectTransform.rect.height;
        (Line.transform as RectTransform).anchoredPosition = new Vector2(0, progress * height);
        Line.gameObject.SetActive(progress < 1f);
    }

    public float GetProgress()
    {
        return barImg.fillAmount;
    }
}
