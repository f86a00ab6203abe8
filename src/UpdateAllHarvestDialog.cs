/*
 * Offers a timed double-harvest boost three ways: an in-app purchase, a rewarded video, or paying
 * gems. OnLoad subscribes to purchase results, fills the price, gem cost and text from tip entry
 * 4000010, hides the purchase group once the boost is owned, and sets the video button from the ad
 * state. While the video is cooling down, LateUpdate polls its progress into timeLeftProgress
 * until it nears zero and then rechecks the state. A successful video or gem payment sets the
 * harvest timer through DoSpeedUpHarvest before the dialog closes.
 */
using RalbeVex.Public;
using SYVORIX;
using SYVORIX.UIFrame;
using DG.Tweening;
using System;
using SelbeRix.Ads;
using SelbeRix.IAP;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UpdateAllHarvestDialog : AY_DialogView
{
    public Text price;
    public GameObject buyAllSeedsGroup;
    public TextMeshProUGUI gemCost;
    /// <summary>
    /// 冷却时间进度条 冷却时间
    /// </summary>
    public HorizontalProgressBar timeLeftProgress;
    /// <summary>
    /// Set by SetVideoBtnState when the video is not ready; switches on the per-frame progress
    /// polling in LateUpdate.
    /// </summary>
    private bool updateTime = false;
    public AY_Button watchBtn;

    public TextMeshProUGUI title; //双倍丰饶标题

    public TextMeshProUGUI info1;
    public TextMeshProUGUI info2;
    public TextMeshProUGUI info3;
    public TextMeshProUGUI info4;
    public TextMeshProUGUI info5;
    
    public TextMeshProUGUI btn; //双倍丰饶按钮

    /// <summary>
    /// 第二个按钮 使用X个gem的格式字符串
    /// </summary>
    private string btn2Format = "x{0}";

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        GoodsManager.onBuyResult.AddListener(OnBuyResult);
        price.text = IAPService.GetIAPLocalizedPrice("doubleharvest");
        int useGem = MonoSingleton<GameManager>.Instance.infoMgr.initInfo.doubleHarvestCost;
        if (MonoSingleton<GameManager>.Instance.playerDataMgr.playerData.doubleHarvestEnabled)
        {
            buyAllSeedsGroup.SetActive(false);
        }
        else
        {
            buyAllSeedsGroup.SetActive(true);
        }

        SetVideoBtnState();

        SetInfoDetails(4000010);
        // With btn2Format a configured cost of 20 gems shows as "x20".
        gemCost.text = string.Format(btn2Format, useGem.ToString());
    }

    public override void OnUnload()
    {
        base.OnUnload();
        GoodsManager.onBuyResult.RemoveListener(OnBuyResult);
    }

    private void OnBuyResult(int feedback, int buyId, string goodsId)
    {
        viewManager.SetEnable();
        AY_ViewManager.SetLoadingHud(false);
        if (feedback == 0)
        {
            //购买成功
            if (goodsId.Equals("doubleharvest"))
            {
                // Closing is limited to the double-harvest goods; other goods ids leave the dialog
                // open.
                NormalClose();
            }
        }
        else if (feedback == 1)
        {
            //购买失败
            viewManager.SetEnable();
            viewManager.PopupDialogByDef("ShopFailedDialog", buyId);
        }
        else if (feedback == 2)
        {
            //购买取消
            viewManager.SetEnable();
        }
    }
    /// <summary>
    /// 设置详情信息
    /// </summary>
    /// <param name="tipId">tipsLibary表格里的id</param>
    private void SetInfoDetails(int tipId)
    {
        TipsConfigInfo info = MonoSingleton<GameManager>.Instance.infoMgr.GetTipInfo(tipId);
        if (info == null)
        {
            GameDebug.LogErrorFormat("error", "id:{0} not in tipLibrary!", tipId);
            return;
        }

        // Each section is filled only when its list is long enough; the body needs at least five
        // entries, and with fewer, all five info labels keep their previous text.
        if (info.InfoData.title != null && info.InfoData.title.Count > 0)
        {
            title.text = info.InfoData.title[0];
        }

        if (info.InfoData.text != null && info.InfoData.text.Count >= 5)
        {
            info1.text = info.InfoData.text[0];
            info2.text = info.InfoData.text[1];
            info3.text = info.InfoData.text[2];
            info4.text = info.InfoData.text[3];
            info5.text = info.InfoData.text[4];
        }
        if (info.InfoData.btnArray != null && info.InfoData.btnArray.Count > 0)
        {
            btn.text = info.InfoData.btnArray[0];
        }
    }
    private void OnBtnBuyDoubleSeedsClick()
    {
        GameDebug.Log("Test", "OnBtnBuyDoubleSeedsClick");
    }

    private void OnBtnWatchClick()
    {        
        GameDebug.Log("Test", "OnBtnWatchClick");

        // The callback closes the dialog on every result status; the speed-up is applied only when
        // the video reports Successed.
        ADHelper.ADSDKHelp.ShowRewardAd("RV_2xHarvest",(detail) =>
         {
             TestView.log("播放完成了:" + detail + "||" + ADHelper.GetVideoState("RV_2xHarvest"));
             if(detail == RewardVideoStatus.Successed) //添加游戏内奖励代码
             {
                 DoSpeedUpHarvest();
             }
             //关闭对话框
             NormalClose();
         }
            );
    }

    private void OnBtnGemClick()
    {
        int useGem = MonoSingleton<GameManager>.Instance.infoMgr.initInfo.doubleHarvestCost;
        // With too few gems nothing is deducted and the shop dialog opens while this dialog stays
        // up.
        if (GoodsManager.gemCount >= useGem)
        {
            GoodsManager.DecreaseGoods("gem", useGem, (int)CauseType.speedUpHarvest);
            DoSpeedUpHarvest();
            NormalClose();
        }
        else
        {
            viewManager.PopupDialogByDef("ShopDialog", null);
        }
    }

    private void DoSpeedUpHarvest()
    {
        // Overwrites rather than adds to the timer, so a repeat purchase resets it to the full
        // configured duration; closeDetail is set to justClose before the caller closes the
        // dialog.
        MonoSingleton<GameManager>.Instance.playerDataMgr.playerData.doubleHarvestTimer = MonoSingleton<GameManager>.Instance.infoMgr.initInfo.speedUpHarvestTime;
        closeDetail = (int)eCloseDetail.justClose;
    }

    void SetVideoBtnState()
    {
        RewardVideoState state = ADHelper.GetVideoState("RV_2xHarvest");
        Debug.Log(state);
        // Only the three listed states are handled; any other state leaves the button, bar and
        // polling flag as they were.
        switch (state)
        {
            case RewardVideoState.AllReady:
                watchBtn.enabled = true;
                timeLeftProgress.gameObject.SetActive(false);
                updateTime = false;
                break;
            case RewardVideoState.VideoReadyShowTime:
            case RewardVideoState.NotReady:
                watchBtn.enabled = false;
                timeLeftProgress.gameObject.SetActive(true);
                //显示剩余时间
                updateTime = true;
                break;
        }
    }

    void LateUpdate()
    {
        if (updateTime)
        {
            float nextVideoTime = Mathf.Clamp01(ADHelper.ADGroupUtil.NextVideoShowProgress("RV_2xHarvest"));
            timeLeftProgress.SetProgress(nextVideoTime);
            // Near-zero progress ends this polling round; SetVideoBtnState then decides again and
            // turns polling back on if the video is still not ready.
            if (nextVideoTime <= 0.01f)
            {
                timeLeftProgress.gameObject.SetActive(false);
                updateTime = false;
                //设置按钮可以按
                SetVideoBtnState();
            }
        }
    }

    private void OnBtnBuyDoubleHarvestClick()
    {
        // Input is disabled and the loading overlay shown until OnBuyResult re-enables them; the
        // purchase call itself is deferred one frame.
        viewManager.SetDisable();
        AY_ViewManager.SetLoadingHud(true);
        GameUtils.WaitForFramesDo(1, () =>
        {
            GoodsManager.BuyGoods("doubleharvest", true);
        });
    }
}
