/*
 * Shows one plant in the buy list and plants it when clicked, if the player's level allows. Init
 * finds the plant's product through its first recipe, uses that product's icon, fills both the
 * cost text and the level text, and then lets UpdateLockState choose which group is visible.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class BuyPlantItem : MonoBehaviour, IPointerClickHandler
{
    public BaseGridInfo info;
    [HideInInspector]
    MapViewController controller;

    #region UI
    public GameObject goldGroup;
    public TextMeshProUGUI goldCost;     //price

    public GameObject levelGroup;
    public TextMeshProUGUI levelNeeded;
    #endregion

    public Image plantImg;
    public Image lockImg;
    public Material lockMat;

    public void Init(BaseGridInfo info, MapViewController controller)
    {
        this.info = info;
        this.controller = controller;
        // The grid item is identified by what its first recipe outputs, and that product supplies
        // the icon.
        int productId = controller.infoMgr.GetRecipeInfo(info.recipeId[0]).outputId;//根据作物生成格子  
        goldCost.text = info.cost.ToString();
        levelNeeded.text = info.unlockLevel.ToString();
        Sprite sprite = ResourcesManager.Instance.GetResourceSpr(controller.infoMgr.GetProductInfo(productId).ResourcesID);//图标可能不一样
        plantImg.sprite = sprite;
        UpdateLockState();
    }

    /// <summary>
    /// Public so it can be run again after the player's level changes. A level equal to unlockLevel
    /// counts as unlocked.
    /// </summary>
    public void UpdateLockState()
    {
        int playerLevel = controller.playerDataMgr.playerData.level;

        if (playerLevel >= info.unlockLevel)
        {//等级足够  
            goldGroup.SetActive(true);
            levelGroup.SetActive(false);
            lockImg.gameObject.SetActive(false);
            plantImg.material = null;
        }
        else
        {//等级不足         
            goldGroup.SetActive(false);
            levelGroup.SetActive(true);
            lockImg.gameObject.SetActive(true);
            plantImg.material = lockMat;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        OrderPanel orderPanel = MonoSingleton<MapViewController>.Instance.orderPanel;
        orderPanel.HideTip();
        int playerLevel = controller.playerDataMgr.playerData.level;
        // Repeats the level check, so a click on a locked plant only hides the tip.
        if (info.unlockLevel <= playerLevel)
        {
            controller.PlantItem(info, true, true);
        }
    }
}
