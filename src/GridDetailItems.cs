/*
 * Builds the detail panels shown inside a grid info dialog for plant, animal and building grid
 * cells, plus one row per recipe for buildings. Each panel's Init stores the GridItem and owning
 * dialog, fills its widgets and then sets inited; UpdateState returns early until that flag is
 * set, then refreshes amounts, countdowns and button state from the grid data. Countdowns are a
 * recipe yield time multiplied by a count, minus the grid data timer, shown as MM:SS, and the
 * unrounded seconds go to the owner or row for the gem cost. The building panel and its
 * RecipeInfoItem rows share curRecipeItem, which picks the one row that ticks each update. Rows
 * can also shorten production through a rewarded ad or gems by moving the timer to its full
 * duration.
 */
using System;
using System.Collections.Generic;
using SYVORIX;
using SYVORIX.UIFrame;
using SelbeRix.Ads;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the plant's levels as a horizontal strip of images, enlarging the current level, locking
/// levels above the player's unlocked level, and scrolling so the current cell sits near the
/// centre; also shows storage progress and the time left to fill storage.
/// </summary>
public class PlantGridDetailItem : BaseGridDetailItem
{
    public TMPro.TextMeshProUGUI progressTxt;
    public ScrollRect          plantsGrid;
    public RectTransform       content;
    public GameObject          imgPrefab;
    public Material            lockMat;
    public BaseGridDataInfoDialog owner;
    public HorizontalLayoutGroup   horiLayout;

    private GridItem gridItem;

    public TMPro.TextMeshProUGUI timeText;
    public Image                 timeImg;
    public TMPro.TextMeshProUGUI SpeedInfo;

    private InfoMgr infoMgr => MonoSingleton<GameManager>.Instance.infoMgr;

    public bool inited;

    /// <summary>
    /// Scale applied to the current level's cell; 1.3 makes it 30% larger. Also used in the
    /// padding, content width and scroll-centre arithmetic in Init.
    /// </summary>
    float biggerFactor = 1.3f;

    public override void Init(GridItem gridItem, BaseGridDataInfoDialog owner)
    {
        this.owner    = owner;
        this.gridItem = gridItem;
        int[]    unlockInfo = gridItem.gridInfo.recipeId;
        BaseGridInfo gridInfo = gridItem.gridInfo;
        int      curLevel   = gridItem.gridData.level;

        //如果是种子map，需要改变一下curLevel,也就是改变一下显示的大小
        if (gridInfo.type == GridType.Plant && curLevel <= 1)
        {
            // For Plant grids the data is read as PlantGridData; with hasSeedSpeedUp set, a level
            // of 0 or 1 becomes 2, which also moves the recipe index used at the end of Init from
            // 0 to 1.
            PlantGridData data      = gridItem.gridData as PlantGridData;
            if (data.hasSeedSpeedUp)
            {
                curLevel = 2;
            }
        }

        // Strip cells start at index 1, so the highlight index is clamped to at least 1; a level
        // of 0 highlights the first cell.
        int showIndex = Mathf.Max(1, curLevel);

        IntVector2 size = gridInfo.gridSize;

        // In the prefab, child 0 is resized for the highlighted cell, child 1 holds the level
        // image and child 2 is the lock overlay that is toggled per cell.
        Vector2 unitSize = imgPrefab.GetComponent<RectTransform>().sizeDelta;

        RectTransform unitImgRect = imgPrefab.transform.GetChild(1) as RectTransform;

        Vector2 unitImgSize = unitImgRect.sizeDelta;

        // When the sprite for resIds[0] exists, its pixel size replaces the prefab image size as
        // the base image size for grids two cells tall.
        Sprite unlockSpr = ResourcesManager.Instance.GetResourceSpr(gridInfo.resIds[0]);
        if (unlockSpr != null)
        {
            unitImgSize = new Vector2(unlockSpr.rect.width, unlockSpr.rect.height);
        }

        GameObject goToCenter    = null;

        float xInc = horiLayout.spacing;

        // Padding that lets the first and last cells reach the viewport centre. Example: viewport
        // width 600 and size.X 2 give 300 - 1.3 = 298.7, stored as 298 in both paddings.
        float sidePos = (content.parent as RectTransform).rect.width / 2
                        - size.X * biggerFactor / 2;
        horiLayout.padding.left  = (int)sidePos;
        horiLayout.padding.right = (int)sidePos;

        // Highest level the player has reached for this grid Id, defaulting to 1; raised below so
        // the current level is never drawn as locked.
        int unlockIndex = 1;
        PlayerData playerData = MonoSingleton<GameManager>.Instance.playerDataMgr.playerData;
        if (playerData.itemMaxLevels.ContainsKey(gridInfo.Id))
        {
            unlockIndex = MonoSingleton<GameManager>.Instance.playerDataMgr.playerData.itemMaxLevels[gridInfo.Id];
        }
        // 修复gridInfo中maxLevel低于gridData中的level时，播种机格子变小的问题
        if (unlockIndex < curLevel)
            unlockIndex = curLevel;
        // Cells are resIds.Length - 2, with one fewer gap. Example: 6 ids, cell width 100, spacing
        // 10: 4*100 + 3*10 + 30 + 2*sidePos.
        float contentWidth = (gridInfo.resIds.Length - 2) * unitSize.x
                             + (gridInfo.resIds.Length - 3) * xInc
                             + unitSize.x * (biggerFactor - 1)
                             + 2 * sidePos;
        // Offset of the highlighted cell's centre from the left edge of the cells. Example:
        // showIndex 3, cell width 100, spacing 10 gives 65 + 200 + 10 = 275.
        float goToCenterPosX = 0.5f * unitSize.x * biggerFactor
                               + (showIndex - 1) * unitSize.x
                               + (showIndex - 1 > 0 ? (showIndex - 2) * xInc : 0);
        content.sizeDelta = new Vector2(contentWidth, content.sizeDelta.y);
        // The first and last resIds are not shown; cell i uses resIds[i] and stands for level i.
        for (var i = 1; i < gridInfo.resIds.Length - 1; i++)
        {
            GameObject   obj = CommonUtils.CreateObject(imgPrefab, content);
            Image        img  = obj.transform.GetChild(1).GetComponent<Image>();

            if (img != null)
            {
                img.sprite = ResourcesManager.Instance.GetResourceSpr(gridInfo.resIds[i]);
            }
            // The lock test comes first, so a level above unlockIndex is locked even if it matches
            // showIndex; two-row grids shrink locked and plain images to base size / 1.3.
            if (i > unlockIndex)
            {
                img.material = lockMat;
                obj.transform.GetChild(2).gameObject.SetActive(true);
                if (size.Y == 2)
                {
                    (obj.transform.GetChild(1) as RectTransform).sizeDelta = unitImgSize / biggerFactor;
                }
            }else if (i == showIndex)
            {
                goToCenter = obj;
                img.material = null;
                obj.transform.GetChild(2).gameObject.SetActive(false);
                //放大1.3倍
                (obj.transform.GetChild(0) as RectTransform).sizeDelta = unitSize * biggerFactor;
                // Two-row grids give the current image the full base size; other grids scale the
                // prefab image size by 1.3.
                if (size.Y == 2)
                {
                    (obj.transform.GetChild(1) as RectTransform).sizeDelta = unitImgSize;
                }
                else
                {
                    (obj.transform.GetChild(1) as RectTransform).sizeDelta = unitImgRect.sizeDelta * biggerFactor;
                }

                (obj.transform as RectTransform).sizeDelta = unitSize * biggerFactor;
            }
            else
            {
                if (size.Y == 2)
                {
                    (obj.transform.GetChild(1) as RectTransform).sizeDelta = unitImgSize / biggerFactor;
                }
                img.material = null;
                obj.transform.GetChild(2).gameObject.SetActive(false);
            }

        }

        // Divides by the width of the cells without padding. With the numbers above, that width is
        // 460, so the x position is 275 / 460, about 0.6.
        plantsGrid.normalizedPosition = new Vector2(goToCenterPosX
                                                    / (contentWidth - 2 * sidePos), 0f);

        // Recipes are indexed from level 1, so level n uses recipeId[n - 1], clamped at 0. A null
        // recipeId returns before inited is set, so UpdateState does nothing for such grids.
        int index = Mathf.Max(0, curLevel - 1); //暂时处理方式
        if (gridInfo.recipeId == null)
        {
            return;
        }
        RecipeInfo curRecipeInfo =
            infoMgr.GetRecipeInfo(gridInfo.recipeId[index]);
        int        dictionaryId = infoMgr.GetProductInfo(curRecipeInfo.outputId).DictionariesID;
        // "secs" is used only when yieldTime is above 1; values of 1 or less print "sec".
        if (curRecipeInfo.yieldTime > 1)
        {
            SpeedInfo.text = string.Format("1 {0} per {1} secs", infoMgr.GetDictionaryStr(dictionaryId), curRecipeInfo.yieldTime);
        }
        else
        {
            SpeedInfo.text = string.Format("1 {0} per {1} sec", infoMgr.GetDictionaryStr(dictionaryId), curRecipeInfo.yieldTime);
        }
        inited         = true;

    }
    
    /// <summary>
    /// Called repeatedly by the owner once Init has completed; storage capacity is indexed by the
    /// raw level, while the recipe uses level - 1.
    /// </summary>
    public override void UpdateState()
    {
        if (!inited)
        {
            return;
        }

        int   curLv = gridItem.gridData.level;
        int   curNum = gridItem.gridData.curAmount;
        BaseGridInfo gridInfo        = gridItem.gridInfo;
        progressTxt.text = $"{curNum}/{gridInfo.storageCapcity[curLv]}";

        //全满
        if (gridItem.gridData.status == GridStatus.Full)
        {
            timeText.enabled = false;
            timeImg.enabled  = false;
            owner.SetButtonState(ButtonState.ShowNoSpeed);
        }
        else
        {
            owner.SetButtonState(ButtonState.ShowSpeed);
            timeText.gameObject.SetActive(true);
            timeImg.gameObject.SetActive(true);
            timeText.enabled = true;
            timeImg.enabled  = true;
        }

        int          index        = Mathf.Max(0, curLv - 1); //暂时处理方式
        RecipeInfo   curRecipeInfo =
            infoMgr.GetRecipeInfo(gridInfo.recipeId[index]);
        if (curRecipeInfo == null)
        {
            return;
        }
        // Time to fill storage from the current timer. Example: capacity 10, yieldTime 6, timer 15
        // gives 60 - 15 = 45 seconds.
        float        leftSeconds  = gridInfo.storageCapcity[curLv] * curRecipeInfo.yieldTime - gridItem.gridData.timer;
        UpdateTimer(leftSeconds);
    }

    void UpdateTimer(float leftSeconds)
    {
        // Rounds to the nearest second, so 45.6 shows as 00:46; minutes are not wrapped into
        // hours, so 3700 shows as 61:40.
        int totalSeconds = Mathf.RoundToInt(leftSeconds);

        //只显示分钟秒
        var timeStr = String.Format("{0:D2}:{1:D2}", totalSeconds / 60, totalSeconds % 60);

        timeText.text = timeStr;

        owner.UpdateGemCost(leftSeconds);
    }
}


/// <summary>
/// Shows an animal's picture, level, output per cycle, stored amount, feed progress and time to
/// fill storage, and drives the owner's feed/speed buttons.
/// </summary>
public class AnimalGridDetailItem : BaseGridDetailItem
{
    public TMPro.TextMeshProUGUI progressTxt;
    public TMPro.TextMeshProUGUI levelTxt;
    public Image                 itemImg;
    public Sprite[]              animalSprs;

    public BaseGridDataInfoDialog owner;

    public HorizontalProgressBar inputProgressBar;
    public Image                 inputImg;
    public Sprite[]              inputSprs;
    public TMPro.TextMeshProUGUI timeText;
    public GameObject            timeGroup;
    public TMPro.TextMeshProUGUI SpeedInfo;

    public Image                 outPutImg;
    public TMPro.TextMeshProUGUI outPutCount;

    bool inited;
    #region 数据

    private InfoMgr infoMgr => MonoSingleton<GameManager>.Instance.infoMgr;

    private GridItem                gridItem;
    /// <summary>
    /// Last state sent to the owner by SetButtonState, so the owner is only told when it changes.
    /// </summary>
    private ButtonState             curButtonState;
    private bool                    isShowFeedButton = true;
    #endregion

    #region PublicMethod

    public override void Init(GridItem gridItem, BaseGridDataInfoDialog owner)
    {
        this.owner    = owner;
        this.gridItem = gridItem;
        BaseGridInfo gridInfo = gridItem.gridInfo;
        InitInfo initinfo  = MonoSingleton<GameManager>.Instance.infoMgr.initInfo;
        // Sprites are chosen only for the default cow and chick Ids; any other Id keeps the
        // sprites already on the images.
        if (gridInfo.Id == initinfo.defaultCowId)
        {
            itemImg.sprite  = animalSprs[0];
            inputImg.sprite = inputSprs[0];
        }else if (gridInfo.Id == initinfo.defaultChickId)
        {
            itemImg.sprite  = animalSprs[1];
            inputImg.sprite = inputSprs[1];
        }
        itemImg.SetNativeSize();
        inputImg.SetNativeSize();
        int curLv    = gridItem.gridData.level;
        int index = Mathf.Max(0, curLv - 1); //暂时处理方式
        // Shows the clamped level, so level 0 displays as 1 out of maxLevel.
        levelTxt.text = $"{index+1}/{gridInfo.maxLevel}";


        RecipeInfo curRecipeInfo = infoMgr.GetRecipeInfo(gridInfo.recipeId[index]);
        ProductInfo productInfo = infoMgr.GetProductInfo(curRecipeInfo.outputId);
        if (curRecipeInfo.yieldTime > 1)
        {
            SpeedInfo.text = string.Format("1 {0} per {1} secs", infoMgr.GetDictionaryStr(productInfo.DictionariesID), curRecipeInfo.yieldTime);
        }
        else
        {
            SpeedInfo.text = string.Format("1 {0} per {1} sec", infoMgr.GetDictionaryStr(productInfo.DictionariesID), curRecipeInfo.yieldTime);
        }
        outPutImg.sprite = ResourcesManager.Instance.GetResourceSpr(infoMgr.GetProductInfo(curRecipeInfo.outputId).ResourcesID);
        outPutCount.text = curRecipeInfo.outputNum.ToString();
        SetButtonState();
        SetProgressState();

        inited = true;
    }

    /// <summary>
    /// While Growing the bar shows 0; otherwise it shows the share of the active duration still
    /// left. Example: duration 120 and 30 seconds active give 0.75. Data that is not AnimalGridData
    /// leaves the bar as it was.
    /// </summary>
    void SetProgressState()
    {
        if (gridItem.gridData.status == GridStatus.Growing)
        {
            inputProgressBar.SetProgress(0);
            return;
        }
        int   curLevel = gridItem.gridData.level;
        AnimalGridData data      = gridItem.gridData as AnimalGridData;
        if (data == null)
        {
            return;
        }
        int   index      = Mathf.Max(0, curLevel - 1); //暂时处理方式
        float leftSeconds = gridItem.gridInfo.activeDuration[index] - data.GetActiveTimeSinceStart();
        inputProgressBar.SetProgress( leftSeconds / gridItem.gridInfo.activeDuration[index]);
    }

    /// <summary>
    /// Growing with nothing stored asks for feeding; building asks for speed-up; otherwise a full
    /// store hides speed-up and anything less shows it.
    /// </summary>
    void SetButtonState()
    {
        ButtonState nextState   = ButtonState.None;
        GridStatus  curState    = gridItem.gridData.status;
        BaseGridInfo gridInfo = gridItem.gridInfo;
        if (curState == GridStatus.Growing && gridItem.gridData.curAmount == 0)
        {

            nextState = ButtonState.ShowFeed;
        }else if (curState == GridStatus.isBuilding)
        {
            nextState = ButtonState.ShowSpeed;
        }
        else
        {
            int curLevel = gridItem.gridData.level;
            int maxNum   = gridInfo.storageCapcity[curLevel];
            nextState = gridItem.gridData.curAmount >= maxNum ? ButtonState.ShowNoSpeed : ButtonState.ShowSpeed;
        }
        if (curButtonState != nextState)
        {
            curButtonState = nextState;
            owner.SetButtonState(curButtonState);
        }
    }

    //Update
    public override void UpdateState()
    {
        if (!inited)
        {
            return;
        }
        // The owner.SetButtonState calls further down run after this and do not update
        // curButtonState, so Full or None leaves the owner on ShowFeed and other states on
        // ShowSpeed.
        SetButtonState();
        int   curLevel = gridItem.gridData.level;
        int   curNum   = gridItem.gridData.curAmount;
        BaseGridInfo gridInfo  = gridItem.gridInfo;
        progressTxt.text = $"{curNum}/{gridInfo.storageCapcity[curLevel]}";

        GridStatus gridStatus = gridItem.gridData.status;

        if (gridStatus == GridStatus.Full ||gridStatus == GridStatus.None)
        {
            timeGroup.SetActive(false);
            SetProgressState();
            owner.SetButtonState(ButtonState.ShowFeed);
            return;
        }

        timeGroup.SetActive(true);
        owner.SetButtonState(ButtonState.ShowSpeed);
        // The timer uses the recipe stored on the grid data rather than the level recipe; with
        // none set, the countdown text is not refreshed.
        RecipeInfo curItem = gridItem.gridData.curRecipe;
        if (curItem != null)
        {
            int curMax     = gridInfo.storageCapcity[curLevel];
            float leftSeconds = curItem.yieldTime * curMax - gridItem.gridData.timer;
            UpdateTimer(leftSeconds);
        }

        SetProgressState();
    }

    void UpdateTimer(float leftSeconds)
    {
        // At or below zero the owner is told to refresh its container, and the text is still
        // written, e.g. 00:00.
        if (leftSeconds <= 0)
        {
            owner.SetContainerState();
        }
        int   totalSeconds = Mathf.RoundToInt(leftSeconds);
        string content = "{0:D2}:{1:D2}";
        var   timeStr = String.Format(content, totalSeconds / 60, totalSeconds % 60);
        timeText.text = timeStr;
        owner.UpdateGemCost(leftSeconds);
    }
    #endregion
}

/// <summary>
/// Lists the recipes the building has unlocked, one RecipeInfoItem each, and ticks only the row
/// whose recipe is active.
/// </summary>
public class BuildingGridDetailItem : BaseGridDetailItem
{
    public ScrollRect     recipesGrid;
    public RectTransform  recipeContent;
    public GameObject     recipePrefab;

    private GridItem gridItem;
    public bool inited;
    private InfoMgr infoMgr => MonoSingleton<GameManager>.Instance.infoMgr;
    List<RecipeInfoItem> recipesList = new List<RecipeInfoItem>();

    public RecipeInfoItem curRecipeItem;

    public BaseGridDataInfoDialog owner;

    public override void Init(GridItem gridItem, BaseGridDataInfoDialog owner)
    {
        this.gridItem = gridItem;
        this.owner    = owner;
        // Rows are created in the order GetCurUnlockRecipes returns; Init has no guard against
        // being called twice.
        List<RecipeInfo> unlockInfo = gridItem.gridData.GetCurUnlockRecipes();
        for (int i = 0; i < unlockInfo.Count; i++)
        {
            GameObject     obj = CommonUtils.CreateObject(recipePrefab, recipeContent);
            RecipeInfoItem infoItem = obj.GetComponent<RecipeInfoItem>();
            infoItem.Init(unlockInfo[i], gridItem, this);

            recipesList.Add(infoItem);
        }
        SetRecipeInfoItemBtnState();
        // (0, 1) scrolls the list to its top-left.
        recipesGrid.normalizedPosition = new Vector2(0,1);
        inited = true;
    }

    /// <summary>
    /// Recomputes every row's button state. When the grid is Full all rows become Idle; otherwise
    /// each row takes its status from the grid data, and the last Active row becomes curRecipeItem,
    /// which is left unchanged when no row is Active.
    /// </summary>
    public void SetRecipeInfoItemBtnState()
    {
        RecipeInfo curRecipeInfo = gridItem.gridData.curRecipe;
        GameDebug.Log("Test", "SetRecipeInfoItemBtnState " + curRecipeInfo);
        for (int i = 0; i < recipesList.Count; i++)
        {
            if (gridItem.gridData.status == GridStatus.Full)
            {
                recipesList[i].SetCreateBtnState(RecipeStatus.Idle);
            }
            else
            {
                RecipeStatus curRecipeStatus = gridItem.gridData.GetRecipeStatus(recipesList[i].curRecipeInfo);
                if (curRecipeStatus == RecipeStatus.Active)
                {
                    GameDebug.Log("Test", "SetCurItem: " + recipesList[i].gameObject.name);
                    curRecipeItem = recipesList[i];
                }
                recipesList[i].SetCreateBtnState(curRecipeStatus);
            }
        }
    }

    /// <summary>
    /// Only the current row ticks; without one, rows keep their last state until
    /// SetRecipeInfoItemBtnState runs again.
    /// </summary>
    public override void UpdateState()
    {
        if (!inited)
        {
            return;
        }

        if (curRecipeItem == null)
        {
            return;
        }

        curRecipeItem.UpdateState();

    }

    public void CloseDialog()
    {
        owner.Close();
    }
}

/// <summary>
/// One recipe row: input and output, a create button, and while active a countdown with ad and gem
/// speed-up buttons; it reads and clears the shared curRecipeItem on its BuildingGridDetailItem.
/// </summary>
public class RecipeInfoItem : MonoBehaviour
{
    public TMPro.TextMeshProUGUI TitleDesc;
    public TMPro.TextMeshProUGUI inputCount;
    public Image                 inputImg;
    public Image                 outPutImg;
    public TMPro.TextMeshProUGUI outPutCount;
    public Image                 createBtnBg;
    public TMPro.TextMeshProUGUI timeText;

    public GameObject       timeGroup;

    #region 数据

    public RecipeInfo       curRecipeInfo;
    private GridItem        gridItem;
    private BuildingGridDetailItem buildingGridItem;
    private RecipeStatus    curRecipeStatus;
    public AY_Button          btnSpeedUp;
    public AY_Button          btnGem;
    public TMPro.TextMeshProUGUI  gemCostText;
    public AY_Button          createBtn;
    public Image              createBtnImg;
    public GameObject             createBtnDisableImg;

    public HorizontalProgressBar watchAdsProgress;
    bool updateAdsProgress;


    private RewardVideoState                    videoState = RewardVideoState.NotReady;

    #endregion

    #region PublicMethod

    /// <summary>
    /// The output image first tries the resource with the "_b" suffix and falls back to the plain
    /// one; listeners are added on each call.
    /// </summary>
    public void Init(RecipeInfo recipeInfo, GridItem gridItem, BuildingGridDetailItem buildingGridItem)
    {
        curRecipeInfo = recipeInfo;
        this.gridItem = gridItem;
        this.buildingGridItem = buildingGridItem;
        InfoMgr infoMgr = MonoSingleton<GameManager>.Instance.infoMgr;
        ProductInfo productInfo = infoMgr.GetProductInfo(recipeInfo.inputId);
        inputCount.text  = recipeInfo.inputNum.ToString();
        inputImg.sprite = ResourcesManager.Instance.GetResourceSpr(productInfo.ResourcesID);

        ProductInfo outputProduct =  infoMgr.GetProductInfo(recipeInfo.outputId);
        TitleDesc.text   = infoMgr.GetDictionaryStr(outputProduct.DictionariesID);
        outPutCount.text = $"Create x{recipeInfo.outputNum}";
        //output如果使用的spr是一样的，可以放大一点显示
        Sprite outSpr = ResourcesManager.Instance.GetResourceSpr(outputProduct.ResourcesID, "_b");
        if (outSpr == null)
        {
            outSpr = ResourcesManager.Instance.GetResourceSpr(outputProduct.ResourcesID);
        }
        outPutImg.sprite = outSpr;
        outPutImg.SetNativeSize();

        createBtn.onClick.AddListener(SelectRecipe);
        btnSpeedUp.onClick.AddListener(OnBtnSpeedUpClick);
        btnGem.onClick.AddListener(OnBtnGemClick);

        videoState = ADHelper.GetVideoState("RV_Production");
        SetSpeedUpStage();
    }   
    
    /// <summary>
    /// Switches the row between create mode (Idle, Disable, InActive) and active mode with timer
    /// and speed-up buttons.
    /// </summary>
    public void SetCreateBtnState(RecipeStatus recipeStatus)
    {
        curRecipeStatus = recipeStatus;
        if (recipeStatus == RecipeStatus.Idle)
        {
            //创建按钮
            btnSpeedUp.gameObject.SetActive(false);
            btnGem.gameObject.SetActive(false);
            createBtn.gameObject.SetActive(true);
            createBtn.enabled = true;
            createBtnBg.color = Color.white;
            createBtnDisableImg.SetActive(false);
            timeGroup.SetActive(false);
            inputImg.gameObject.SetActive(true);
            // SetCreateBtnColor runs last in both create branches, so it has the final say over
            // the create button's enabled flag and overlay, even after the Disable branch turns
            // them off.
            SetCreateBtnColor();
        }else if (recipeStatus == RecipeStatus.Disable || recipeStatus == RecipeStatus.InActive)
        {
            btnSpeedUp.gameObject.SetActive(false);
            btnGem.gameObject.SetActive(false);
            createBtn.gameObject.SetActive(true);
            createBtn.enabled = false;
            createBtnDisableImg.SetActive(true);
            timeGroup.SetActive(false);
            inputImg.gameObject.SetActive(true);
            createBtnDisableImg.SetActive(false);
            SetCreateBtnColor();
        }
        else if (recipeStatus == RecipeStatus.Active)
        {
            //正在播放的按钮
            btnSpeedUp.gameObject.SetActive(true);
            btnGem.gameObject.SetActive(true);
            createBtn.gameObject.SetActive(false);
            createBtnDisableImg.SetActive(false);
            timeGroup.SetActive(true);
            inputImg.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The create button is usable only when the player holds enough input, or the debug flag is
    /// set, and the grid is Full or None; otherwise it is disabled and the overlay is shown.
    /// </summary>
    void SetCreateBtnColor()
    {
        int inputNum   = curRecipeInfo.inputNum;
        int inputProductType = curRecipeInfo.inputId;
        //有原料
        if (ProductUtils.GetProductCount(inputProductType) >= inputNum || GameDebug._uncheckProduct)
        {
            if (gridItem.gridData.status != GridStatus.Full && gridItem.gridData.status != GridStatus.None)
            {
                createBtn.enabled                          = false;
                createBtnDisableImg.SetActive(true);
            }
            else
            {
                createBtn.enabled                          = true;
                createBtnDisableImg.SetActive(false);
            }
        }
        else
        {
            createBtn.enabled                          = false;
            createBtnDisableImg.SetActive(true);
        }
    }

    #endregion

    #region 各种按钮回调

    /// <summary>
    /// Starting a recipe needs enough input, or the debug flag; without it the tap does nothing.
    /// </summary>
    void SelectRecipe(AY_Button arg0)
    {
        int inputNum   = curRecipeInfo.inputNum;
        int inputProduct = curRecipeInfo.inputId;
        //有原料
        if (ProductUtils.GetProductCount(inputProduct) >= inputNum||GameDebug._uncheckProduct)
        {
            AudioHelper.PlaySound("button", string.Empty);
            BuildingGridData data = gridItem.gridData as BuildingGridData;
            if (data == null)
            {
                return;
            }
            // The harvest runs before the Idle check, so tapping a non-Idle row with enough input
            // still harvests.
            data.DoHarvest();
            //不是idle时就不需要正常操作了
            if (curRecipeStatus != RecipeStatus.Idle)
            {
                return;
            }
            // Input is removed, this row becomes the building's current row and the recipe is
            // stored on the grid data before the dialog closes.
            ProductUtils.RemoveProduct(inputProduct, inputNum, false);
            buildingGridItem.curRecipeItem = this;
            data.SetCurRecipeId(curRecipeInfo.recipeId);
            switch (gridItem.gridData.status)
            {
                case GridStatus.isBuilding:
                    break;
                case GridStatus.Full:
                    break;
                case GridStatus.Growing:
                    break;
                case GridStatus.CanCollect:
                    break;
                case GridStatus.None:
                    break;
            }
            buildingGridItem.CloseDialog();
        }
    }

    #endregion

    #region 状态同步

    /// <summary>
    /// Ticked only for the current row. Full hides the timer, clears the current row and recomputes
    /// all rows, so the next tick returns early.
    /// </summary>
    public void UpdateState()
    {
        int curLevel = gridItem.gridData.level;
        int curNum = gridItem.gridData.curAmount;
        if (buildingGridItem.curRecipeItem == null)
        {
            return;
        }

        if (gridItem.gridData.status == GridStatus.Full)
        {
            timeGroup.SetActive(false);
            buildingGridItem.curRecipeItem = null;
            buildingGridItem.SetRecipeInfoItemBtnState();
            return;
        }
        timeGroup.SetActive(true);
        if (curRecipeInfo ==null)
        {
            return;
        }
        RecipeInfo        curItem      = gridItem.gridData.curRecipe;
        // Time for all outputs of this row's recipe. Example: outputNum 3, yieldTime 20, timer 25
        // give 60 - 25 = 35 seconds.
        float leftSeconds = curRecipeInfo.outputNum * curRecipeInfo.yieldTime - gridItem.gridData.timer;
        UpdateTimer(leftSeconds);
        // Polls the ad cooldown for "RV_Production" into the bar until it drops to 0.01 or less,
        // then hides the bar and stops polling.
        if (updateAdsProgress)
        {
            float nextValue = Mathf.Clamp01(ADHelper.ADGroupUtil.NextVideoShowProgress("RV_Production"));
            watchAdsProgress.SetProgress(nextValue);
            if (nextValue <= 0.01f)
            {
                updateAdsProgress = false;
                watchAdsProgress.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// At or below zero the rows are recomputed and the text is left as it was; otherwise seconds
    /// are floored, so 59.9 shows as 00:59.
    /// </summary>
    void UpdateTimer(float leftSeconds)
    {
        if (leftSeconds <= 0)
        {
            GameDebug.Log("Test", gridItem.gridData.status);
            buildingGridItem.SetRecipeInfoItemBtnState();
            return;
        }
        int   totalSeconds = Mathf.FloorToInt(leftSeconds);
        string content = "{0:D2}:{1:D2}";
        var   timeStr = String.Format(content, totalSeconds / 60, totalSeconds % 60);
        timeText.text = timeStr;

        UpdateGemCost(leftSeconds);
    }

    private void UpdateGemCost(float leftTime)
    {
        gemCostText.text = MonoSingleton<GameManager>.Instance.infoMgr.ConvertTimeToGem(leftTime).ToString();
    }

    private void OnBtnSpeedUpClick(AY_Button btn)
    {
        AudioHelper.PlaySound("button", string.Empty);
        // The dialog closes after the ad callback whatever the result; the speed-up applies only
        // on Successed.
        ADHelper.ADSDKHelp.ShowRewardAd("RV_Production", (RewardVideoStatus detail) =>
        {
            //播放完成
            TestView.log("播放完成了:"+detail+"||"+ADHelper.GetVideoState("RV_Production"));
            if (detail == RewardVideoStatus.Successed)
            {
                //加速
                DoSpeedUpEffect();
            }
            buildingGridItem.owner.Close();
        });
    }

    private void OnBtnGemClick(AY_Button btn)
    {
        AudioHelper.PlaySound("button", string.Empty);
        // Reads the cost back from the label written by UpdateGemCost after stripping "x";
        // int.Parse throws a FormatException if the remaining text is not an integer.
        string cost = gemCostText.text.Replace("x", string.Empty).Trim();
        int   gem  = int.Parse(cost);
        // With enough gems they are spent and the speed-up applied before closing; otherwise the
        // shop dialog opens and the panel stays open.
        if (GoodsManager.gemCount >= gem)
        {
            GoodsManager.DecreaseGoods("gem", gem, GameItemSourceId.USE_GEM_4_SPEEDUP, curRecipeInfo.recipeId, null);
            DoSpeedUpEffect();
            buildingGridItem.owner.Close();
        }
        else
        {
            //弹出去付费
            AY_ViewManager.main.PopupDialogByDef("ShopDialog", null);
        }
    }

    /// <summary>
    /// Acts only on Building grids. It moves the timer to the full duration, buildTime while
    /// building or yieldTime * outputNum while Growing or CanCollect, which is the total
    /// UpdateState subtracts from, so the time left becomes 0. Other statuses are left unchanged.
    /// </summary>
    void DoSpeedUpEffect()
    {
        GridStatus state = gridItem.gridData.status;
        if (gridItem.gridInfo.type == GridType.Building)
        {
            
            if (state == GridStatus.isBuilding)
            {
                gridItem.gridData.timer = gridItem.gridInfo.buildTime;
            }
            else if (state == GridStatus.Growing || state == GridStatus.CanCollect)
            {
                int buildRepeat = gridItem.gridData.curRecipe.outputNum;
                float time        = gridItem.gridData.curRecipe.yieldTime * buildRepeat;
                gridItem.gridData.timer = time;
            }
        }
    }

    /// <summary>
    /// Both branches turn on progress polling; NotReady also hides the bar, while a ready video
    /// leaves the bar's visibility as it was.
    /// </summary>
    private void SetSpeedUpStage()
    {
        //播放完了，提示去播放下个
        if (videoState == RewardVideoState.NotReady)
        {
            watchAdsProgress.gameObject.SetActive(false);
            updateAdsProgress = true;
        }
        else
        {
            updateAdsProgress = true;
        }
    }

    #endregion
}
