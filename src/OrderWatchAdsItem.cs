/*
 * Offers two ways to get new orders early: watching the "RV_NewOrder" reward video, or paying
 * gems. Clicking the item toggles tipContainer, which holds both buttons, and refreshes the video
 * button. SetVideoBtnState and LateUpdate share the updateTime flag. While a video is not ready,
 * LateUpdate polls the ad cooldown and fills a progress bar until it ends. Both buttons lead to
 * DoSpeedUpEffect, which generates orders and refreshes the panel's special orders.
 */
using SelbeRix.Analytics;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using SYVORIX;
using SYVORIX.UIFrame;
using SelbeRix.Ads;

public class OrderWatchAdsItem : MonoBehaviour, IPointerClickHandler
{
    public SYVORIX.AY_Button btnSpeedUp;//看视频加速订单
    public SYVORIX.AY_Button btnGem;//直接砖石加速订单
    public GameObject tipContainer;//这两个的容器Item

    public TextMeshProUGUI gemCost;
    OrderPanel orderPanel;

    /// <summary>
    /// Optional callback run after each click on the item.
    /// </summary>
    public CallFun moveFun;

    bool updateTime = false;
    public HorizontalProgressBar timeLeftProgress;
    public delegate void CallFun();
    public void Init(OrderPanel orderPanel)
    {
        this.orderPanel = orderPanel;
        btnSpeedUp.onClick.AddListener(OnBtnSpeedUpClick);
        btnGem.onClick.AddListener(OnBtnGemClick);
        // The gem price comes from the init config once, at Init.
        gemCost.text = MonoSingleton<GameManager>.Instance.infoMgr.initInfo.addOrderCost.ToString();
    }

    private void OnBtnSpeedUpClick(AY_Button btn)
    {
        ADHelper.ADSDKHelp.ShowRewardAd("RV_NewOrder", (detail) =>
        {
            TestView.log("播放完成了:" + detail + "||" + ADHelper.GetVideoState("RV_NewOrder"));
            if (detail == RewardVideoStatus.Successed)
            {
                DoSpeedUpEffect();
            }
            // The tip is hidden right away and again when the ad callback arrives, whatever the
            // result. Only Successed grants orders.
            HideTip();
        });
        HideTip();
    }

    private void OnBtnGemClick(AY_Button btn)
    {
        int gemCost = MonoSingleton<GameManager>.Instance.infoMgr.initInfo.addOrderCost;
        // If the player doesn't have enough gems, nothing is deducted and the shop dialog opens
        // instead.
        if (GoodsManager.gemCount >= gemCost)
        {
            GoodsManager.DecreaseGoods("gem", gemCost, 3008);
            DoSpeedUpEffect();
        }
        else
        {
            AY_ViewManager.main.PopupDialogByDef("ShopDialog");
        }
        HideTip();
    }

    private void DoSpeedUpEffect()
    {
        OrderDataMgr orderMgr = MonoSingleton<GameManager>.Instance.orderDataMgr;
        // Generates videoAddOrderCount orders. A count of zero or less generates none.
        for (int i = orderMgr.videoAddOrderCount; i > 0; i--)
        {
            orderMgr.GenerateOrder();
        }
        orderPanel.UpdateSpecialOrdersState(); 
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        orderPanel.HideTip();
        tipContainer.SetActive(!tipContainer.activeInHierarchy);
        SetVideoBtnState();
        // A delegate bound to a static method has a null Target, so such a callback is skipped
        // here.
        if (moveFun != null && moveFun.Target != null)
        {
            moveFun();
        }
    }
    public void HideTip()
    {
        tipContainer.SetActive(false);
    }

    private void LateUpdate()
    {
        if (updateTime)
        {
            float timeLeft = ADHelper.ADGroupUtil.NextVideoShowProgress("RV_NewOrder");
            // Clamped to 0..1. Polling stops once the value drops to 0.01 or below, and the button
            // state is checked again.
            timeLeft = Mathf.Clamp01(timeLeft);
            timeLeftProgress.SetProgress(timeLeft);
            if (timeLeft <= 0.01f)
            {
                timeLeftProgress.gameObject.SetActive(false);
                SetVideoBtnState();
                updateTime = false;
            }
        }
    }

    private void SetVideoBtnState()
    {
        RewardVideoState state = ADHelper.GetVideoState("RV_NewOrder");
        switch (state)
        {
            // Only AllReady enables the video button. The two waiting states disable it and start
            // polling. Any other state changes nothing.
            case RewardVideoState.AllReady:
                btnSpeedUp.enabled = true;
                timeLeftProgress.gameObject.SetActive(false);
                updateTime = false;
                break;
            case RewardVideoState.VideoReadyShowTime:
                btnSpeedUp.enabled = false;
                timeLeftProgress.gameObject.SetActive(true);
                updateTime = true;
                break;
            case RewardVideoState.NotReady:
                btnSpeedUp.enabled = false;
                timeLeftProgress.gameObject.SetActive(true);
                updateTime = true;
                break;
            default:
                break;
        }
    }
}
