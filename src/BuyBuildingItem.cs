/*
 * Fills one shop cell for a building and buys it on click. Init sizes the cell, loads the icon
 * from the second resource id, scales 2x2 and 1x1 buildings, and shows the price group or the
 * unlock-level group depending on the unlocked flag. On a click, BuyItem hides the order tip, asks
 * the MapViewController to place the building and then closes the owning dialog. Each Init adds a
 * click listener that OnUnload removes, so the two should be called in pairs.
 */
using UnityEngine;
using UnityEngine.UI;
using SYVORIX;
using SYVORIX.UIFrame;
using TMPro;

public class BuyBuildingItem : MonoBehaviour
{
    public Image buildingImg;
    public TextMeshProUGUI itemTitle;
    public AY_Button buyBtn;
    public GameObject priceGroup;
    public TextMeshProUGUI priceCost;
    public Image coinImg;
    public Image gemImg;
    public GameObject unlockGroup;
    public TextMeshProUGUI unlockLevel;

    public Material lockMat;
    public GameObject lockImg;

    BaseGridInfo info;
    MapViewController controller;

    BuyBuildingDialog owner;

    public void Init(BaseGridInfo info, Vector2 cellSize, Vector2 imgSize, MapViewController controller, bool unlocked,BuyBuildingDialog owner)
    {
        this.info = info;
        (transform as RectTransform).sizeDelta = cellSize;
        (buildingImg.transform as RectTransform).sizeDelta = imgSize;
        this.controller = controller;
        this.owner = owner;
        buyBtn.onClick.AddListener(BuyItem);
        itemTitle.text = info.name;
        Sprite sprite = ResourcesManager.Instance.GetResourceSpr(info.resIds[1]);//图标可能不一样
        buildingImg.sprite = sprite;
        buildingImg.SetNativeSize();
        // A 2x2 footprint is shrunk to 0.8 and a 1x1 is enlarged to 1.2. Any other size keeps its
        // current scale.
        if (info.gridSize.Y == 2 && info.gridSize.X == 2)
        {
            buildingImg.transform.localScale = Vector3.one * 0.8f;
        }
        else if (info.gridSize.Y == 1 && info.gridSize.X == 1)
        {
            buildingImg.transform.localScale = Vector3.one * 1.2f;
        }

        // The caller decides whether the cell is unlocked. When it is locked, the icon gets
        // lockMat and the required level is shown instead of the price.
        if (unlocked)
        {//等级足够  
            buildingImg.material = null;
            priceGroup.SetActive(true);
            unlockGroup.SetActive(false);
            lockImg.SetActive(false);
            SetPriceGroup();
        }
        else
        {
            buildingImg.material = lockMat;
            priceGroup.SetActive(false);
            unlockGroup.SetActive(true);
            lockImg.SetActive(true);
            SetUnlockGroup();
        }
    }

    private void SetPriceGroup()
    {
        // A costType of 1 shows the coin icon. Every other value shows the gem icon.
        if (info.costType == 1)
        {
            coinImg.gameObject.SetActive(true);
            gemImg.gameObject.SetActive(false);
        }
        else
        {
            coinImg.gameObject.SetActive(false);
            gemImg.gameObject.SetActive(true);
        }
        priceCost.text = info.cost.ToString();
    }

    private void SetUnlockGroup()
    {
        unlockLevel.text = info.unlockLevel.ToString();
    }

    private void BuyItem(AY_Button arg0)
    {
        OrderPanel orderPanel = MonoSingleton<MapViewController>.Instance.orderPanel;
        orderPanel.HideTip();
        // Places the building through the same PlantItem call that BuyPlantItem uses, then closes
        // the dialog.
        controller.PlantItem(info, true, true);
        owner.Close();
    }

    public void OnUnload()
    {
        buyBtn.onClick.RemoveListener(BuyItem);
    }
}
