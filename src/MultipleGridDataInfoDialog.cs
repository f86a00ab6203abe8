/*
 * Detail dialog for a grid item that can be sped up. OnLoad builds two detail views from prefabs:
 * a simple one for items still under construction and a building one otherwise. SetContainerState
 * shows the one that matches the item's status and makes it curItem. An ad tag chosen from the
 * item's type and status drives the rewarded-video button and its progress bar, while the gem
 * button pays the cost that UpdateGemCost wrote. Update refreshes curItem and the bar every frame,
 * and both speed-up paths set the item's timer and switch views before closing.
 */
using System.Collections;
using SYVORIX;
using SYVORIX.UIFrame;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class MultipleGridDataInfoDialog : BaseGridDataInfoDialog
{

    //文本控件
    public TextMeshProUGUI levelTxt;

    public TextMeshProUGUI simpleNameTxt;
    public TextMeshProUGUI normalNameTxt;
    //内容
    public RectTransform simpleContainer;

    public RectTransform BuildingContainer;

    public RectTransform buildingPrefabContainer;
    public RectTransform simplePrefabContainer;
    public GameObject simplePrefab;
    public GameObject buildingPrefab;
    //预览cell
    public GridItem gridItem;
    //普通植物item
    BaseGridDetailItem simpleItem;
    //特殊设施item
    BaseGridDetailItem buildingItem;
    //当前状态item
    BaseGridDetailItem curItem;
    //进度条
    public HorizontalProgressBar videoNextProgress;
    //speedup按钮
    public AY_Button btn_SpeedUp;

    //delete按钮
    public AY_Button btn_Del;

    public RectTransform buildingFrameTF;

    public RectTransform smallBuildingContent;
    /// <summary>
    /// Read once in OnLoad. SetSpeedUpButtonState takes its own parameter of the same name, so
    /// later button changes do not update this field.
    /// </summary>
    RewardVideoState videoState = RewardVideoState.NotReady;

    //广告标记
    string adTag;

    public TextMeshProUGUI gemCost;
    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        gridItem = args as GridItem;
        if (gridItem == null)
        {
            return;
        }
        BaseGridData gridData = gridItem.gridData;
        BaseGridInfo gridInfo = gridItem.gridInfo;
        int level = gridItem.gridData.level;
        int maxLevel = gridInfo.maxLevel;
        levelTxt.text = string.Format("Level {0}/{1}", level, maxLevel);
        simpleNameTxt.text = gridInfo.name;
        normalNameTxt.text = gridInfo.name;

        InfoMgr infoMgr = GameManager.Instance.infoMgr;

        // Both detail views are built with this dialog as owner, so a speed-up can swap between
        // them without creating new ones; SetContainerState needs both fields set.
        GameObject buildingGo = CommonUtils.CreateObject(buildingPrefab, buildingPrefabContainer);
        BaseGridDetailItem buildingDetail = buildingGo.GetComponent<BaseGridDetailItem>();
        buildingDetail.Init(gridItem, this);
        buildingItem = buildingDetail;

        GameObject simpleGo = CommonUtils.CreateObject(simplePrefab, simplePrefabContainer);
        BaseGridDetailItem simpleDetail = simpleGo.GetComponent<BaseGridDetailItem>();
        simpleDetail.Init(gridItem, this);
        simpleItem = simpleDetail;
        SetContainerState();

        // The tag has to be set before the video state is queried, since the state and the
        // progress bar are both looked up by tag.
        setADTag();
        videoState = ADHelper.GetVideoState(adTag);
        SetSpeedUpButtonState(videoState);
        SetSpeedUpStage();
    }

    //计算广告标记
    void setADTag()
    {
        // Plant, Leaf and Seed use RV_Grow while growing or collectable and RV_InitPlant while
        // building. Animal, Building and Decorate use RV_Production and RV_InitBuilding. Any other
        // type or status leaves adTag unchanged, which is null unless it was set earlier.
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

    void Update()
    {
        // gridItem is null when OnLoad got a different argument, and curItem stays null until
        // SetContainerState has run, so nothing updates before then.
        if (gridItem == null)
        {
            return;
        }
        if (curItem == null)
        {
            return;
        }
        curItem.UpdateState();
        SetSpeedUpStage();
    }

    public override void SetContainerState()
    {
        // Needs gridItem to be set; OnLoad and DoSpeedUpEffect call this.
        if (gridItem.gridData.status == GridStatus.isBuilding)
        {
            curItem = simpleItem;
            BuildingContainer.gameObject.SetActive(false);
            simpleContainer.gameObject.SetActive(true);
        }
        else
        {
            curItem = buildingItem;
            // Only this branch touches the delete button, and it hides the button once the item is
            // past construction.
            btn_Del.gameObject.SetActive(false);
            BuildingContainer.gameObject.SetActive(true);
            simpleContainer.gameObject.SetActive(false);
            //货车大小特殊处理
            if (gridItem.gridInfo.name == "bakery")
            {
                SetFrameSize();
            }
        }
    }

    void SetFrameSize()
    {
        buildingFrameTF.sizeDelta = smallBuildingContent.sizeDelta;
    }

    public override void UpdateGemCost(float leftTime)
    {
        // The label holds only the converted number. OnBtnGemClick parses it back, so whatever is
        // written here must reduce to an integer after removing "x" and trimming.
        gemCost.text = GameManager.Instance.infoMgr.ConvertTimeToGem(leftTime).ToString();
    }


    void OnBtnSpeedUpClick()
    {
        // The callback closes the dialog whatever the ad outcome, but applies the speed-up only
        // for RewardVideoStatus.Successed.
        ADHelper.ADSDKHelp.ShowRewardAd(adTag, (detail) =>
        {
            TestView.log("播放完成了:" + detail+"||"+ ADHelper.GetVideoState("RV_2xSeed"));
            if (detail == SelbeRix.Ads.RewardVideoStatus.Successed)
            {
                DoSpeedUpEffect();
            }
            NormalClose();
        });
    }

    void OnBtnGemClick()
    {
        GameDebug.Log("Test", "OnBtnGemClick");
        AudioHelper.PlaySound("button");
        //clear非数字的格式
        string gemCostStr = gemCost.text.Replace("x", string.Empty).Trim();
        int gemCostInt = int.Parse(gemCostStr);
        GameDebug.Log("Test", gemCost.text + "          " + gemCostInt);
        // When the balance is short, no gems are taken and the shop dialog opens while this one
        // stays open.
        if (GoodsManager.gemCount >= gemCostInt)
        {
            GoodsManager.DecreaseGoods("gem", gemCostInt, GameItemSourceId.USE_GEM_4_BUILDING, -1);
            DoSpeedUpEffect();
            NormalClose();
        }
        else
        {
            GameDebug.Log("Test", "钻石不足");
            AY_ViewManager.main.PopupDialogByDef("ShopDialog");
        }
    }

    void OnBtnDeleteClick()
    {
        AudioHelper.PlaySound("button");
        Hashtable param = new Hashtable();
        param["item"] = gridItem;
        param["dlg"] = this;
        AY_ViewManager.main.PopupDialogByDef("DeleteItemDialog", param);
    }

    void DoSpeedUpEffect()
    {
        // While building, the timer is set to buildTime. While growing or collectable, it is set
        // to the storage capacity for the current level times the recipe's yield time: capacity 3
        // and yield 10 give 30.
        GridStatus status = gridItem.gridData.status;
        if (status == GridStatus.isBuilding)
        {
            gridItem.gridData.timer = gridItem.gridInfo.buildTime;
        }
        else if (status == GridStatus.Growing || status == GridStatus.CanCollect)
        {
            int curLevel = gridItem.gridData.level;
            float produceTime = gridItem.gridData.curRecipe.yieldTime;
            // storageCapcity is indexed by level, so it needs an entry at that index.
            gridItem.gridData.timer = gridItem.gridInfo.storageCapcity[curLevel] * produceTime;
        }
        // Runs again so the shown view matches the status as it is now.
        SetContainerState();
    }

    void SetSpeedUpStage()
    {
        // Uses the state read at load, so a video that was not ready then keeps the bar hidden for
        // the dialog's lifetime.
        if (videoState == RewardVideoState.NotReady)
        {
            videoNextProgress.gameObject.SetActive(false);
            return;
        }
        //自己的进度条 进度条1为满 钻石进度条表示下次播放还有多长
        videoNextProgress.gameObject.SetActive(true);
        // Progress is clamped to 0..1. At 0.01 or below the button switches to the ready look;
        // otherwise the button keeps its current state.
        float progress =  Mathf.Clamp01(ADHelper.ADGroupUtil.NextVideoShowProgress(adTag));
        videoNextProgress.SetProgress(progress);
        //插屏时间内保持当前按钮状态
        if (progress <= 0.01f)
        {
            SetSpeedUpButtonState(RewardVideoState.AllReady);
        }
    }

    void SetSpeedUpButtonState(RewardVideoState videoState)
    {
        GameDebug.Log("Test", "SetSpeedUpButtonState" + videoState);
        // AllReady shows the button at full opacity and hides the bar. NotReady and
        // VideoReadyShowTime dim it to 0.6 alpha, disable the component and show the bar. Other
        // values change nothing.
        switch (videoState)
        {
            case RewardVideoState.AllReady:
                btn_SpeedUp.GetComponent<Image>().color = Color.white;
                btn_SpeedUp.enabled = true;
                videoNextProgress.gameObject.SetActive(false);
                break;
            case RewardVideoState.NotReady:
            case RewardVideoState.VideoReadyShowTime:
                btn_SpeedUp.GetComponent<Image>().color = new Color(1, 1, 1, 0.6f);
                btn_SpeedUp.enabled = false;
                videoNextProgress.gameObject.SetActive(true);
                break;
        }
    }


}
