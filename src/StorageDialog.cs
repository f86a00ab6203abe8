/*
 * Shows the player's stored products as a grid of item prefabs and offers the remove-ads purchase.
 * OnLoad hides the remove-ads group when it is already owned, shows its store price, then creates
 * one StorageItem per product in the order given by Sort. Sort buckets products by id / 10000 and
 * orders buckets ascending, with ids within a bucket descending through ProductSortIdInfoClass. A
 * successful no-ads purchase result hides the offer group.
 */
using RalbeVex.Public;
using SYVORIX.UIFrame;
using System.Collections.Generic;
using SelbeRix.IAP;
using UnityEngine;
using UnityEngine.UI;

public class StorageDialog : AY_DialogView
{
    public GameObject storagePrefab;
    public GameObject buyRemoveAdsGroup;
    public Text priceText;
    public RectTransform container;

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        GoodsManager.onBuyResult.AddListener(OnBuyResult);
        if (MonoSingleton<GameManager>.Instance.playerDataMgr.playerData.removeAdsEnabled)
        {
            buyRemoveAdsGroup.SetActive(false);
        }
        else
        {
            buyRemoveAdsGroup.SetActive(true);
        }

        // priceText may be unassigned, in which case no price is written.
        if (priceText != null)
        {
            priceText.text = IAPService.GetIAPLocalizedPrice("noads");
        }

        Dictionary<int, ProductData> products = MonoSingleton<GameManager>.Instance.playerDataMgr.playerData.products;
        InfoMgr infoMgr = MonoSingleton<GameManager>.Instance.infoMgr;

        List<ProductData> productList = new List<ProductData>(products.Values);
        productList = Sort(productList);
        // One prefab instance is created under container for every product in the sorted list.
        for (int i = 0; i < productList.Count; i++)
        {
            GameObject obj = CommonUtils.CreateObject(storagePrefab, container);
            StorageItem item = obj.GetComponent<StorageItem>();
            ProductInfo pInfo = infoMgr.GetProductInfo(productList[i].id);
            Sprite spr = ResourcesManager.Instance.GetResourceSpr(pInfo.ResourcesID);
            item.Init(spr, productList[i].amount);
        }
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
            if (goodsId.Equals("noads"))
            {
                // Only the no-ads goods hides the offer group; other successful purchases leave
                // the dialog unchanged.
                buyRemoveAdsGroup.SetActive(false);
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
    /// Example: ids 20003, 10001, 20015 form bucket 1 {10001} and bucket 2 {20003, 20015}; buckets
    /// go ascending and ids within each descending, giving 10001, 20015, 20003.
    /// </summary>
    public List<ProductData> Sort(List<ProductData> productList)
    {
        // A new list is built and returned; the order of the caller's list is not changed.
        List<ProductData> result = new List<ProductData>();
        List<ProductSortIdInfoClass> array = new List<ProductSortIdInfoClass>();
        for (int i = 0, length = productList.Count; i < length; i++)
        {
            int idLevel = productList[i].id / 10000;
            var hadIdLevel = false;
            // Linear search over the existing buckets; a new bucket is created only when none has
            // this idLevel.
            for (int j = 0, count = array.Count; j < count; j++)
            {
                if (array[j].idLevel == idLevel)
                {
                    hadIdLevel = true;
                    array[j].dataArray.Add(productList[i]);
                    break;
                }
            }

            if (!hadIdLevel)
            {
                array.Add(new ProductSortIdInfoClass()
                {
                    idLevel = idLevel,
                    dataArray = new List<ProductData>
                    {
                        productList[i]
                    }
                });
            }
        }

        array.Sort((a, b) => a.idLevel.CompareTo(b.idLevel));

        //根据货物Id排序
        for (int i = 0, length = array.Count; i < length; i++)
        {
            array[i].Sort();
        }

        for (int i = 0, length = array.Count; i < length; i++)
        {
            for (int j = 0, count = array[i].dataArray.Count; j < count; j++)
            {
                result.Add(array[i].dataArray[j]);
            }
        }

        return result;
    }

    private void OnBtnBuyRemoveAdsClick()
    {
        viewManager.SetDisable();
        AY_ViewManager.SetLoadingHud(true);
        GameUtils.WaitForFramesDo(1, () =>
        {
            GoodsManager.BuyGoods("noads", true);
        });
    }
}

/// <summary>
/// One Sort bucket: the products sharing the same idLevel (id / 10000).
/// </summary>
public class ProductSortIdInfoClass
{
    public int idLevel;
    public List<ProductData> dataArray = new List<ProductData>();

    public void Sort()
    {
        // The comparison is reversed (b before a), so larger ids come first.
        dataArray.Sort((a, b) => b.id.CompareTo(a.id));
    }
}
