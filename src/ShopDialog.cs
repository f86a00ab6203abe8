/*
 * Shop dialog: OnLoad subscribes to GoodsManager.onBuyResult and creates one item per entry of
 * goodIds. For each of three one-off goods it shows either a buy button with its localized price
 * or a purchased label; OnUnload removes the listener. Each buy button disables input, shows the
 * loading HUD, waits one frame and calls GoodsManager.BuyGoods. OnBuyResult releases the blocking,
 * then plays the gem gain, refreshes the one-off goods, or opens ShopFailedDialog with the buy id.
 * Restore follows the same block, call and release pattern and refreshes the one-off goods
 * afterwards.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using SYVORIX.UIFrame;
using SelbeRix.Common;
using RalbeVex.Public;
using SYVORIX;
using SelbeRix.IAP;
using static SelbeRix.Analytics.GameAnalytics;

public class ShopDialog : AY_DialogView
{
    /// <summary>
    /// Instantiated once per goodIds entry under DiamondingContainer.
    /// </summary>
    public GameObject prefab;
    public RectTransform DiamondingContainer;
    public AY_Button restoreBtn;
    public AY_Button TwoStageSeedBtn;
    public AY_Button TwoStageHandBtn;
    public AY_Button RemoveAdsBtn;
    /// <summary>
    /// Goods ids for the gem items; each created object is named after its id so OnBuyResult can
    /// find it.
    /// </summary>
    public string[] goodIds;
    public GameObject seedsPurchasedText;
    public Text upgradeSeedsCost;
    public GameObject harvestPurchasedText;
    public Text doubleHarvestCost;
    public GameObject removeAdsPurchasedText;
    public Text removeAdsCost;

    /// <summary>
    /// Created gem item objects, searched by name in OnBuyResult.
    /// </summary>
    private List<GameObject> gemItems = new List<GameObject>();
    
    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        GoodsManager.onBuyResult.AddListener(OnBuyResult);
        SetBuyBuildingList();
        SetBuyOthersShow();
    }

    public override void OnUnload()
    {
		base.OnUnload();
        GoodsManager.onBuyResult.RemoveListener(OnBuyResult);
    }

    /// <summary>
    /// Counts open views whose viewName is "ShopFailedDialog"; zero when none is open.
    /// </summary>
    int GetShopFailedDlgCount()
    {
        AY_View[] views = viewManager.GetCurrViews();
        int count = 0;
        for (int i = 0; i < views.Length; i++)
        {
            if (views[i].viewName == "ShopFailedDialog")
            {
                count++;
            }
        }
        return count;
    }
    /// <summary>
    /// feedback 0 is success, 1 failure and 2 error. Input and the loading HUD are released first
    /// in every case, including any other code.
    /// </summary>
    void OnBuyResult(int feedback, int buyId, string goodsId)
    {
        viewManager.SetEnable();
        AY_ViewManager.SetLoadingHud(false, 8f);
        // sucess
        if (feedback == 0)
        {
            if (AY_ItemMgr.GoodsDic.ContainsKey(goodsId))
            {
                Goods goods = AY_ItemMgr.GoodsDic[goodsId];
                // Only goods with exactly one destination item are handled; anything else is
                // logged.
                if (goods.dest_items.Count == 1)
                {
                    if (goods.dest_items[0].item_id.Equals("gem"))
                    {
                        // For gem goods, the item object named after goodsId anchors the gem gain
                        // effect, sized by the count of the single destination item. If no object
                        // matches, no effect plays.
                        for (int i = 0; i < gemItems.Count; i++)
                        {
                            if (gemItems[i].name.Equals(goodsId))
                            {
                                // 获取钻石增加数目
                                int count = 0;
                                if(AY_ItemMgr.GoodsDic.ContainsKey(goodsId))
                                {
                                    count = AY_ItemMgr.GoodsDic[goodsId].dest_items[0].count;
                                }
                                RectTransform parent = gemItems[i].GetComponent<RectTransform>();
                                if (parent != null)
                                {
                                    MonoSingleton<ItemGroupManager>.Instance.GemIncrease(parent, count);
                                }
                                break;
                            }
                        }
                    }
                    else
                    {
                        if(goodsId.Equals("doubleharvest"))
                        {
                            // Records which one-off good was bought in the inherited closeDetail;
                            // "noads" leaves it unchanged. The refresh below then swaps the bought
                            // button for its purchased label.
                            closeDetail = 1;

                        }else if(goodsId.Equals("upgradeseeds"))
                        {
                            closeDetail = 2;
                        }
                        SetBuyOthersShow();
                    }
                }else
                {
                    GameDebug.Log("Test","error... shop has not starterpack");
                }
            }else
            {
                GameDebug.Log("Test", "callback goodsid is error...");
            }
        }
        // failed
        else if(feedback == 1)
        {
            viewManager.SetEnable();
            // buyId is passed to ShopFailedDialog, which uses it to retry or cancel that purchase.
            viewManager.PopupDialogByDef("ShopFailedDialog",buyId);
        }
        // error
        else if (feedback == 2)
        {
            viewManager.SetEnable();
        }
    }

    void SetBuyBuildingList()
    {
        // Runs on every OnLoad; each item gets its goods id and its index in goodIds.
        for (int i = 0; i < goodIds.Length; i++)
        {
            GameObject go = CommonUtils.CreateObject(prefab,DiamondingContainer);
            go.name = goodIds[i];
            ShopItem item = go.GetComponent<ShopItem>();
            item.Init(goodIds[i],i);
            gemItems.Add(go);
        }
    }

    void OnBtnRestoreClick()
    {
        AY_ViewManager.SetLoadingHud(true, 8f);
        AY_ViewManager.loadingInstance.SetDisable(8f);
        GameUtils.WaitForFramesDo(1, delegate()
        {
            viewManager.SetDisable();
            AY_ItemMgr.Restore(delegate (SelbeRix.IAP.RestoreResult success)
            {
                viewManager.SetEnable();
                AY_ViewManager.loadingInstance.SetEnable();
                AY_ViewManager.SetLoadingHud(false, 8f);
                // Button state is refreshed whatever the result, so restored goods show as
                // purchased. A failure also opens the information dialog with "restorefailed".
                SetBuyOthersShow();
                if (success != SelbeRix.IAP.RestoreResult.Success)
                {
                    GameDebug.Log("Test", "restore failed, need popup faileddialog");
                    AY_ViewManager.main.PopupDialogByDef("InfomationDialog","restorefailed");
                }
            });
            
        });  
    }

    // 是否该隐藏2stage按钮
    void SetBuyOthersShow()
    {
        // 双倍种子
        if(MonoSingleton<GameManager>.Instance.playerDataMgr.playerData.doubleSeedsEnabled)
        {
            // Prices are looked up only for goods not yet bought, by the IAP ids "upgradeseeds",
            // "doubleharvest" and "noads"; the same ids are passed to BuyGoods below.
            TwoStageSeedBtn.gameObject.SetActive(false);
            seedsPurchasedText.SetActive(true);
        }else
        {
            TwoStageSeedBtn.gameObject.SetActive(true);
            seedsPurchasedText.SetActive(false);
            upgradeSeedsCost.text = IAPService.GetIAPLocalizedPrice("upgradeseeds");
        }

        // 双倍采集
        if (MonoSingleton<GameManager>.Instance.playerDataMgr.playerData.doubleHarvestEnabled)
        {
            TwoStageHandBtn.gameObject.SetActive(false);
            harvestPurchasedText.SetActive(true);
        }else
        {
            TwoStageHandBtn.gameObject.SetActive(true);
            harvestPurchasedText.SetActive(false);
            doubleHarvestCost.text = IAPService.GetIAPLocalizedPrice("doubleharvest");
        }

        // 移除广告
        if (MonoSingleton<GameManager>.Instance.playerDataMgr.playerData.removeAdsEnabled)
        {
            RemoveAdsBtn.gameObject.SetActive(false);
            removeAdsPurchasedText.SetActive(true);
        }else
        {
            RemoveAdsBtn.gameObject.SetActive(true);
            removeAdsPurchasedText.SetActive(false);
            removeAdsCost.text = IAPService.GetIAPLocalizedPrice("noads");
        }
    }

    void OnBtnTwoStageSeedClick()
    {
        // Input stays disabled and the HUD stays shown until OnBuyResult runs; the purchase call
        // itself runs one frame after the HUD is shown.
        viewManager.SetDisable();
        AY_ViewManager.SetLoadingHud(true, 8f);
        GameUtils.WaitForFramesDo(1, delegate ()
        {
            GoodsManager.BuyGoods("upgradeseeds", true);
        });
    }

    void OnBtnTwoStageHandClick()
    {
        viewManager.SetDisable();
        AY_ViewManager.SetLoadingHud(true, 8f);
        GameUtils.WaitForFramesDo(1, delegate ()
        {
            GoodsManager.BuyGoods("doubleharvest", true);
        });
    }
    void OnBtnNoAdsClick()
    {
        viewManager.SetDisable();
        AY_ViewManager.SetLoadingHud(true, 8f);
        GameUtils.WaitForFramesDo(1, delegate ()
        {
            GoodsManager.BuyGoods("noads", true);
        });
    }

    /// <summary>
    /// Public wrapper around the protected NormalClose.
    /// </summary>
    public void Close()
    {
        NormalClose();
    }
}
