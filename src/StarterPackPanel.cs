/*
 * Shows the starter pack entry only while the saved end time is still ahead. Init reads
 * starterpackEndTime, treating an empty value as now so the panel hides. It then runs
 * UpdateCountDown once a second, which hides the panel when time runs out. A click opens
 * StarterPackDialog, and closing it re-runs Init to recheck.
 */
using System;
using SYVORIX.UIFrame;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 订单栏里的新手礼包入口: 礼包在售时显示倒计时, 点击打开StarterPackDialog.
/// </summary>
public class StarterPackPanel : MonoBehaviour, IPointerClickHandler
{
    private const string COUNTDOWN_METHOD = "UpdateCountDown";

    public TextMeshProUGUI countDownText;

    private DateTime endTime;

    public void Init()
    {
        // Clears any running countdown first, so re-running Init on each dialog close never stacks
        // timers.
        CancelInvoke(COUNTDOWN_METHOD);
        string endTimeStr = MonoSingleton<GameManager>.Instance.playerDataMgr.playerData.starterpackEndTime;
        endTime = string.IsNullOrEmpty(endTimeStr) ? DateTime.Now : DateTime.Parse(endTimeStr);
        bool onSale = endTime > DateTime.Now;
        gameObject.SetActive(onSale);
        if (onSale)
        {
            InvokeRepeating(COUNTDOWN_METHOD, 0, 1);
        }
    }

    private void UpdateCountDown()
    {
        TimeSpan span = endTime - DateTime.Now;
        if (span.TotalSeconds <= 0)
        {
            CancelInvoke(COUNTDOWN_METHOD);
            gameObject.SetActive(false);
            return;
        }
        // Hours are total hours, so 27 h 5 min 3 s shows as 27:05:03.
        countDownText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)span.TotalHours, span.Minutes, span.Seconds);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        AudioHelper.PlaySound("button");
        MonoSingleton<MapViewController>.Instance.orderPanel.HideTip();
        AY_ViewManager.main.PopupDialog("StarterPackDialog", AY_EffectType.None);
        AY_ViewManager.main.GetDialog("StarterPackDialog").onClose.AddListener((detail) =>
        {
            Init();
        });
    }
}
