/*
 * Shows a countdown as minutes and seconds, and hides the order panel's tip when clicked.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

public class TimerItem : MonoBehaviour, IPointerClickHandler
{
    public TextMeshProUGUI timeTxt;

    [HideInInspector]
    public OrderPanel orderPanel;

    public void Init(OrderPanel panel)
    {
        orderPanel = panel;
    }

    public void UpdateTimer(float leftSeconds)
    {
        // Fractions are dropped: 125.7 seconds becomes 125 and shows "02:05". Minutes are not
        // capped, so 6000 shows "100:00".
        int intSecond = Mathf.FloorToInt(leftSeconds);
        string formatStr = "{0:D2}:{1:D2}";
        string timeStr = string.Format(formatStr, intSecond / 60, intSecond % 60);
        timeTxt.text = timeStr;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        orderPanel.HideTip();
    }
}
