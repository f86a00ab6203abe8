/*
 * Shop dialog that lists every buyable grid item and offers a remove-ads purchase. OnLoad takes a
 * MapViewController as its argument, subscribes to GoodsManager.onBuyResult (OnUnload removes it
 * again), and builds one BuyBuildingItem per grid info in the building, animal or decorate
 * container. A remove-ads click blocks the view, shows a loading HUD and buys one frame later.
 * OnBuyResult then gets the outcome, restores input and hides the HUD.
 */
using System;
using System.Collections.Generic;
using SYVORIX.UIFrame;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using SelbeRix.IAP;
using UnityEngine.Events;
using TMPro;

public class BuyBuildingDialog : AY_DialogView
{


    public GameObject prefab;
    public GameObject buyRemoveAdsGroup;
    public RectTransform buildingContainer;
    public RectTransform animalContainer;
    public RectTransform decorateContainer;

    private MapViewController controller;
    public TextMeshProUGUI buyTitle;

    public Text priceText;

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        controller = args as MapViewController;

        // The listener is added before the null-controller return below, so it is registered even
        // when no list is built; OnUnload removes it either way.
        GoodsManager.onBuyResult.AddListener(OnBuyResult);
        if (GameManager.Instance.playerDataMgr.playerData.removeAdsEnabled)
        {
            buyRemoveAdsGroup.SetActive(false);
        }
        else
        {
            buyRemoveAdsGroup.SetActive(true);
        }
        if(priceText!=null)
        {
            priceText.text = IAPService.GetIAPLocalizedPrice("noads");
        }
        

        // Without a controller there is no grid info and no player level, so the item list stays
        // empty.
        if (controller == null)
        {
            return;
        }

        SetBuyBuildingList();
    }

    public override void OnUnload()
    {
        base.OnUnload();
        GoodsManager.onBuyResult.RemoveListener(OnBuyResult);
    }

    private void OnBuyResult(int feedback, int buyId, string goodsId)
    {
        

        viewManager.SetEnable();
        AY_ViewManager.SetLoadingHud(false, 8f, false);
        // Feedback 0 counts as success, 1 as a failure that opens ShopFailedDialog with buyId, and
        // 2 only restores input. Any other value gets just the shared re-enable and HUD hide
        // above.
        if (feedback == 0)
        {
            if (goodsId.Equals("noads"))
            {
                buyRemoveAdsGroup.SetActive(false);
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

    public override void OnEnterEnd()
    {
        base.OnEnterEnd();
        // The controller's click count feeds the interstitial check, and 0 is used when no
        // controller was passed. When an ad is shown, the inherited closeDetail is set to 1.
        if(ADHelper.ADGroupUtil.ShowInterstitialAdByShop(controller != null ? controller.BuildingClickTimes : 0))
        {
            closeDetail = 1;
        }
    }

    private void SetBuyBuildingList()
    {
        BuyBuildingGridInfo buyInfo = controller.infoMgr.buyBuildingInfo;
        Vector2 cellSize = buyInfo.cellSize;
        Vector2 imgSize = buyInfo.imageSize;
        List<BaseGridInfo> gridInfos = controller.infoMgr.gridItemInfo.Values.ToList();
        for (int i = 0; i < gridInfos.Count; i++)
        {
            // Grid types other than these three are skipped and get no entry.
            switch (gridInfos[i].type)
            {
                case GridType.Building:
                    CreatePrefabToList(gridInfos[i], cellSize, imgSize, buildingContainer);
                    break;
                case GridType.Animal:
                    CreatePrefabToList(gridInfos[i], cellSize, imgSize, animalContainer);
                    break;
                case GridType.Decorate:
                    CreatePrefabToList(gridInfos[i], cellSize, imgSize, decorateContainer);
                    break;
            }
        }
    }

    private void CreatePrefabToList(BaseGridInfo gridInfo, Vector2 cellSize, Vector2 imgSize, RectTransform parent)
    {
        GameObject prefabIns = CommonUtils.CreateObject(prefab, parent);
        int curLevel = controller.playerDataMgr.playerData.level;
        BuyBuildingItem item = prefabIns.GetComponent<BuyBuildingItem>();
        // The unlocked flag compares the player's level with the item's unlock level: level 4
        // against unlockLevel 5 gives a locked entry, and level 5 gives an unlocked one.
        item.Init(gridInfo, cellSize, imgSize, controller, curLevel >= gridInfo.unlockLevel, this);
    }



    public void Close()
    {
        NormalClose();
    }

    void OnBtnBuyRemoveAdsClick()
    {

        viewManager.SetDisable();
        AY_ViewManager.SetLoadingHud(true, 8, false);
        // The purchase waits one frame after the view is disabled and the HUD shown; OnBuyResult
        // undoes both.
        GameUtils.WaitForFramesDo(1, delegate ()
        {
            GoodsManager.BuyGoods("noads");
        });
    }
}
