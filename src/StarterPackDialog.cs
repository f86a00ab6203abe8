/*
 * Runs the starter pack offer dialog: on load it subscribes to purchase results, shows the store
 * price and drives a countdown to an end time kept in player data. The first opening sets that end
 * time one day ahead; later openings parse the stored text. A once-per-second repeating invoke
 * updates the countdown and, on expiry, hides the buy button. A starter pack purchase result
 * clears the stored end time and closes the dialog.
 */
using RalbeVex.Public;
using SYVORIX;
using SYVORIX.UIFrame;
using System;
using TMPro;
using UnityEngine.UI;

public class StarterPackDialog : AY_DialogView
{
    public AY_Button buyBtn;
    public Text priceText;
    public TextMeshProUGUI countDownText;

    /// <summary>
    /// Method name handed to InvokeRepeating, IsInvoking and CancelInvoke, so it must match
    /// CheckTimeAvailiable exactly.
    /// </summary>
    private const string CHECK_COUNTDOWN_METHOD = "CheckTimeAvailiable";
    private DateTime endTime;
    

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        GoodsManager.onBuyResult.AddListener(OnBuyResult);
        SetTimeTextShow();
        SetPriceShow();
    }

    public override void OnUnload()
    {
        base.OnUnload();
        // Pairs with the AddListener in OnLoad; without it the handler stays subscribed after
        // unload.
        GoodsManager.onBuyResult.RemoveListener(OnBuyResult);
    }

    private void SetTimeTextShow()
    {
        string endTimeStr = MonoSingleton<GameManager>.Instance.playerDataMgr.playerData.starterpackEndTime;
        // Empty means the offer has not started: the end time is set one day from now and saved as
        // text.
        if (string.IsNullOrEmpty(endTimeStr))
        {
            endTime = DateTime.Now.AddDays(1);
            endTimeStr = endTime.ToString();
            MonoSingleton<GameManager>.Instance.playerDataMgr.playerData.starterpackEndTime = endTimeStr;
            InvokeRepeating(CHECK_COUNTDOWN_METHOD, 0, 1);
            closeDetail = (int)eCloseDetail.justClose;
        }
        else
        {
            endTime = DateTime.Parse(endTimeStr);
            TimeSpan span = endTime - System.DateTime.Now;
            // The countdown starts only if the stored end time is still in the future.
            if (span.TotalSeconds > 0)
            {
                InvokeRepeating(CHECK_COUNTDOWN_METHOD, 0, 1);
            }
        }
    }

    private void CheckTimeAvailiable()
    {
        TimeSpan span = endTime - System.DateTime.Now;
        if (span.TotalSeconds > 0)
        {
            if (!IsInvoking(CHECK_COUNTDOWN_METHOD))
            {
                InvokeRepeating(CHECK_COUNTDOWN_METHOD, 0, 1);
            }

            // Each field removes the larger units: 25 h 3 m 7.4 s left gives 25, 1503 - 1500 = 3
            // and 90187 - 90180 = 7, shown as "25:03:07"; hours are not wrapped at 24.
            int hoursLeft = (int)span.TotalHours;
            int minutesLeft= (int)span.TotalMinutes - (int)span.TotalHours * 60;
            int secondsLeft = (int)span.TotalSeconds - (int)span.TotalMinutes * 60;
            countDownText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", hoursLeft,minutesLeft,secondsLeft);
        }
        else
        {
            CancelInvoke(CHECK_COUNTDOWN_METHOD);
            countDownText.text = "00:00:00";
            buyBtn.gameObject.SetActive(false);
        }
    }

    private void SetPriceShow()
    {
        priceText.text = SelbeRix.IAP.IAPService.GetIAPLocalizedPrice("starterpack");
    }

    private void OnBuyResult(int feedback, int buyId, string goodsId)
    {
        viewManager.SetEnable();
        AY_ViewManager.SetLoadingHud(false);
        if (feedback == 0)
        {
            // Clearing the stored end time means the next opening takes the empty branch and
            // starts a fresh one-day offer.
            if (AY_ItemMgr.GoodsDic.ContainsKey(goodsId) && goodsId.Equals("starterpack"))
            {
                countDownText.gameObject.SetActive(false);
                MonoSingleton<GameManager>.Instance.playerDataMgr.playerData.starterpackEndTime = string.Empty;
                closeDetail = (int)eCloseDetail.justClose;
                SetDisable();
                Close();
            }
        }
        else if (feedback == 1)
        {
            viewManager.SetEnable();
            viewManager.PopupDialogByDef("ShopFailedDialog", buyId);
        }
        else if (feedback == 2)
        {
            viewManager.SetEnable();
        }
    }

    private void OnBtnSetPriceClick()
    {
        string goodsId = "starterpack";
        viewManager.SetDisable();
        AY_ViewManager.SetLoadingHud(true);
        GameUtils.WaitForFramesDo(1, () =>
        {
            GoodsManager.BuyGoods(goodsId, true);
        });
    }

    public void Close()
    {
        NormalClose();
    }
}
