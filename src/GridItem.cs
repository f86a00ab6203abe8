/*
 * Drives one placed map object on a scrolling UI grid. It follows the pointer while the object is
 * dragged, drops it onto an empty cell, merges it with or swaps it with another object, and shows
 * its production progress, particles and collect animations. Init binds the component to a
 * BaseGridData/BaseGridInfo pair and a MapViewController, and precomputes screen and world
 * offsets; LateUpdate does nothing until that has run. OnBeginDrag removes the object's footprint
 * from controller.mapMgr, and every branch of OnEndDrag puts a footprint back, whether by placing,
 * swapping or returning, or it destroys the object in a merge. The isDrag flag, originalPosition
 * and the controller reference carry state between these handlers.
 */
using System;
using RalbeVex.Public;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using SYVORIX.UIFrame;
using System.Collections.Generic;
using TMPro;
using Object = UnityEngine.Object;

public class GridItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler, IPointerUpHandler
{
    /// <summary>
    /// Tag passed to every GameDebug.Log call in this class.
    /// </summary>
    private const string GridItemLogTag = "gridui";
    /// <summary>
    /// Position restored by ReturnToOrig when a drop fails; it is refreshed at drag start and after
    /// each successful move, merge or swap.
    /// </summary>
    public Vector3 originalPosition;

    //原粒子效果
    public GameObject particle;

    /// <summary>
    /// Only ever switched on for an info named "bakery", through SetSmokeParticleState.
    /// </summary>
    public GameObject smokeParticle;

    //收获时的粒子效果
    public GameObject harvestparticle;

    /// <summary>
    /// Assigned in Init; MoveScrollRect scrolls it horizontally during a tutorial drag when the
    /// pointer nears a screen edge.
    /// </summary>
    [HideInInspector] public ScrollRect scrollRect;
    public Image ItemImage;
    public HorizontalProgressBar buildingProgressBar;
    public TextMeshProUGUI TimeTxt;
    /// <summary>
    /// Screen-space lift of the dragged object above the pointer. Init scales y by Screen.height /
    /// DefaultCanvasHeight in place, so with equal heights it stays 50.
    /// </summary>
    [HideInInspector] public Vector2 offset = new Vector2(0f, 50f); //逻辑偏移只能指上方
    /// <summary>
    /// Scaled the same way as offset in Init, then turned into the world-space rise used by the
    /// collect animation path.
    /// </summary>
    public Vector2 pathoffset = new Vector2(100f, 100f); //逻辑偏移只能指上方
    /// <summary>
    /// Vertical world distance from GetWorldOffset(pathoffset); raises the pause point and the path
    /// midpoint in DoCollectionAnim.
    /// </summary>
    [HideInInspector] public float pathWorldOffset;
    /// <summary>
    /// Offset in screen pixels (offset times the canvas scale factor). It is added to the mouse
    /// position while dragging and to the drop position in OnEndDrag, so the hit test matches what
    /// the user sees.
    /// </summary>
    [HideInInspector] public Vector2 worldOffset;
    private MapViewController controller;
    /// <summary>
    /// 目标
    /// </summary>
    public Transform target = null;
    /// <summary>
    /// 动画预制体
    /// </summary>
    public GameObject productAnimPrefab = null;
    private bool inited = false;
    /// <summary>
    /// 飞行时间
    /// </summary>
    public float flyTime = 0.625f;
    /// <summary>
    /// Half the map cell width, read in Init.
    /// </summary>
    private float offsetGridLen = 0f;
    /// <summary>
    /// Extra drop shift for 1x2 and 2x2 footprints. It is worldOffset.y times offsetGridLen /
    /// original offset.y; e.g. cellSize.x 100 gives offsetGridLen 50 and ratio 1, so it equals
    /// worldOffset.y.
    /// </summary>
    private float offsetworldRatio = 0f;

    public GridItem()
    {
    }

    /// <summary>
    /// Runs after all Update calls each frame. While dragging, it pins the object under the
    /// pointer; then it refreshes the timer, progress bar and product tip for buildings and
    /// animals.
    /// </summary>
    public void LateUpdate()
    {

        // gridData and gridInfo are null until Init, so nothing below may run before it.
        if (!this.inited)
        {
            return;
        }


		if (this.isDrag)
		{
			Vector3 vector;
			// The projection fails when the raised pointer cannot be mapped onto the parent rect's
			// plane; the object then keeps last frame's position.
			if (RectTransformUtility.ScreenPointToWorldPointInRectangle(base.transform.parent as RectTransform, (Vector2)Input.mousePosition + this.worldOffset, Camera.main, out vector))
			{
				this.transform.position = vector;
			}

            // Edge scrolling happens only when newPlayerState is "1". Within getLimitX of the left
            // edge a negative distance is passed, near the right edge a positive one. E.g. a width
            // of 1000 gives a limit of 100, and mouse x 40 passes -60.
            if (MonoSingleton<GameManager>.Instance.newPlayerState == "1") {
                if (UnityEngine.Input.mousePosition.x < getLimitX()) {
                    var distance = UnityEngine.Input.mousePosition.x - getLimitX();
                    MoveScrollRect(distance);
                }   else if (UnityEngine.Input.mousePosition.x > UnityEngine.Screen.width - getLimitX()){
                    MoveScrollRect(UnityEngine.Input.mousePosition.x - UnityEngine.Screen.width + getLimitX());
                }
               
            }
		}
        if (gridInfo.type == GridType.Building || gridInfo.type == GridType.Animal)
        {
            if (this.gridData.status == GridStatus.CanCollect || this.gridData.status == GridStatus.Growing)
            {
                this.buildingProgressBar.gameObject.SetActive(true);

                // Both casts are tried; a building's data matches the first, an animal's the
                // second.
                BuildingGridData buildingGridData = this.gridData as BuildingGridData;
                if (buildingGridData != null)
                {
                    // Returning here also skips the productTip update for this frame, leaving it
                    // as it was.
                    if (buildingGridData.curRecipe == null)
                    {
                        return;
                    }
                    // Total time is one yield times the batch size, and progress equals timer /
                    // total. E.g. yieldTime 30 and outputNum 4 give 120; a timer of 45 shows 75
                    // left and progress 0.375.
                    int outputNum = buildingGridData.curRecipe.outputNum;
                    float totalTime = buildingGridData.curRecipe.yieldTime * outputNum;
                    float restTime = totalTime - buildingGridData.timer;
                    this.TimeTxt.text = CommonUtils.GetTimeText(restTime);
                    this.buildingProgressBar.SetProgress((totalTime - restTime) / totalTime);

                    this.buildTimeText.gameObject.SetActive(false);
                }

                AnimalGridData animalGridData = this.gridData as AnimalGridData;
                if (animalGridData != null)
                {
                    if (animalGridData.curRecipe == null)
                    {
                        return;
                    }
                    // Animals fill up to the storage capacity of their current level, so
                    // storageCapcity must have an entry for every level.
                    int level = this.gridData.level;
                    int capacity = this.gridInfo.storageCapcity[level];
                    float totalTime = animalGridData.curRecipe.yieldTime * capacity;
                    float restTime = totalTime - animalGridData.timer;
                    this.TimeTxt.text = CommonUtils.GetTimeText(restTime);
                    this.buildingProgressBar.SetProgress((totalTime - restTime) / totalTime);

                    this.buildTimeText.gameObject.SetActive(false);
                }
            }
            else if (this.gridData.status == GridStatus.isBuilding)
            {
                this.buildTimeText.gameObject.SetActive(true);
                float restTime = this.gridInfo.buildTime - gridData.timer;
                this.buildTimeText.text = CommonUtils.GetTimeText(restTime);
                this.buildingProgressBar.gameObject.SetActive(false);
            }
            else
            {
                this.buildTimeText.gameObject.SetActive(false);
                this.buildingProgressBar.gameObject.SetActive(false);
            }

            // The tip shows whenever any product is waiting, whatever the status.
            productTip.gameObject.SetActive(gridData.curAmount > 0);
        }
        else
        {
            productTip.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Converts a pixel distance into a normalized scroll step by dividing by k, then clamps it to
    /// 0..1. E.g. -60 with k 5000 moves -0.012 per frame. The guards skip the step when the view is
    /// already at the edge it would move toward.
    /// </summary>
    private void MoveScrollRect(float x)
    {
	    var pos = scrollRect.horizontalNormalizedPosition;
	    if (pos > 0f && x < 0) {
		    var posx = pos + x / k;
		    scrollRect.horizontalNormalizedPosition = Mathf.Clamp01(posx);
	    } else if (pos < 1f && x > 0) {
            var posx = pos + x / k;
            scrollRect.horizontalNormalizedPosition = Mathf.Clamp01(posx);
        }
    }


    /// <summary>
    /// Maps a screen-space distance to world space by projecting both the screen origin and the
    /// distance point onto animLayer and subtracting the two results.
    /// </summary>
    private Vector2 GetWorldOffset(Vector2 screenDisTance)
    {
        Vector3 zeroPoint;
        RectTransformUtility.ScreenPointToWorldPointInRectangle(controller.animLayer, new Vector2(0f, 0f), Camera.main, out zeroPoint);

        Vector3 endPoint;
        RectTransformUtility.ScreenPointToWorldPointInRectangle(controller.animLayer, screenDisTance, Camera.main, out endPoint);

        return endPoint - zeroPoint;
    }

    /// <summary>
    /// The result is localDis multiplied by the root canvas scaleFactor, turning canvas units into
    /// screen pixels.
    /// </summary>
    private Vector2 GetLocalDistanceToScreenDis(Vector2 localDis)
    {
        float zeroPoint = Camera.main.ScreenToWorldPoint(new Vector2(0, 0)).x;
        float endPoint = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height)).x;

        return localDis * AY_Utils.GetCanvasRoot().scaleFactor;
    }

    /// <summary>
    /// Binds data, info, scroll view and controller, then derives the offsets. offset and
    /// pathoffset are multiplied in place, so a second call would scale them again. inited is set
    /// last, so LateUpdate stays idle until everything below is ready.
    /// </summary>
    public void Init(BaseGridData baseGridData, BaseGridInfo baseGridInfo, Vector2 localPos, ScrollRect scrollRect,
                     MapViewController controller, Vector2 gridSize, bool setStatusOnInit = false)
    {
        GameDebug.Log(GridItemLogTag, "InitGridItem");
        originalPosition = localPos;
        gridData = baseGridData;
        gridInfo = baseGridInfo;
        this.scrollRect = scrollRect;
        // Back-reference so code holding only the data can reach this view.
        baseGridData.gridItem = this;
        this.controller = controller;


     
        offsetGridLen = GameManager.Instance.infoMgr.mapInfo.cellSize.x / 2f;

        // Ratio is taken before offset is rescaled, so it uses the inspector value of y.
        float ratio = this.offsetGridLen / this.offset.y;
        this.offset = Vector2.Scale(this.offset, new Vector2(1f, (float)Screen.height / GameConst.DefaultCanvasHeight));
        this.worldOffset = this.GetLocalDistanceToScreenDis(this.offset);
        this.offsetworldRatio = this.worldOffset.y * ratio;

        this.pathoffset = Vector2.Scale(this.pathoffset, new Vector2(1f, (float)Screen.height / GameConst.DefaultCanvasHeight));
        this.pathWorldOffset = this.GetWorldOffset(this.pathoffset).y;
        // Collected products fly to the storage button.
        this.target = controller.storageBtn.transform;

        // For newly placed objects: infos that build immediately start as None, all others start
        // as isBuilding.
        if(setStatusOnInit)
        {

            if(baseGridInfo.IsBuildImmedially())
                baseGridData.status = GridStatus.None;
            else
                baseGridData.status = GridStatus.isBuilding;
        }

        // Shows the output product icon of the current recipe, if there is one.
        if (gridData.curRecipe != null) {
	        var resId = MonoSingleton<GameManager>.Instance.infoMgr.GetProductInfo(gridData.curRecipe.outputId).ResourcesID;
            productImg.sprite = ResourcesManager.Instance.GetResourceSpr(resId);
        }

        // SetStatus sets particles and the pulse tween; SetArtDataInit then picks the sprite.
        SetStatus(baseGridData.status);
        SetArtDataInit(baseGridData);

        inited = true;
    }

   

    /// <summary>
    /// Picks the sprite index from resIds by level. A level-0 plant shows the last entry while
    /// double seeds are on or timed, Seed and Leaf types show entry 0, and undefined plants use the
    /// undefined single or double sprite instead.
    /// </summary>
    private void SetArtDataInit(BaseGridData baseGridData)
    {
        var gridInfo=controller.infoMgr.GetGridInfo(baseGridData.IdNum);
        var playerData = controller.playerDataMgr.playerData;
        int level = baseGridData.level;
        if (level == 0 && gridInfo.type == GridType.Plant)
        {
            if (playerData.doubleSeedsEnabled || playerData.doubleSeedsTimer > 0f) {
                // E.g. resIds of length 3 selects index 2.
                level = Mathf.Max(0, gridInfo.resIds.Length - 1);
            }
        }   else if (gridInfo.type == GridType.Seed || gridInfo.type == GridType.Leaf) {
            level = 0;
        } 
		var resId=gridInfo.resIds[level];
        // Plant data is cast to PlantGridData here; the flag decides whether the placeholder
        // sprite is shown.
        if (gridInfo.type == GridType.Plant && (baseGridData as PlantGridData).undefined)
        {
            resId = controller.infoMgr.initInfo.undefineSingle;
            if (playerData.doubleSeedsEnabled || playerData.doubleSeedsTimer > 0f) {
                resId = controller.infoMgr.initInfo.undefineDouble;
            }
        }
        var spr = ResourcesManager.Instance.GetResourceSpr(resId);
        SetArtData(spr);

        if (gridInfo.resIds == null)
        {
            GameDebug.LogError("error", "resId is Null");
            return;
        }
    }

    /// <summary>
    /// SetNativeSize resizes the image rect to the sprite's pixel size, so each level's art keeps
    /// its own dimensions.
    /// </summary>
    public void SetArtData(Sprite spr)
    {
        ItemImage.sprite = spr;
        ItemImage.SetNativeSize();
    }

    public Vector3 GetItemImgPos()
    {
        return ItemImage.transform.position;
    }

    /// <summary>
    /// Starts a drag unless the tutorial is in state 0. It must free this object's cells in mapMgr
    /// so its own footprint counts as free when the drop is tested. Every OnEndDrag path either
    /// re-adds cells or removes the data.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
	    if (NewPlayerDialogController.sInstance != null && NewPlayerDialogController.sInstance.NowState == 0) {
		    return;
	    }

        controller.curSelectGridItem = this;
        OrderPanel orderPanel = MonoSingleton<MapViewController>.Instance.orderPanel;
        orderPanel.HideTip();

        harvestparticle.SetActive(false);

        isDrag = true;
        // The raycast in OnEndDrag must hit what lies under the object, not the object itself;
        // this is turned back on when the drag ends.
        GetComponent<Image>().raycastTarget = false;
        PlayDragBeginSound();
        originalPosition = transform.localPosition;
        controller.mapMgr.RemovePos(gridData.gridPosition, gridInfo.gridSize);
        // Drawn above all siblings while dragged; the proper depth is restored on drop.
        gameObject.transform.SetAsLastSibling();
        controller.SetDarkByItem(this);
        GameDebug.Log(GridItemLogTag, "抬起 " + transform.name);
    }

    /// <summary>
    /// Picks the pickup clip by type and the configured default cow, chicken, bakery and juice ids;
    /// anything else plays "plantmove".
    /// </summary>
    void PlayDragBeginSound(){
        var initinfo= MonoSingleton<GameManager>.Instance.infoMgr.initInfo;
        if(gridInfo.type == GridType.Animal){
            if(gridInfo.Id == initinfo.defaultCowId){
                AudioHelper.PlaySound("cowmove");
            }else if(gridInfo.Id == initinfo.defaultChickId){
                AudioHelper.PlaySound("chickenmove");
            }else{
                 AudioHelper.PlaySound("plantmove");
            }
        }else if(gridInfo.type == GridType.Building){
            if(gridInfo.Id == initinfo.defaultBakeryId){
                 AudioHelper.PlaySound("bakerymove");
            }else if(gridInfo.Id == initinfo.defaultJuiceId){
                 AudioHelper.PlaySound("juicemove");
            }else{
                 AudioHelper.PlaySound("plantmove");
            }
        }else{
            AudioHelper.PlaySound("plantmove");
        }
    }

    /// <summary>
    /// Animals other than the default cow and chicken play nothing. Other types pick a clip by
    /// footprint (1x1, 1x2, 2x2), and any other size is silent.
    /// </summary>
    void PlayDragEndSound(){
         var initinfo= MonoSingleton<GameManager>.Instance.infoMgr.initInfo;
         if(gridInfo.type == GridType.Animal){
            if(gridInfo.Id == initinfo.defaultCowId){
                 AudioHelper.PlaySound("cowputdown");
            }else if(gridInfo.Id == initinfo.defaultChickId){
                 AudioHelper.PlaySound("chickenputdown");
            }
         }else{
            if (gridInfo.gridSize.X == 1 && gridInfo.gridSize.Y == 1) {
                AudioHelper.PlaySound("putdown/1");
            }
            if (gridInfo.gridSize.X == 1 && gridInfo.gridSize.Y == 2) {
                AudioHelper.PlaySound("putdown/2");
            }
            if (gridInfo.gridSize.X == 2 && gridInfo.gridSize.Y == 2) {
                AudioHelper.PlaySound("putdown/3");
            }
         }
       
       
    }

    /// <summary>
    /// Euclidean distance between two points, the same value as Vector2.Distance.
    /// </summary>
    private float MakeLength(Vector2 begin, Vector2 end)
    {
        return Mathf.Sqrt(Mathf.Pow(begin.x - end.x, 2) + Mathf.Pow(begin.y - end.y, 2));
    }

    /// <summary>
    /// Movement is done in LateUpdate. Unity delivers begin- and end-drag events only to objects
    /// that implement IDragHandler, so this handler has to exist.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
    }

    /// <summary>
    /// Integer division before conversion to float; e.g. a width of 1085 gives 108.
    /// </summary>
    public float getLimitX() {
        return Screen.width / 10;
    }

    /// <summary>
    /// Puts the object back where it started, re-registers its footprint at the unchanged
    /// gridPosition and restores its depth order.
    /// </summary>
    private void ReturnToOrig()
    {
        transform.localPosition = originalPosition;
        controller.mapMgr.AddCoorPos(gridData.gridPosition, gridData.IdNum, gridInfo.gridSize);
        var properIdx = controller.GetCurProperIdx(gridData.gridPosition);
        transform.SetSiblingIndex(properIdx);
    }

    /// <summary>
    /// The isDrag guard turns away end events for drags that OnBeginDrag refused. A null eventData
    /// cancels the drag and simply returns the object.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (!isDrag)
        {
            return;
        }

        isDrag = false;
        PlayDragEndSound();
        controller.SetBrightByItem();
        controller.curSelectGridItem = null;
        if (eventData == null)
        {
            ReturnToOrig();
            Debug.Log("ReturnToOrig");
            Debug.Log(isDrag);
            GetComponent<Image>().raycastTarget = true;
            return;
        }
        GameObject go = null;
        //扫描typeof(MapItem)
        GraphicRaycaster ray = GetComponentInParent<Canvas>().GetComponent<GraphicRaycaster>();
        if (NewPlayerDialogController.sInstance != null && NewPlayerDialogController.sInstance.NowState == 1) {
            ray = GetComponentInParent<Canvas>().GetComponent<GraphicRaycaster>();
        }

        // The drop point gets the same lift as the drag, so the hit test lands under the object's
        // image. Larger footprints shift down, and 2x2 also left, by offsetworldRatio. E.g.
        // worldOffset (0,50) with ratio 50 gives a 2x2 shift of (-50,0).
        if (gridInfo.gridSize == IntVector2.one){
            eventData.position = eventData.position + worldOffset;
        }else if (gridInfo.gridSize.X == 1 && gridInfo.gridSize.Y == 2){
		   eventData.position = eventData.position + worldOffset + new Vector2(0f, -offsetworldRatio);
        }else if (gridInfo.gridSize.X == 2 && gridInfo.gridSize.Y == 2){
			eventData.position = eventData.position + worldOffset + new Vector2(-offsetworldRatio, -offsetworldRatio);

        }

        List<RaycastResult> result = new List<RaycastResult>();
        // GraphicRaycaster sorts results by depth, so the first result is the topmost graphic.
        ray.Raycast(eventData, result);

        if (result.Count > 0)
        {
            go = result[0].gameObject;
            GameDebug.Log(GridItemLogTag, "curEnter = " + go);
        }
        else
        {
            ReturnToOrig();
            GetComponent<Image>().raycastTarget = true;
            GameDebug.Log(GridItemLogTag, "result is Null, rayGo: " + ray.gameObject.name);
            return;
        }

        if (go == null)
        {
            ReturnToOrig();
        }
        else if (go.name.Contains("MapItem"))
        {
            // While the tutorial controller exists, moving onto empty cells is refused.
            if (NewPlayerDialogController.sInstance != null){
                GetComponent<Image>().raycastTarget = true;
                ReturnToOrig();
                return;
            }
            MapItem mapItem = go.transform.GetComponent<MapItem>();
            GameDebug.Log(GridItemLogTag, "移动至地图空格上.");
            // The cell test uses the whole footprint from mapPos; the old cells are free at this
            // point, so a move that overlaps the old spot is allowed.
            if (controller.mapMgr.IsAvailable(mapItem.mapPos, gridInfo.gridSize))
            {
                GameDebug.Log(GridItemLogTag,
                              string.Format("移动至地图空格上的可用位置.坐标系坐标:{0},大小:{1}", mapItem.coorPos, gridInfo.gridSize));
                IntVector2 newPos = mapItem.coorPos;
                var orig = transform.position;

                transform.localPosition = controller.GetPosition(newPos, gridInfo.gridSize);

                // The return point becomes the target cell's local position.
                originalPosition = go.transform.localPosition;
                transform.name = "GridItem " + newPos.X + "," + newPos.Y;
                gridData.gridPosition = newPos;
                controller.mapMgr.AddCoorPos(newPos, gridData.IdNum, gridInfo.gridSize);
            }
            else
            {

                //移动至地图空格上但不可用
                GameDebug.Log(GridItemLogTag,
                               string.Format("移动至地图空格上但不可用 .坐标系坐标:{0},大小:{1}", mapItem.coorPos, gridInfo.gridSize));
                transform.localPosition = originalPosition;
                controller.mapMgr.AddCoorPos(gridData.gridPosition, gridData.IdNum, gridInfo.gridSize);
            }

            // Placed one past the index the controller computes for this grid position, keeping
            // draw order consistent with map depth.
            var otherSiblingIdx = controller.GetCurProperIdx(gridData.gridPosition);
            GameDebug.Log(GridItemLogTag,
                          string.Format("thisGridItem.transform.SetSiblingIndex(otherSiblingIdx); From{0} To=>{1}", transform.GetSiblingIndex(), otherSiblingIdx + 1));
            transform.SetSiblingIndex(otherSiblingIdx + 1);

        }
        else if (go.name.Contains("GridItem"))
        {
            GameDebug.Log(GridItemLogTag, "移动到植物上");
            GridItem otherGridItem = go.transform.GetComponent<GridItem>();
            BaseGridData otherGridData = otherGridItem.gridData;
            BaseGridInfo otherGridInfo = otherGridItem.gridInfo;

            // Both objects harvest first, so stored output is collected before this object and its
            // data are removed. Destroy is deferred to the end of the frame, so the rest of the
            // method still runs on this object.
            if (CanMerge(otherGridItem))
            {
                otherGridItem.DoHarvest();
                this.DoHarvest();


                var pos = go.transform.position;
                transform.position = pos;
                originalPosition = transform.position;
                controller.playerDataMgr.playerData.gridDatas.Remove(gridData);
                Destroy(gameObject);


                // The target gains one level. Leaf and Seed objects are then turned into a
                // different kind by ChangeGridItemData.
                otherGridData.level++;
                if (otherGridItem.gridInfo.type == GridType.Leaf
                    || otherGridItem.gridInfo.type == GridType.Seed)
                {
                    ChangeGridItemData(otherGridItem);

                }

                // Pop effect: scale to 1.3 over 0.12 s, then back, using two yoyo loops.
                otherGridItem.transform.DOScale(1.3f, 0.12f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.OutQuad);
                var zSiblingIdx = controller.GetCurProperIdx(otherGridData.gridPosition);
                // Clamped so that index minus one is never negative.
                if (zSiblingIdx < 1){
                    zSiblingIdx = 1;
                }
                otherGridItem.transform.SetSiblingIndex(zSiblingIdx-1);

                // A merge in tutorial state 1 completes tutorial step 2.
                if (NewPlayerDialogController.sInstance != null && NewPlayerDialogController.sInstance.NowState == 1) {
                    NewPlayerDialogController.sInstance.MakeOverStep(2);
                }
            }
            else if (otherGridItem.gameObject != gameObject && gridInfo.gridSize == otherGridInfo.gridSize)
            {
                // Swap path: both objects have the same footprint and cannot merge. The dialog
                // appears only when CanShowDlg finds an identical building or animal pair that
                // CanMerge rejected.
                if(CanShowDlg(otherGridItem)){
                    AY_ViewManager.main.PopupDialogByDef("InfomationDialog", "cantmerge");
                }
                var temp = go.transform.position;
                // The other object takes this object's old spot and this object takes the other's.
                // The swap below relies on this object's footprint being re-added first at its old
                // position.
                go.transform.localPosition = originalPosition;
                transform.position = temp;

                originalPosition = transform.position;
                controller.mapMgr.AddCoorPos(gridData.gridPosition, gridData.IdNum, gridInfo.gridSize);

                var tempPos = otherGridData.gridPosition;
                otherGridData.gridPosition = gridData.gridPosition;
                gridData.gridPosition = tempPos;
                transform.name = "GridItem " + gridData.gridPosition.X + "," + gridData.gridPosition.Y;
                otherGridItem.transform.name = "GridItem " + otherGridData.gridPosition.X + "," + otherGridData.gridPosition.Y;
                // gridPositions are already exchanged here, so mapMgr swaps the two registered
                // footprints to match; SortChilds then restores depth order.
                controller.mapMgr.SwapPos(gridData.gridPosition, otherGridData.gridPosition, gridInfo.gridSize);

                controller.SortChilds();
            }
            else
            {
                //交换最左端都无法交换几种情况
                ReturnToOrig();
            }
        }
        else
        {
            ReturnToOrig();
        }

        controller.mapMgr.PrintConsoleMap();

        if (this != null)
        {
            GetComponent<Image>().raycastTarget = true;
        }
    }

    /// <summary>
    /// True only for a building or animal pair with the same type, id and level, where the objects
    /// differ and the level is above 0 and below maxLevel. It is checked only after CanMerge
    /// failed, so it marks a refusal by CanDoMerge.
    /// </summary>
    private bool CanShowDlg(GridItem otherGridItem){
        BaseGridData otherGridData = otherGridItem.gridData;
        BaseGridInfo otherGridInfo = otherGridItem.gridInfo;
        if (otherGridInfo.type != gridInfo.type){
            return false;
        }
        if (otherGridItem.gameObject == gameObject){
            return false;
        }
        if (otherGridData.IdNum != gridData.IdNum){
            return false;
        }
        if (otherGridData.level != gridData.level){
            return false;
        }
        if (gridData.level == gridInfo.maxLevel){
            return false;
        }
        if (gridData.level == 0){
            return false;
        }
        if (otherGridInfo.type == GridType.Building || otherGridInfo.type == GridType.Animal){
            return true;
        }
        return false;
    }

    /// <summary>
    /// A merge needs: same type and IdNum, different objects, equal levels below maxLevel, and
    /// CanDoMerge on both data. After that Decorate returns false and every other type returns
    /// true.
    /// </summary>
    public bool CanMerge(GridItem otherGridItem)
    {
        BaseGridData otherGridData = otherGridItem.gridData;
        BaseGridInfo otherGridInfo = otherGridItem.gridInfo;
        if (otherGridInfo.type != gridInfo.type)
        {
            return false;
        }
        if (otherGridItem.gameObject == gameObject)
        {
            return false;
        }
        if (otherGridData.IdNum != gridData.IdNum)
        {
            return false;
        }
        if (otherGridData.level != gridData.level)
        {
            return false;
        }
        if (gridData.level == gridInfo.maxLevel)
        {
            return false;
        }
        if (otherGridData.CanDoMerge() == false)
        {
            return false;
        }
        if (gridData.CanDoMerge() == false)
        {
            return false;
        }
        if (otherGridInfo.type == GridType.Building || otherGridInfo.type == GridType.Animal)
        {
            if (otherGridData.CanDoMerge() && gridData.CanDoMerge())
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        if (otherGridInfo.type == GridType.Leaf || otherGridInfo.type == GridType.Seed)
        {
            return true;
        }

        if (otherGridInfo.type == GridType.Decorate)
        {
            return false;
        }
        return true;
    }


    /// <summary>
    /// Leaf becomes the default seed at level 0 with status None, reusing the same data object.
    /// Seed becomes an unlocked plant one row tall: at or below safeOrderLimitLevel the first after
    /// SortWithCurPlantsInGrid, above it a random one. New PlantGridData replaces the old entry in
    /// gridDatas.
    /// </summary>
    private void ChangeGridItemData(GridItem otherGridItem)
    {
        if (otherGridItem.gridInfo.type == GridType.Leaf)
        {
            int gridLeafDataId = controller.infoMgr.initInfo.defaultSeedId;
            BaseGridInfo newInfo = controller.infoMgr.GetGridInfo(gridLeafDataId);
            otherGridItem.gridInfo = newInfo;
            BaseGridData gridData = otherGridItem.gridData;
            gridData.IdNum = gridLeafDataId;
            gridData.startTime = GameManager.GetCurTime();
            gridData.status = GridStatus.None;
            gridData.level = 0;
            
            otherGridItem.SetArtData((ResourcesManager.Instance.GetResourceSpr(newInfo.resIds[0])));
        }
        else if (otherGridItem.gridInfo.type == GridType.Seed)
        {
            List<BaseGridInfo> plantList = controller.infoMgr.GetPlantInfoList();
            List<BaseGridInfo> singleList = plantList.FindAll(p => p.gridSize.Y == 1 && p.unlockLevel <= controller.playerDataMgr.playerData.level && p.type == GridType.Plant);
            BaseGridInfo newInfo = null;

            int safeLevel = MonoSingleton<GameManager>.Instance.infoMgr.initInfo.safeOrderLimitLevel;
            int playerLevel = MonoSingleton<GameManager>.Instance.playerDataMgr.GetPlayerLevel();
            if (playerLevel <= safeLevel)
            {
                singleList = MonoSingleton<GameManager>.Instance.playerDataMgr.SortWithCurPlantsInGrid(singleList);
                // Both branches assume at least one plant qualifies; Random.Range with ints
                // excludes its upper bound.
                newInfo = singleList[0];
            }
            else
            {
                newInfo = singleList[UnityEngine.Random.Range(0, singleList.Count)];
            }


            otherGridItem.gridInfo = newInfo;

            BaseGridData plantGridData = CreateNewPlantData(newInfo, otherGridItem.gridData);
            controller.playerDataMgr.playerData.gridDatas.Remove(otherGridItem.gridData);
            controller.playerDataMgr.playerData.gridDatas.Add(plantGridData);
            otherGridItem.gridData = plantGridData;
            // The new plant starts building and shows the undefined sprite until its art is set
            // elsewhere.
            otherGridItem.gridData.status = GridStatus.isBuilding;
            otherGridItem.gridData.gridItem = otherGridItem;
            int resId = controller.infoMgr.initInfo.undefineSingle;
            if (controller.playerDataMgr.playerData.doubleSeedsEnabled || controller.playerDataMgr.playerData.doubleSeedsTimer > 0f){
                resId = controller.infoMgr.initInfo.undefineDouble;
            }

            otherGridItem.SetArtData(ResourcesManager.Instance.GetResourceSpr(resId));
        }

    }

    /// <summary>
    /// New plant data at level 0 on the same grid position, stamped with the current time; the
    /// trailing arguments pass true and CanUpgradeToLevel2.
    /// </summary>
    private BaseGridData CreateNewPlantData(BaseGridInfo newInfo, BaseGridData otherGridData)
    {
       return new PlantGridData(newInfo.Id, 0, otherGridData.gridPosition, GameManager.GetCurTime(), true,
                                                           MonoSingleton<GameManager>.Instance.playerDataMgr.playerData.CanUpgradeToLevel2());
    }

    /// <summary>
    /// Tutorial state 1 skips harvesting entirely, including during merges. The particle plays only
    /// for plants that hold stock; the data performs the harvest itself.
    /// </summary>
    public void DoHarvest()
    {
        if (NewPlayerDialogController.sInstance != null && NewPlayerDialogController.sInstance.NowState == 1) {
            return;
        }
        if (this.gridData.curAmount>0 && this.gridInfo.type == GridType.Plant)
        {
            StartCoroutine(PlayHarvestParticle());
        }
        this.gridData.DoHarvest();

    }

   /// <summary>
   /// Shows the harvest particle for one second.
   /// </summary>
   private IEnumerator PlayHarvestParticle()
    {
        harvestparticle.SetActive(true);
      
        yield return new WaitForSeconds(1);
        harvestparticle.SetActive(false);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
    }


    /// <summary>
    /// True only for an object named "Viewport".
    /// </summary>
    private bool EnterItemGrid(GameObject go)
    {
        if (go == null)
        {
            return false;
        }
        return go.name == "Viewport";
    }


    #region 表现相关

    public bool needScroll { get; set; }

    /// <summary>
    /// Maps status to effects. isBuilding and Full start the pulse tween; Growing, CanCollect and
    /// None stop it. Particles show for CanCollect and Full; smoke is requested for Growing and
    /// CanCollect.
    /// </summary>
    public void SetStatus(GridStatus status)
    {
        GameDebug.Log(GridItemLogTag, "UI: setStatus " + status);

        switch (status)
        {
            case GridStatus.isBuilding:
               
                SetParticleState(false);
                SetSmokeParticleState(false);
                DoScaleAnim();
                break;
            case GridStatus.Growing:
                CancelScaleAnim();
                SetParticleState(false);
                SetSmokeParticleState(true);
                break;
            case GridStatus.CanCollect:
                CancelScaleAnim();
                SetParticleState(true);
                 SetSmokeParticleState(true);
                break;

            case GridStatus.Full:
                SetParticleState(true);
                SetSmokeParticleState(false);
                DoScaleAnim();
                break;
            case GridStatus.None:
                CancelScaleAnim();
                SetParticleState(false);
                SetSmokeParticleState(false);
                break;
        }
    }

    private void SetSmokeParticleState(bool value)
    {
        // Smoke is limited to the info named "bakery"; every other object stays smoke-free.
        if (value && gridInfo.name == "bakery")
        {
            smokeParticle.SetActive(true);
        }
        else
        {
            smokeParticle.SetActive(false);
        }
    }

    private void SetParticleState(bool value)
    {
        particle.SetActive(value);

    }
    /// <summary>
    /// Kill(false) stops the tween without jumping to its end value, so both scales are reset to 1
    /// by hand.
    /// </summary>
    private void CancelScaleAnim()
    {
        if (tween != null)
        {
            tween.Kill(false);
        }
        ItemImage.transform.localScale = Vector2.one;
        productTip.transform.localScale = Vector2.one;
    }



    /// <summary>
    /// Resets first so tweens never stack. From() starts at 0.95 and runs to the current scale of
    /// 1, looping forever as a yoyo. Buildings and animals pulse the product tip; all others pulse
    /// the main image.
    /// </summary>
    private void DoScaleAnim()
    {
        CancelScaleAnim();
        if(gridInfo.type != GridType.Building
        && gridInfo.type != GridType.Animal){
            tween = ItemImage.transform.DOScale(0.95f, 0.5f).SetLoops(-1, LoopType.Yoyo).From();
            } else {
             tween = productTip.transform.DOScale(0.95f, 0.5f).SetLoops(-1, LoopType.Yoyo).From();
            }
    }
    #endregion

    #region

    /// <summary>
    /// The first time curLevel passes the recorded maximum for this id, it records the new maximum
    /// and shows the upgrade dialog. Otherwise it plays "level/" + (curLevel-1); e.g. level 3 plays
    /// "level/2". resIds must have an entry at curLevel.
    /// </summary>
    public void DoLevelUp(int curLevel)
    {
        GameDebug.Log(GridItemLogTag, string.Format("设置建筑id:{0}等级: {2},图片为: {1}", gridInfo.Id, (gridInfo.resIds != null ? gridInfo.resIds[curLevel].ToString() : "Null"), curLevel));
        var playerDataMgr = MonoSingleton<GameManager>.Instance.playerDataMgr;
        var oldMaxLevel = playerDataMgr.GetMaxLevel(gridData.IdNum);
        if (curLevel > oldMaxLevel) {
            playerDataMgr.SetMaxLevel(gridData.IdNum, curLevel);
            AudioHelper.PlaySound("itemupgrade");
            AY_ViewManager.main.PopupDialogByDef("ItemUpgradeDialog", this);
        } else {
            AudioHelper.PlaySound("level/" + (curLevel-1));
        }

        var spr=ResourcesManager.Instance.GetResourceSpr(gridInfo.resIds[curLevel]);
       
        SetArtData(spr);
    }

    #endregion

    #region
    /// <summary>
    /// Called when construction ends: pops the object, records a new maximum level silently and
    /// sets the sprite for curLevel.
    /// </summary>
    public void DoBuildCmpl(int curLevel)
    {
        GameDebug.Log(GridItemLogTag, string.Format("设置建筑id:{0}等级: {2},图片为: {1}", gridInfo.Id, (gridInfo.resIds != null ? gridInfo.resIds[curLevel].ToString() : "Null"), curLevel));
        if (gridInfo.resIds == null)
        {
            GameDebug.LogError("error", "resId is Null");
            return;
        }

        transform.DOScale(1.3f, 0.12f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.OutQuad);

        var playerDataMgr = MonoSingleton<GameManager>.Instance.playerDataMgr;
        var oldMaxLevel = playerDataMgr.GetMaxLevel(gridData.IdNum);
        if (curLevel > oldMaxLevel) {
            playerDataMgr.SetMaxLevel(gridData.IdNum, curLevel);
        }

        var spr=ResourcesManager.Instance.GetResourceSpr(gridInfo.resIds[curLevel]);
       
        SetArtData(spr);
    }

    #endregion

   
   #region 操作按钮回调相关

    /// <summary>
    /// Clicks are ignored whenever the tutorial controller exists. The dialog is chosen by type,
    /// with the simple dialog for Seed, Leaf, Decorate and any other type.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
	    if (NewPlayerDialogController.sInstance != null) {
		    return;
	    }
        AudioHelper.PlaySound("button");
        OrderPanel orderPanel = MonoSingleton<MapViewController>.Instance.orderPanel;
        orderPanel.HideTip();
	    string clickDlg = "SimpleGridDataInfoDialog";
	    if (gridInfo.type == GridType.Animal) {
		    clickDlg = "AnimalGridDataInfoDialog";
	    } else if (gridInfo.type == GridType.Building) {
		    clickDlg = "BuildingGridDataInfoDialog";
	    } else if (gridInfo.type == GridType.Plant) {
		    clickDlg = "PlantGridDataInfoDialog";
	    }
	    AY_ViewManager.main.PopupDialog(clickDlg, AY_EffectType.None, this);
    }


    /// <summary>
    /// Any pointer release on this object cancels the controller's tap-to-buy.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        controller.CancelTapBuy();
    }
    #endregion
   

    #region 动画
    /// <summary>
    /// Spawns GetAnimCount sprites on animLayer at this object. Each waits i * animInterval, rises
    /// by pathWorldOffset in 0.1 s, then follows a Catmull-Rom curve through a raised midpoint to
    /// target over flyTime and is recycled. Fade and scale start at once, without the delay.
    /// </summary>
    public void DoCollectionAnim(int canCollect, RecipeInfo recipe)
    {
        GameDebug.Log(GridItemLogTag, string.Format("调用动画增加 {0} 个 [id]:{1}.", canCollect, recipe.outputId));
        int animCount = GetAnimCount(canCollect);

        var resId = controller.infoMgr.GetProductResIdByRecipeInfo(recipe);
        var spr = ResourcesManager.Instance.GetResourceSpr(resId);
        float delayStride = 0;
        for (int i = 0; i < animCount; i++)
        {
            GameObject animGo = CommonUtils.CreateObject(productAnimPrefab, controller.animLayer);
            animGo.transform.position = transform.position;
            animGo.GetComponent<ProductAnimItem>().Init(spr);
            delayStride = i * animInterval;

            if (gridInfo.type == GridType.Plant) {
                AudioHelper.PlaySound("harvestplant");
            } else {
                AudioHelper.PlaySound("harvest");
            }

            Vector3 pausePos = transform.position + new Vector3(0,pathWorldOffset,0);

            animGo.transform.DOMove(pausePos, 0.1f).SetDelay(delayStride).OnComplete(() =>
            {

                animGo.transform.DOPath(new[] { pausePos, ((pausePos+target.position)/2f )+ new Vector3(0,pathWorldOffset,0),target.position }, 
                flyTime, PathType.CatmullRom, PathMode.TopDown2D, resolution: 10).SetEase(Ease.OutQuad).OnComplete(() =>
                {
                    GameObjectManager.sInstance.Recycle(animGo);
                });
            });

            animGo.GetComponent<Image>().DOFade(0.6f, flyTime);
            animGo.transform.DOScale(endScale, flyTime).SetEase(Ease.OutBack);
        }
    }

    /// <summary>
    /// Pixels per full scroll width in MoveScrollRect.
    /// </summary>
    public float k = 5000;

    /// <summary>
    /// 格子产出物资最大动画数
    /// </summary>
    public int maxAnimCount = 10;

    /// <summary>
    /// 飞行动画间隔
    /// </summary>
    public float animInterval = 0.1f;

    /// <summary>
    /// 变成最终大小时的缩放
    /// </summary>
    public float endScale = 1.1f;

    /// <summary>
    /// E.g. 12 gives 5 + 11/5 = 7; 60 gives 5 + 11 = 16, capped to 10. Zero or negative counts
    /// return unchanged, so no sprites spawn.
    /// </summary>
    private int GetAnimCount(int collectCount)
    {
        //(总数<=5:数量=总数量)
        //(总数>5 : 数量=min(maxAnimCount,5+(总数-1)/5))
        if (collectCount <= 5) { return collectCount; }
        return Mathf.Min(maxAnimCount, 5 + (collectCount - 1) / 5);
    }
    #endregion

    /// <summary>
    /// Harvests before removal so stock is not lost, then frees the footprint, drops the data from
    /// player data and destroys the object.
    /// </summary>
    public void DeleteItem()
    {
        DoHarvest();
        //清除数据
        controller.mapMgr.RemovePos(gridData.gridPosition, gridInfo.gridSize);
        controller.playerDataMgr.playerData.gridDatas.Remove(gridData);
        Destroy(gameObject);
    }

    /// <summary>
    /// Tints the image, bar and tip with darkColor; SetColorNormal restores white.
    /// </summary>
    public void SetColorDark()
	{
        ItemImage.color = darkColor;
        buildingProgressBar.SetColor(darkColor);
        productTip.color = darkColor;
	}
    public void SetColorNormal()
    {
        ItemImage.color = Color.white;
        buildingProgressBar.SetColor(Color.white);
        productTip.color = Color.white;
    }


    /// <summary>
    /// Sell price for the current level, or 0 when the price table has no entry for it.
    /// </summary>
    internal int GetCurSellGold()
    {
        var curLevel = gridData.level;
        if (curLevel >= gridInfo.sellPrice.Length) {
            return 0;
        }
        return gridInfo.sellPrice[curLevel];
    }

    /// <summary>
    /// Same icon refresh that Init performs, for use after the recipe changes.
    /// </summary>
    internal void SetOutPutImg()
    {
        if (gridData.curRecipe != null) {
            var resId = MonoSingleton<GameManager>.Instance.infoMgr.GetProductInfo(gridData.curRecipe.outputId).ResourcesID;
            productImg.sprite = ResourcesManager.Instance.GetResourceSpr(resId);
        }
    }

    /// <summary>
    /// Set by Init; ChangeGridItemData also replaces them on the merged object.
    /// </summary>
    public BaseGridData gridData { get; private set; }
    public BaseGridInfo gridInfo { get; private set; }
    
    public Image productTip;
    public Image productImg;
    public TextMeshProUGUI buildTimeText;
    private bool isDrag;
    /// <summary>
    /// Current looping pulse tween, stopped by CancelScaleAnim.
    /// </summary>
    private Tweener tween;
    public AnimationCurve curve;
    /// <summary>
    /// Default is black at 60% alpha.
    /// </summary>
    public Color darkColor = new Color(0, 0, 0, 0.6f);

}
