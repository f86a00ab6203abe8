/*
 * Detail dialog for the GridItem passed as args. OnLoad builds a simple detail item for every
 * grid, plus a normal one except for Leaf, Seed and Decorate types; both receive this dialog in
 * Init. SetContainerState picks which one is shown, and LateUpdate updates that one each frame.
 * The bottom area offers a rewarded ad or gems to finish the current timer, or, for animals, a
 * feed button that consumes the recipe input and harvests. The ad tag, chosen by setADTag from
 * grid type and status, decides which ad plays and drives the speed-up button and its progress
 * bar.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using SYVORIX.UIFrame;
using SelbeRix.Common;
using RalbeVex.Public;
using SYVORIX;
using SelbeRix;
using TMPro;

public class SimpleGridDataInfoDialog : BaseGridDataInfoDialog
{
    public GameObject normalPrefab;
    public GameObject simplePrefab;
    public Transform gridContainer;
    public Transform simpleContainer;
    public TextMeshProUGUI itemName;

    /// <summary>
    /// Null for Leaf, Seed and Decorate grids, which only use simpleItem.
    /// </summary>
    private BaseGridDetailItem normalItem;
    private BaseGridDetailItem simpleItem;
    private GridItem gridItem;
    /// <summary>
    /// Whichever detail item SetContainerState chose; LateUpdate calls UpdateState on it each
    /// frame.
    /// </summary>
    private BaseGridDetailItem curItem;

    public AY_Button btn_Delete;
    public AY_Button btn_SpeedUp;
    public AY_Button btn_Gem;
    public TextMeshProUGUI gemCost;
    public GameObject feedGroup;
    public AY_Button btn_Feed;
    public Image feedBtnImg;
    public Image feedInputImg;
    public TextMeshProUGUI feedCount;
    public TextMeshProUGUI harvestFullText;
    public TextMeshProUGUI speedUpText;
    public HorizontalProgressBar timeLeftProgress;
    public RectTransform normalFrame;
    public RectTransform dialogFrame;
    public Image feedDarkImage;
    private bool updateTime = false;
    /// <summary>
    /// Ad readiness for adTag, read once in OnLoad.
    /// </summary>
    private RewardVideoState videoState = RewardVideoState.NotReady;
    /// <summary>
    /// Stays empty until setADTag matches a type and status.
    /// </summary>
    private string adTag = string.Empty;

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        gridItem = args as GridItem;
        // Nothing is built when args is not a GridItem, and LateUpdate then does nothing.
        if (gridItem == null)
        {
            return;
        }
        BaseGridData data = gridItem.gridData;
        BaseGridInfo info = gridItem.gridInfo;
        itemName.text = info.name;

        if (info.type != GridType.Leaf && info.type != GridType.Seed && info.type != GridType.Decorate)
        {
            GameObject normalObj = CommonUtils.CreateObject(normalPrefab, gridContainer);
            // This local shadows the field and is stored in it only after Init.
            BaseGridDetailItem normalItem = normalObj.GetComponent<BaseGridDetailItem>();
            normalItem.Init(gridItem, this);
            this.normalItem = normalItem;
        }
        if (harvestFullText != null)
        {
            SetHarvestText(false);
        }
     
        GameObject simpleObj = CommonUtils.CreateObject(simplePrefab, simpleContainer);
        BaseGridDetailItem simpleItem = simpleObj.GetComponent<BaseGridDetailItem>();
        simpleItem.Init(gridItem, this);
        this.simpleItem = simpleItem;

        // The container choice comes first, then the ad tag, which the readiness lookup and the
        // speed-up button state both depend on.
        SetContainerState();
        setADTag();
        videoState = ADHelper.GetVideoState(adTag);
        SetSpeedUpButtonState(videoState);
        SetFeedButtonState();
    }

    private void setADTag()
    {
        // Plant, Leaf and Seed map to RV_Grow while growing or collectable and to RV_InitPlant
        // while building. Animal, Building and Decorate map to RV_Production or RV_InitBuilding.
        // Any other type or status keeps the previous tag.
        switch (gridItem.gridInfo.type)
        {
            case GridType.Plant:
                if (gridItem.gridData.status == GridStatus.Growing)
                {
                    adTag = "RV_Grow";
                }
                else if (gridItem.gridData.status == GridStatus.CanCollect)
                {
                    adTag = "RV_Grow";
                }
                else if (gridItem.gridData.status == GridStatus.isBuilding)
                {
                    adTag = "RV_InitPlant";
                }
                break;
            case GridType.Animal:
                if (gridItem.gridData.status == GridStatus.Growing)
                {
                    adTag = "RV_Production";
                }
                else if (gridItem.gridData.status == GridStatus.CanCollect)
                {
                    adTag = "RV_Production";
                }
                else if (gridItem.gridData.status == GridStatus.isBuilding)
                {
                    adTag = "RV_InitBuilding";
                }
                break;
            case GridType.Building:
                if (gridItem.gridData.status == GridStatus.Growing)
                {
                    adTag = "RV_Production";
                }
                else if (gridItem.gridData.status == GridStatus.CanCollect)
                {
                    adTag = "RV_Production";
                }
                else if (gridItem.gridData.status == GridStatus.isBuilding)
                {
                    adTag = "RV_InitBuilding";
                }
                break;
            case GridType.Decorate:
                if (gridItem.gridData.status == GridStatus.Growing)
                {
                    adTag = "RV_Production";
                }
                else if (gridItem.gridData.status == GridStatus.CanCollect)
                {
                    adTag = "RV_Production";
                }
                else if (gridItem.gridData.status == GridStatus.isBuilding)
                {
                    adTag = "RV_InitBuilding";
                }
                break;
            case GridType.Leaf:
                if (gridItem.gridData.status == GridStatus.Growing)
                {
                    adTag = "RV_Grow";
                }
                else if (gridItem.gridData.status == GridStatus.CanCollect)
                {
                    adTag = "RV_Grow";
                }
                else if (gridItem.gridData.status == GridStatus.isBuilding)
                {
                    adTag = "RV_InitPlant";
                }
                break;
            case GridType.Seed:
                if (gridItem.gridData.status == GridStatus.Growing)
                {
                    adTag = "RV_Grow";
                }
                else if (gridItem.gridData.status == GridStatus.CanCollect)
                {
                    adTag = "RV_Grow";
                }
                else if (gridItem.gridData.status == GridStatus.isBuilding)
                {
                    adTag = "RV_InitPlant";
                }
                break;
        }
    }

    // 只针对动物
    void SetFeedButtonState()
    {
        // Acts only on animals and only when the feed group exists; it also hides speedUpText.
        if (feedGroup != null)
        {
            if(gridItem.gridInfo.type!= GridType.Animal)
            {
                return;
            }
            int curLevel = gridItem.gridData.level;
            // The recipe index is level minus one, floored at 0: levels 0 and 1 both use
            // recipeId[0], and level 3 uses recipeId[2].
            int index = Mathf.Max(curLevel-1, 0);
            RecipeInfo recipe = MonoSingleton<GameManager>.Instance.infoMgr.GetRecipeInfo(gridItem.gridInfo.recipeId[index]);
            int feedcount = recipe.inputNum;
            int id = recipe.inputId;
            speedUpText.gameObject.SetActive(false);
            // Feeding is allowed when stock of the input product reaches inputNum or
            // GameDebug._uncheckProduct is set. Otherwise the button is disabled and a dark
            // overlay is shown.
            if (ProductUtils.GetProductCount(id) >= feedcount || GameDebug._uncheckProduct)
            {
                btn_Feed.enabled = true;
                feedBtnImg.color = Color.white;
                feedDarkImage.gameObject.SetActive(false);
            }
            else
            {
                btn_Feed.enabled = false;
                feedDarkImage.gameObject.SetActive(true);
            }
        }
    }

    public override void SetButtonState(ButtonState state)
    {
        GameDebug.Log("Test", "SetButtonState" + state);
        // ShowFeed hides the ad and gem buttons and shows the recipe input as an icon with an
        // "x{n}" count. The feed controls appear only while status is None; otherwise the harvest
        // text shows.
        if (state == ButtonState.ShowFeed)
        {
            btn_Gem.gameObject.SetActive(false);
            btn_SpeedUp.gameObject.SetActive(false);
            int curLevel = gridItem.gridData.level;
            int index = Mathf.Max(0, curLevel - 1);
            RecipeInfo recipe = MonoSingleton<GameManager>.Instance.infoMgr.GetRecipeInfo(gridItem.gridInfo.recipeId[index]);
            if (feedInputImg != null)
            {
                feedInputImg.sprite = ResourcesManager.Instance.GetResourceSpr(MonoSingleton<GameManager>.Instance.infoMgr.GetProductInfo(recipe.inputId).ResourcesID);
            }
            if (feedCount != null)
            {
                feedCount.text = string.Format("x{0}", recipe.inputNum);
            }
            if (feedGroup != null)
            {
                if (gridItem.gridData.status == GridStatus.None)
                {
                    feedGroup.SetActive(true);
                    SetHarvestText(false);
                    speedUpText.gameObject.SetActive(false);
                }else
                {
                    SetHarvestText(true);
                    feedGroup.SetActive(false);
                }
            }
        }
        else if (state == ButtonState.ShowNoSpeed)
        {
            // ShowNoSpeed hides every action; the harvest text shows only when status is Full.
            if (feedGroup != null)
            {
                feedGroup.SetActive(false);
            }
            btn_Gem.gameObject.SetActive(false);
            btn_SpeedUp.gameObject.SetActive(false);
            if (gridItem.gridData.status == GridStatus.Full)
            {
                SetHarvestText(true);
            }else
            {
                SetHarvestText(false);
            }
        }
        else
        {
            // Any other state, ShowSpeed included, shows the gem and ad buttons and refreshes the
            // ad progress.
            if (feedGroup != null)
            {
                feedGroup.SetActive(false);
            }
            btn_Gem.gameObject.SetActive(true);
            btn_SpeedUp.gameObject.SetActive(true);
            SetSpeedUpStage();
            SetHarvestText(false);
        }
    }

    void SetHarvestText(bool value)
    {
        // speedUpText and harvestFullText are always shown opposite to each other.
        if (harvestFullText == null) return;
        speedUpText.gameObject.SetActive(!value);
        harvestFullText.gameObject.SetActive(value);
    }

    void SetSpeedUpStage()
    {
        if (videoState == RewardVideoState.AllReady)
        {
            timeLeftProgress.gameObject.SetActive(false);
            return;
        }

        // Progress is clamped to 0..1, and 0.01 or less counts as ready: 0.005 enables the button
        // and hides the bar, while 0.3 leaves the bar at 0.3 with the button disabled. The
        // videoState field is not changed here, so later calls compute progress again.
        float progress = Mathf.Clamp01(ADHelper.ADGroupUtil.NextVideoShowProgress(adTag));
        timeLeftProgress.SetProgress(progress);
        if (progress <= 0.01f)
        {
            SetSpeedUpButtonState(RewardVideoState.AllReady);
            timeLeftProgress.gameObject.SetActive(false);
        }
    }

    void SetSpeedUpButtonState(RewardVideoState videoState)
    {
        GameDebug.Log("Test", "SetSpeedUpButtonState" + videoState.ToString());
        // AllReady enables the button. NotReady and VideoReadyShowTime disable it and show the
        // bar, and VideoReadyShowTime also dims it to 0.6 alpha. Other states change nothing.
        switch(videoState)
        {
            case RewardVideoState.AllReady:
                btn_SpeedUp.enabled = true;
                timeLeftProgress.gameObject.SetActive(false);
            break;

            case RewardVideoState.NotReady:
                btn_SpeedUp.enabled = false;
                timeLeftProgress.gameObject.SetActive(true);
            break;

            case RewardVideoState.VideoReadyShowTime:
                btn_SpeedUp.GetComponent<Image>().color = new Color(1, 1, 1, 0.6f);
                btn_SpeedUp.enabled = false;
                timeLeftProgress.gameObject.SetActive(true);
            break;
        }
    }

    public override void SetContainerState()
    {
        GameDebug.Log("Test", "SetContainerState");
        GridType gridType = gridItem.gridInfo.type;
        // Building grids and Leaf, Seed and Decorate types use the simple view. All others have a
        // normalItem and use the normal view, with the dialog frame resized to normalFrame.
        if (gridItem.gridData.status == GridStatus.isBuilding || gridType == GridType.Leaf || gridType == GridType.Seed || gridType == GridType.Decorate)
        {
            curItem = simpleItem;
            gridContainer.gameObject.SetActive(false);
            simpleContainer.gameObject.SetActive(true);
        }
        else
        {
            SetTransformSize();
            curItem = normalItem;
            gridContainer.gameObject.SetActive(true);
            simpleContainer.gameObject.SetActive(false);
        }
    }

    void SetTransformSize()
    {
        if(dialogFrame != null && normalFrame!= null)
        {
            dialogFrame.sizeDelta = normalFrame.sizeDelta;
        }
    }

    void LateUpdate()
    {
        if(gridItem == null)
        {
            return;
        }
        // Nothing updates when OnLoad returned early or no container has been chosen.
        if(curItem == null)
        {
            return;
        }
        curItem.UpdateState();
    }

    public override void UpdateGemCost(float leftTime)
    {
        // Shows the gem price for the remaining seconds as a bare number, which OnBtnGemClick
        // parses back.
        gemCost.text = MonoSingleton<GameManager>.Instance.infoMgr.ConvertTimeToGem(leftTime).ToString();
    }

    GameObject GetPrefab(GridType gridType)
    {
        // Only Plant maps to normalPrefab; every other type maps to simplePrefab.
        switch (gridType)
        {
            case GridType.Plant:
                return normalPrefab;
        }
        return simplePrefab;
    }

    void OnBtnSpeedUpClick()
    {
        // The dialog closes after the ad whatever its result; only Successed applies the speed-up.
        ADHelper.ADSDKHelp.ShowRewardAd(adTag, delegate (SelbeRix.Ads.RewardVideoStatus detail) 
        {
            TestView.log("播放完成了:" + detail + "||" + ADHelper.GetVideoState(adTag));
            if(detail == SelbeRix.Ads.RewardVideoStatus.Successed)
            {
                DoSpeedUpEffect();
            }
            NormalClose();
        });
    }

    void OnBtnGemClick()
    {
        GameDebug.Log("Test", "OnBtnGemClick");
        // Cost is read back from the label, so "x12 " becomes "12". Text that is not an integer
        // after removing "x" and trimming makes int.Parse throw.
        string txt = gemCost.text.Replace("x", string.Empty).Trim();
        int cost = int.Parse(txt);
        GameDebug.Log("Test", gemCost.text + "          " + cost);

        // Spending is recorded under a building source id while building and a speed-up source id
        // otherwise, together with the grid id.
        int sourceId = GameItemSourceId.USE_GEM_4_SPEEDUP;
        if(gridItem.gridData.status == GridStatus.isBuilding)
        {
            sourceId = GameItemSourceId.USE_GEM_4_BUILDING;
        }
        
        // Without enough gems the shop opens and this dialog stays open.
        if (GoodsManager.gemCount >= cost)
        {
            GoodsManager.DecreaseGoods("gem", cost, sourceId,  gridItem.gridInfo.Id);
            DoSpeedUpEffect();
            NormalClose();
        }
        else
        {
            GameDebug.Log("Test", "钻石不足");
            viewManager.PopupDialogByDef("ShopDialog");
        }
    }

    private void DoSpeedUpEffect()
    {
        // Finishing a timer means setting it to its full length: buildTime while building, or
        // yieldTime times storage capacity while growing or collectable. Other statuses are left
        // alone.
        GridStatus status = gridItem.gridData.status;
        if (status == GridStatus.isBuilding)
        {
            gridItem.gridData.timer = gridItem.gridInfo.buildTime;
        }
        else if (status == GridStatus.Growing || status == GridStatus.CanCollect)
        {
            int level = gridItem.gridData.level;
            float yieldTime = gridItem.gridData.curRecipe.yieldTime;
            // 单独处理
            if (gridItem.gridInfo.type == GridType.Animal)
            {
                AnimalGridData data = gridItem.gridData as AnimalGridData;
                // Capacity is indexed by level itself, unlike recipeId, which uses level minus
                // one. With yieldTime 30, capacity 4 and timer 50, totalTime is 120, speedUpTime
                // grows by 70 and the timer becomes 120.
                int capicity = gridItem.gridInfo.storageCapcity[level];
                float totalTime = yieldTime * capicity;
                float recordTime = totalTime - gridItem.gridData.timer;
                data.speedUpTime += recordTime;
                gridItem.gridData.timer = totalTime;

            }
            else
            {
                gridItem.gridData.timer = gridItem.gridInfo.storageCapcity[level] * yieldTime;
            }
        }
    }

    void OnBtnFeedClick()
    {
        int curLevel = gridItem.gridData.level;
        int index = Mathf.Max(curLevel - 1, 0);
        RecipeInfo recipe = MonoSingleton<GameManager>.Instance.infoMgr.GetRecipeInfo(gridItem.gridInfo.recipeId[index]);
        int feedcount = recipe.inputNum;
        int id = recipe.inputId;
        // Repeats the check from SetFeedButtonState, and nothing happens when it fails. On success
        // the input is consumed, the grid harvested, the recipe reselected, the normal view
        // refreshed and the ad tag recomputed before closing.
        if (ProductUtils.GetProductCount(id) >= feedcount || GameDebug._uncheckProduct)
        {
            ProductUtils.RemoveProduct(id, feedcount);
            gridItem.DoHarvest();
            SelectRecipe();
            curItem = normalItem;
            curItem.UpdateState();
            setADTag();
            NormalClose();
        }
    }

    void OnBtnDeleteClick()
    {
        // DeleteItemDialog gets both the grid item and this dialog, under "item" and "dlg".
        Hashtable arg = new Hashtable();
        arg["item"] = gridItem;
        arg["dlg"] = this;
        AY_ViewManager.main.PopupDialogByDef("DeleteItemDialog", arg);
    }

    void SelectRecipe()
    {
        // Only animal grid data has a selectable recipe; other grids return without changing the
        // buttons.
        AnimalGridData data = gridItem.gridData as AnimalGridData;
        if (data == null)
        {
            return;
        }
        int level = gridItem.gridData.level;
        int index = Mathf.Max(0, level - 1);
        data.SetCurRecipeId(gridItem.gridInfo.recipeId[index]);
        // Uses the same level minus one index as feeding, then switches the buttons to the
        // speed-up state.
        SetButtonState(ButtonState.ShowSpeed);
    }
}
