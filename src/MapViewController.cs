/*
 * Builds and runs the farm map view. It lays out one tile cell per entry of the map grid and
 * places the player's saved grid items on them. It also fills the horizontal purchase strip and
 * wires up buttons, leaf rewards and drag feedback. InitViewData must run first: it sets gridSize
 * and offset, and every later position comes from GetPosition, which is offset plus coordinate
 * times gridSize. Buying goes from PlantItem through GetNearestAvailablePosInCurScreen and
 * CreateGridData to GenerateGridItemToMap, which registers the footprint in mapMgr and sets draw
 * order from the Y in each child's name. LateUpdate refreshes boost countdowns and stops the drag
 * particle once the pointer holds still.
 */
using SYVORIX.UIFrame;
using DG.Tweening;
using SelbeRix.Common;
using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Public;
using SYVORIX;
using System.Collections;
using UnityEngine.Events;
using System.Collections.Generic;
using SelbeRix.Analytics;
using TMPro;
using System;
using UnityEngine.EventSystems;

public class MapViewController : MonoSingleton<MapViewController>
{
    const string MapLogTag = "map";
    /// <summary>
    /// Tag for the placement search logs written by GetNearestAvailablePosInCurScreen.
    /// </summary>
    const string MapPathLogTag = "mappath";
    /// <summary>
    /// Only the first entry is ever read here, by GetPrefab, whatever the grid type.
    /// </summary>
    public GameObject[] prefabs;
    public RectTransform BottomGroup;
    public GameObject mapPrefab;
    /// <summary>
    /// Overwritten by InitMapRectSize with mapInfo.cellSize; it is the unit for every cell and item
    /// position.
    /// </summary>
    public Vector2 gridSize;
    public Vector2 contentSize;
    /// <summary>
    /// Local position of coordinate (0,0): the content centre, moved half a cell left when the map
    /// has an odd column count and half a cell down for an odd row count.
    /// </summary>
    public Vector2 offset;
    public ScrollRectBase gridScrollRect;
    public RectTransform farmContent;
    public RectTransform scrollContent;
    public RectTransform farmMapContainer;
    public RectTransform itemContainer;
    /// <summary>
    /// Tile currently selected for purchase; CancelTapBuy tells it to cancel and then clears the
    /// reference.
    /// </summary>
    public MapItem curSelectItem;
    /// <summary>
    /// When the application regains focus, OnApplicationFocus ends this item's drag.
    /// </summary>
    public GridItem curSelectGridItem;
    public RectTransform animLayer;
    /// <summary>
    /// Counts presses of the buy-building button; it returns to zero when that dialog closes with
    /// detail 1.
    /// </summary>
    public int BuildingClickTimes = 0;

    /// <summary>
    /// Scroll rect whose drag start, drag and drag end events drive the order particle through
    /// play.
    /// </summary>
    public ScrollRectBase trigger;

    public IntVector2 mapSize
    {
        get { return mapMgr.mapSize; }
    }

    public MapDataMgr mapMgr
    {
        get { return GameManager.Instance.mapDataMgr; }
    }

    public PlayerDataMgr playerDataMgr
    {
        get { return GameManager.Instance.playerDataMgr; }
    }

    public InfoMgr infoMgr
    {
        get { return GameManager.Instance.infoMgr; }
    }

    /// <summary>
    /// Keyed by the map index (i,j) as a string, not by coordinate; BuyTile finds neighbours by the
    /// same key. GenerateMap can fill it only once, since Dictionary.Add throws on a repeated key.
    /// </summary>
    private Dictionary<string, MapItem> mapItems = new Dictionary<string, MapItem>();

    /// <summary>
    /// Filled by GenerateMap with the tiles at coordinates (-1,0), (-1,-1) and (-1,-2), in that
    /// order.
    /// </summary>
    public Transform[] CubePos = new Transform[3];

    /// <summary>
    /// InitMapRectSize has to come first because GenerateMap and GeneratePlants position everything
    /// with the gridSize and offset it sets. Each call adds the listeners again.
    /// </summary>
    public void InitViewData()
    {
        InitMapRectSize();
        GenerateMap();
        GeneratePlants();
        GenerateBuyPlants();

        orderPanel.Init(this);

        AY_ItemMgr.onBuyOrStoreResult.AddListener(OnBuyOrStoreCallBack);
        playerDataMgr.onLevelUp.AddListener(OnPlayerLevelUp);

        buyBuildingBtn.onClick.AddListener(OnBuyBuildingClick);
        storageBtn.onClick.AddListener(OnStorageClick);
        doubleHarvestBtn.onClick.AddListener(OnDoubleHarvestClick);
        doubleSeedsBtn.onClick.AddListener(OnDoubleSeedsClick);
        UpdateVideoBtnState();

        MakeBottomGroupMove();
        InitLeafListerner();
        InitLeafControll();
        initDragEvent();
    }

    /// <summary>
    /// Refreshes the boost buttons when the purchased key is one of three goods known to
    /// AY_ItemMgr. A restore with a null or unknown key also refreshes them.
    /// </summary>
    private void OnBuyOrStoreCallBack(string iapkey,bool isresotre)
    {
        if (iapkey != null && AY_ItemMgr.GoodsDic.ContainsKey(iapkey))
        {
            if (iapkey.Equals("upgradeseeds") || iapkey.Equals("doubleharvest") || iapkey.Equals("starterpack"))
            {
                UpdateVideoBtnState();
            }
        }
        else if (isresotre)
        {
            UpdateVideoBtnState();
        }
    }


    #region Leaf
    public List<LeafMoveAnim> leafPrefabs = new List<LeafMoveAnim>();
    private void InitLeafControll()//调用生成方法
    {
        StartCoroutine(SetLeafReward());
    }
    /// <summary>
    /// The wait grows with level: at level 13, lvInt is 2, so the range is minLeafTime+60 to
    /// maxLeafTime+120. The +1 makes the upper bound reachable, since integer Random.Range excludes
    /// its maximum. The level is read again each round, and the coroutine restarts itself, so it
    /// keeps looping for the life of the component.
    /// </summary>
    IEnumerator SetLeafReward()
    {
        int lvInt = playerDataMgr.GetPlayerLevel() / 6;
        int minTime = infoMgr.initInfo.minLeafTime + lvInt * 30;
        int maxTime = infoMgr.initInfo.maxLeafTime + lvInt * 60;
        int delay = UnityEngine.Random.Range(minTime, maxTime + 1);
        yield return new WaitForSeconds(delay);
        // At most one leaf starts per round, the first idle one. Its direction is -1, 0 or 1. If
        // all leaves are busy, the round passes without one.
        for (int i = 0; i < leafPrefabs.Count; i++)
        {
            if (leafPrefabs[i].isAnimRuning == false)
            {
                int direction = UnityEngine.Random.Range(-1, 2);
                leafPrefabs[i].StartLeafAnim(direction);
                break;
            }
        }
        StartCoroutine(SetLeafReward());
    }

    void InitLeafListerner() //添加点击监听
    {
        for (int i = 0; i < leafPrefabs.Count; i++)
        {
            leafPrefabs[i].buttonComp.onClick.AddListener(OnBtnLeafClick);
        }
    }
    /// <summary>
    /// Does nothing while newPlayerState is "0". Otherwise it places the default leaf item through
    /// PlantItem, charging its cost but leaving it inactive and showing no dialogs. On success the
    /// button flies to the new item in 0.5 s, then hides while the item appears. On failure nothing
    /// visible happens.
    /// </summary>
    private void OnBtnLeafClick(AY_Button leafBtn)//只负责生成叶子，功能交给生成叶子的方法控制
    {
        if (GameManager.Instance.newPlayerState == "0")
        {
            return;
        }

        int id = infoMgr.initInfo.defaultLeafId;
        BaseGridInfo info = infoMgr.GetGridInfo(id);
        GameObject leafGo = PlantItem(info, false, false);

        if (leafGo != null)
        {
            leafBtn.enabled = false;
            AudioHelper.PlaySound("button");

            // The leaf's own animation is stopped first, so it does not move the button while the
            // tween does.
            leafBtn.transform.GetComponent<LeafMoveAnim>().StopLeafAnim();
            leafBtn.transform.DOMove(leafGo.transform.position, 0.5f).OnComplete(() =>
            {
                leafBtn.gameObject.SetActive(false);
                leafGo.SetActive(true);
            });
        }
    }
    #endregion
    /// <summary>
    /// Creates one MapItem per map cell and converts each map index to a coordinate for positioning
    /// and naming. Every new cell is moved to the front of the sibling list, so the last cell
    /// created renders behind all the others.
    /// </summary>
    private void GenerateMap()
    {
        int[,] map = mapMgr.map;
        for (int i = 0; i < map.GetLength(0); i++)
        {
            for (int j = 0; j < map.GetLength(1); j++)
            {
                GameObject item = CommonUtils.CreateObject(mapPrefab, farmMapContainer);
                (item.transform as RectTransform).sizeDelta = gridSize;
                IntVector2 coor = MapDataMgr.ConvertMapIdxToCoorPos(mapSize, new IntVector2(i, j));
                MapItem mapItem = item.GetComponent<MapItem>();
                mapItem.SetData(coor, new IntVector2(i, j), map[i, j], this);
                // A 1x1 footprint places the cell at its coordinate's centre.
                Vector2 pos = GetPosition(coor, new IntVector2(1, 1));
                item.transform.localPosition = pos;
                item.name = "MapItem " + coor.X + "," + coor.Y;
                if(coor.X==-1&&coor.Y<1)
                {
                    switch(coor.Y)
                    {
                        case 0:
                            CubePos[0] = item.transform;
                            break;
                        case -1:
                            CubePos[1] = item.transform;
                            break;
                        case -2:
                            CubePos[2] = item.transform;
                            break;
                    }
                }
                // The key uses the map index, matching GetNearbyMapIdxs lookups in BuyTile.
                mapItems.Add(new IntVector2(i, j).ToString(), mapItem);
                item.transform.SetAsFirstSibling();
            }
        }
    }

    /// <summary>
    /// Builds a view for every saved grid data and shows it at once. PlantItem instead decides
    /// visibility itself.
    /// </summary>
    private void GeneratePlants()
    {
        List<BaseGridData> datas = playerDataMgr.playerData.gridDatas;
        for (int i = 0; i < datas.Count; i++)
        {
            var go = GenerateGridItemToMap(datas[i]);
            go.SetActive(true);
        }
        mapMgr.PrintConsoleMap();
    }

    /// <summary>
    /// Sizes the item to its footprint, so a 2x2 item with 100x80 cells becomes 200x160. It sets
    /// sibling order, initialises the GridItem and marks the footprint as occupied in mapMgr. The
    /// object comes back inactive, and the caller activates it.
    /// </summary>
    private GameObject GenerateGridItemToMap(BaseGridData gridData, bool setBeginStatus = false)
    {
        int idNum = gridData.IdNum;
        BaseGridInfo info = infoMgr.GetGridInfo(idNum);
        GameObject prefab = GetPrefab(info.type);
        GameObject item = CommonUtils.CreateObject(prefab, itemContainer);
        IntVector2 coorPos = gridData.gridPosition;
        Vector2 pos = GetPosition(coorPos, info.gridSize);
        (item.transform as RectTransform).sizeDelta = Vector2.Scale(gridSize, new Vector2(info.gridSize.X, info.gridSize.Y));
        item.transform.localPosition = pos;
        item.name = "GridItem " + gridData.gridPosition.X + "," + gridData.gridPosition.Y;

        // Places the item so that children with higher Y stay earlier in the list and are drawn
        // behind it.
        int idx = GetCurProperIdx(gridData.gridPosition);
        item.transform.SetSiblingIndex(idx);

        gridData.gridItem = item.GetComponent<GridItem>();
        gridData.gridItem.Init(gridData, info, pos, gridScrollRect, this, gridSize,setBeginStatus);

        IntVector2 mapIdx = MapDataMgr.ConvertCoorIdxToMapPos(mapSize, coorPos);
        mapMgr.AddCoorPos(gridData.gridPosition, gridData.IdNum, info.gridSize);

        item.SetActive(false);
        return item;
    }

    /// <summary>
    /// Scans children backwards from the second to last, reading the text after the last comma of
    /// each name as Y. It returns the index just after the first child whose Y is at least
    /// coorPos.Y, or 0 if none is. Example: children with Y 3, 1, 0 and a new item with Y 2 at the
    /// end give 1. The last child is left out of the scan, so when the item being placed is that
    /// last child, it is not compared with itself. Names without a number after the comma are
    /// skipped.
    /// </summary>
    public int GetCurProperIdx(IntVector2 coorPos)
    {
        int childCount = itemContainer.childCount;
        for (int i = childCount - 2; i >= 0; i--)
        {
            string name = itemContainer.GetChild(i).name;
            string[] xystr = name.Split(',');
            if (xystr.Length <= 0)
                continue;
            int y = -999;
            if (int.TryParse(xystr[xystr.Length - 1], out y) && y >= coorPos.Y)
            {
                return i + 1;
            }
        }
        return 0;
    }

    /// <summary>
    /// Width is n cells plus n-1 gaps plus padding. With 5 columns, cell 100, spacing 10 and
    /// padding 20+20, that is 110*5-10+40 = 580. Height follows the same rule for rows.
    /// </summary>
    private void InitMapRectSize()
    {
        Vector2 spacing = infoMgr.mapInfo.spacing;
        RectOffset padding = infoMgr.mapInfo.padding;
        Vector2 cellSize = infoMgr.mapInfo.cellSize;
        gridSize = cellSize;
        contentSize = new Vector2((cellSize.x + spacing.x) * mapSize.X - spacing.x + padding.left + padding.right,
            (cellSize.y + spacing.y) * mapSize.Y - spacing.y + padding.top + padding.bottom);
        farmContent.sizeDelta = contentSize;
        scrollContent.sizeDelta = new Vector2(contentSize.x, scrollContent.sizeDelta.y);
        offset = new Vector2(contentSize.x / 2, -contentSize.y / 2);
        if (mapSize.Y % 2 != 0)
        {
            offset += new Vector2(0, -cellSize.y / 2);
        }
        if (mapSize.X % 2 != 0)
        {
            offset += new Vector2(-cellSize.x / 2, 0);
        }
        // Starts the view centred horizontally and scrolled to the top.
        gridScrollRect.normalizedPosition = new Vector2(0.5f, 1);
    }

    /// <summary>
    /// Adds a footprint shift to offset plus coordinate times gridSize. A side of 1 shifts half a
    /// cell, which centres the item on the cell. A longer side shifts x by a whole cell and y by
    /// none. Example with gridSize (100,80) and coordinate (2,-1): 1x1 gives
    /// offset+(200,-80)+(50,-40), and 2x2 gives offset+(200,-80)+(100,0).
    /// </summary>
    public Vector2 GetPosition(IntVector2 gridPosition, IntVector2 itemSize)
    {
        Vector2 newSize = Vector2.zero;
        if (itemSize.X == 1 && itemSize.Y == 1)
        {
            newSize = new Vector2(gridSize.x / 2, -gridSize.y / 2);
        }
        else if (itemSize.X == 1)
        {
            newSize = new Vector2(gridSize.x / 2, 0);
        }
        else if (itemSize.Y == 1)
        {
            newSize = new Vector2(gridSize.x, -gridSize.y / 2);
        }
        else
        {
            newSize = new Vector2(gridSize.x, 0);
        }
        return offset + new Vector2(gridPosition.X * gridSize.x, gridPosition.Y * gridSize.y) + newSize;
    }

    /// <summary>
    /// The type is ignored, so every grid item uses the same prefab.
    /// </summary>
    private GameObject GetPrefab(GridType type)
    {
        return prefabs[0];
    }

    /// <summary>
    /// First tries the centre cell from GetCurCenter. It then walks an outward square spiral and
    /// finally sweeps whole columns further left and right. It returns the first non-null result of
    /// mapMgr.IsSuperAvailable, which PlantItem treats as a map index. It returns null when nothing
    /// fits.
    /// </summary>
    public IntVector2 GetNearestAvailablePosInCurScreen(IntVector2 size)
    {
        IntVector2 center = GetCurCenter();
        GameDebug.Log(MapPathLogTag, string.Format("Center: map:[" + center + "],Coor:[" + MapDataMgr.ConvertMapIdxToCoorPos(mapSize, center) + "]"));
        IntVector2[] dirs = new IntVector2[]{new IntVector2(1, 0), new IntVector2(0, 1), new IntVector2(-1, 0), new IntVector2(0, -1) };

        int limitLoopCount = mapSize.X * mapSize.Y;
        int loopCount = 1;
        // Spiral legs run right, +Y, left, -Y with lengths 1,1,2,2,3,3…, because the length grows
        // after every second turn.
        int chessMaxStep = 1;
        int chessCurStepCount = chessMaxStep;
        int dirIdx = 0;

        IntVector2 result = mapMgr.IsSuperAvailable(center, size);

        if (result != null)
            return result;

        IntVector2 curIdx = center;
        while (loopCount <= limitLoopCount)
        {
            curIdx += dirs[dirIdx % 4];
            chessCurStepCount--;
            // The spiral stops at its first step outside the map, stepping back so curIdx is the
            // last in-bounds cell. It also stops after mapSize.X*mapSize.Y steps.
            if (!mapMgr.IsInBounds(mapSize, curIdx))
            {
                curIdx -= dirs[dirIdx % 4];
                break;
            }

            result = mapMgr.IsSuperAvailable(curIdx, size);
            if (result != null)
                return result;
            if (chessCurStepCount == 0)
            {
                GameDebug.Log(MapPathLogTag, string.Format("转向 再走{0}步", chessMaxStep));
                dirIdx++;
                if (dirIdx % 2 == 0)
                {
                    chessMaxStep++;
                }
                chessCurStepCount = chessMaxStep;
            }
            loopCount++;
        }

        // Columns within this horizontal distance of the centre are skipped by the sweep. For
        // example, if the centre column is 6 and the spiral stopped at column 4, side 1 checks
        // columns 3 and 9 from top to bottom.
        int chessHalfStep = Mathf.Abs(center.X - curIdx.X);
        int maxChessSide = mapSize.X;
        for (int side = 1; side <= maxChessSide; side++)
        {
            int left = center.X - chessHalfStep - side;
            if (left >= 0 && left < mapSize.X)
            {
                for (int y = 0; y < mapSize.Y; y++)
                {
                    curIdx = new IntVector2(left, y);
                    GameDebug.Log(MapPathLogTag, string.Format("Check map:[{0}], coor:{1}", curIdx.ToString(),
                        MapDataMgr.ConvertMapIdxToCoorPos(mapSize, curIdx).ToString()));
                    result = mapMgr.IsSuperAvailable(curIdx, size);
                    if (result != null)
                        return result;
                }
            }
            int right = center.X + chessHalfStep + side;
            if (right >= 0 && right < mapSize.X)
            {
                for (int y = 0; y < mapSize.Y; y++)
                {
                    curIdx = new IntVector2(right, y);
                    GameDebug.Log(MapPathLogTag, string.Format("Check map:[{0}], coor:{1}", curIdx.ToString(),
                        MapDataMgr.ConvertMapIdxToCoorPos(mapSize, curIdx).ToString()));
                    result = mapMgr.IsSuperAvailable(curIdx, size);
                    if (result != null)
                        return result;
                }
            }
        }
        return null;

    }

    /// <summary>
    /// Lists every map index where mapMgr.IsAvailable accepts the size, column by column, using
    /// IsAvailable rather than the IsSuperAvailable check used for placement.
    /// </summary>
    public List<IntVector2> GetAllAvailablePos(IntVector2 size)
    {
        List<IntVector2> result = new List<IntVector2>();
        int[,] map = mapMgr.map;
        for (int i = 0; i < mapSize.X; i++)
        {
            for (int j = 0; j < mapSize.Y; j++)
            {
                IntVector2 mapIdx = new IntVector2(i, j);
                if (mapMgr.IsAvailable(mapIdx, size))
                {
                    result.Add(mapIdx);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Estimates the map column at the middle of the screen from the horizontal scroll position.
    /// Example: canvas 1080 wide and gridSize.x 120 give gridNum 9. With 20 columns, padding.left
    /// 60 and cell 120, a scroll of 0.5 gives 0.5*(20-0.5-9)+4.5 = 9.75, which rounds to column 10.
    /// The row is always mapSize.Y/2-1.
    /// </summary>
    public IntVector2 GetCurCenter()
    {
        float rootWidth = AY_Utils.GetCanvasRoot().GetComponent<RectTransform>().rect.width;
        float contentLeftSpacing = infoMgr.mapInfo.padding.left;
        float cellSizeX = infoMgr.mapInfo.cellSize.x;

        float gridNum = rootWidth / gridSize.x;
        int idxX = Mathf.RoundToInt(gridScrollRect.normalizedPosition.x *
            (mapSize.X - contentLeftSpacing / cellSizeX - gridNum) + gridNum * 0.5f);
     
        return new IntVector2(idxX, mapSize.Y / 2 - 1); 
    }

    /// <summary>
    /// Converts each map index in the list to a coordinate, keeping the order.
    /// </summary>
    private List<IntVector2> ConvertMapListToCoorList(List<IntVector2> list)
    {
        List<IntVector2> result = new List<IntVector2>();
        for (int i = 0; i < list.Count; i++)
        {
            result.Add(MapDataMgr.ConvertMapIdxToCoorPos(mapSize, list[i]));
        }
        return result;
    }

    /// <summary>
    /// With enough gold, it charges the price and records the tile as bought, both in mapData.tiles
    /// and in the int grid, and marks it unlocked. Neighbours still in Lock become Unlocked;
    /// neighbours with no MapItem are skipped. Without enough gold it only opens the gold
    /// information dialog.
    /// </summary>
    public void BuyTile(MapItem mapItem)
    {
        int price = mapItem.coin;

        if (GoodsManager.coinCount >= price)
        {
            GoodsManager.DecreaseGoods("gold", price, GameItemSourceId.USE_GOLD_4_BUY_TILE, -1);
            AudioHelper.PlaySound("taptounlock");
            IntVector2 mapIdx = mapItem.mapPos;
            mapMgr.mapData.tiles.Add(new TileData(mapItem.coorPos, TileState.Bought));
            mapMgr.map[mapIdx.X, mapIdx.Y] = (int)TileState.Bought;
            mapMgr.SetUnlock(mapIdx);
            mapItem.SetState(TileState.Bought);
            List<IntVector2> nearyMapIdxs = mapMgr.GetNearbyMapIdxs(mapIdx);
            for (int i = 0; i < nearyMapIdxs.Count; i++)
            {
                if (!mapItems.ContainsKey(nearyMapIdxs[i].ToString()))
                    continue;
                MapItem m = mapItems[nearyMapIdxs[i].ToString()];
                if (m.state == TileState.Lock)
                {
                    m.SetState(TileState.Unlocked);
                }
            }
            mapMgr.PrintConsoleMap();
            GTATrackHelper.LogItemTile(mapMgr.GetBuyTilesCount());
        }
        else
        {
            AudioHelper.PlaySound("button");
            AY_ViewManager.main.PopupDialogByDef("InfomationDialog", "gold");
        }
    }

    public void CancelTapBuy()
    {
        if (curSelectItem != null)
            curSelectItem.CancelTapBuy();
        curSelectItem = null;
    }

    public GameObject buyPrefab;
    public ScrollRect buyScrollRect;
    public RectTransform buyContent;
    public HorizontalLayoutGroup horizontalGroup;

    /// <summary>
    /// The content is sized before any entry is created, from the number of plant infos.
    /// </summary>
    private void GenerateBuyPlants()
    {
        List<BaseGridInfo> infos = infoMgr.GetPlantInfoList();
        InitBuyPlantRectSize(infos.Count);
        for (int i = 0; i < infos.Count; i++)
        {
            GameObject item = CommonUtils.CreateObject(buyPrefab, buyContent);
            BuyPlantItem buyItem = item.GetComponent<BuyPlantItem>();
            buyItem.Init(infos[i], this);
        }
    }

    /// <summary>
    /// Asks every BuyPlantItem under buyContent to check its lock state again.
    /// </summary>
    public void UnlockPlantUI()
    {
        BuyPlantItem[] buyPlant = buyContent.GetComponentsInChildren<BuyPlantItem>();
        GameDebug.Log("Test", buyPlant.Length);
        foreach(var bp in buyPlant)
        {
            bp.UpdateLockState();

        }

    }

    /// <summary>
    /// Adds lastOffsetCount empty slots to the width. With 6 items, 2 extra slots, cell 200,
    /// spacing 20 and padding 30+30, that is 8*220-20+60 = 1800. The height is one row plus
    /// vertical padding.
    /// </summary>
    private void InitBuyPlantRectSize(int itemCount)
    {
        Vector2 spacing = infoMgr.buyPlantInfo.spacing;
        buyContent.GetComponent<HorizontalLayoutGroup>().spacing = spacing.x;
        RectOffset padding = infoMgr.buyPlantInfo.padding;
        Vector2 cellSize = infoMgr.buyPlantInfo.cellSize;
        horizontalGroup.padding = padding;
        int lastOffsetCount = infoMgr.buyPlantInfo.lastOffsetCount;//末尾偏移个数
        int offsetCount = lastOffsetCount + itemCount;
        Vector2 contentSize = new Vector2((cellSize.x + spacing.x) * offsetCount - spacing.x + padding.left + padding.right,
            cellSize.y + padding.top + padding.bottom);
        buyContent.sizeDelta=contentSize;
    }

    /// <summary>
    /// costType 2 pays in gems and any other value in gold. Money is taken only after a free
    /// position is found. The new data is appended to gridDatas and built with setBeginStatus true.
    /// It returns null when funds or room are lacking. popDialog decides whether the player sees
    /// the place, shop or gold dialog.
    /// </summary>
    public GameObject PlantItem(BaseGridInfo itemInfo, bool activeNow = true, bool popDialog = true)
    {
        int price = itemInfo.cost;
        SNum coinNow = GoodsManager.coinCount;
        string coinKind = "gold";
        if (itemInfo.costType == 2)
        {
            coinNow = GoodsManager.gemCount;
            coinKind = "gem";
        }

        if (coinNow >= price)
        {
            IntVector2 pos = GetNearestAvailablePosInCurScreen(itemInfo.gridSize);
            if (pos != null)
            {
                // Only 1x1, 1x2 and 2x2 footprints have a put-down sound; other sizes are placed
                // silently.
                if (itemInfo.gridSize.X == 1 && itemInfo.gridSize.Y == 1)
                {
                    AudioHelper.PlaySound("putdown/1");
                }
                else if (itemInfo.gridSize.X == 1 && itemInfo.gridSize.Y == 2)
                {
                    AudioHelper.PlaySound("putdown/2");
                }
                else if (itemInfo.gridSize.X == 2 && itemInfo.gridSize.Y == 2)
                {
                    AudioHelper.PlaySound("putdown/3");
                }
                GoodsManager.DecreaseGoods(coinKind, price, GameItemSourceId.USE_GOLD_4_BUY_ITEM, itemInfo.Id);
                BaseGridData gridData = CreateGridData(itemInfo, pos);
                playerDataMgr.playerData.gridDatas.Add(gridData);
                GameObject go = GenerateGridItemToMap(gridData, true);
                go.SetActive(activeNow);
                return go;
            }
            else
            {
                GameDebug.Log("Test","No Place to Plant!");
                if (popDialog)
                {
                    AY_ViewManager.main.PopupDialogByDef("InfomationDialog", "place");
                }
            }

        }
        else
        {
            GameDebug.Log("Test", "Gold Not Enough!");
            if (popDialog)
            {
                if (itemInfo.costType == 2)
                {
                    AY_ViewManager.main.PopupDialogByDef("ShopDialog",null);
                }
                else
                {
                    AY_ViewManager.main.PopupDialogByDef("InfomationDialog", "gold");
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Picks the data subclass from info.type, storing the coordinate converted from the map index.
    /// Leaf, Seed and Decorate all share LeafGridData, and unlisted types get BaseGridData.
    /// OnCreate runs on each before it is returned. Plants also receive whether the player can
    /// upgrade them to level 2.
    /// </summary>
    private BaseGridData CreateGridData(BaseGridInfo info, IntVector2 mapIdx)
    {
        IntVector2 coorPos = MapDataMgr.ConvertMapIdxToCoorPos(mapSize, mapIdx);
        if (info.type == GridType.Animal)
        {
            AnimalGridData data = new AnimalGridData(info.Id, 0, (coorPos), GameManager.GetCurTime());
            data.OnCreate();
            return data;
        }
        else if (info.type == GridType.Building)
        {
            BuildingGridData data = new BuildingGridData(info.Id, 0, (coorPos), GameManager.GetCurTime());
            data.OnCreate();
            return data;
        }
        else if (info.type == GridType.Plant)
        {
            PlantGridData data = new PlantGridData(info.Id, 0, (coorPos), GameManager.GetCurTime(), false, MonoSingleton<GameManager>.Instance.playerDataMgr.playerData.CanUpgradeToLevel2());
            data.OnCreate();
            return data;
        }
        else if (info.type == GridType.Leaf || info.type == GridType.Seed || info.type == GridType.Decorate)
        {
            LeafGridData data = new LeafGridData(info.Id, 0, (coorPos), GameManager.GetCurTime());
            data.OnCreate();
            return data;
        }
        BaseGridData baseData = new BaseGridData(info.Id, 0, coorPos, GameManager.GetCurTime());
        baseData.OnCreate();
        return baseData;
    }

    public AY_Button buyBuildingBtn;
    public AY_Button storageBtn;
    public OrderPanel orderPanel;

    public GameObject doubleHarvestGroup;
    public GameObject doubleSeedsGroup;
    public GameObject doubleSeedsBtnWithBg;
    public GameObject doubleSeedsTimeGo;
    public AY_Button doubleHarvestBtn;
    public AY_Button doubleSeedsBtn;
    public TextMeshProUGUI doubleHarvestTime;
    public TextMeshProUGUI doubleSeedsTime;

    /// <summary>
    /// While true, LateUpdate rewrites the harvest countdown text each frame.
    /// </summary>
    private bool showHarvestTime = false;

    /// <summary>
    /// Each press opens the building dialog, counts the press and adds a close listener that clears
    /// the count when the dialog closes with detail 1.
    /// </summary>
    void OnBuyBuildingClick(AY_Button arg0)
    {
        AudioHelper.PlaySound("button");
        BuildingClickTimes = BuildingClickTimes + 1;
        AY_ViewManager.main.PopupDialogByDef("BuyBuildingDialog", this);
        AY_ViewManager.main.GetDialog("BuyBuildingDialog").onClose.AddListener((detail) =>
        {
            if (detail == 1)
            {
                BuildingClickTimes = 0;
            }
        });
    }

    void OnStorageClick(AY_Button arg0)
    {
        AudioHelper.PlaySound("button");
        AY_ViewManager.main.PopupDialogByDef("StorageDialog",this);
    }

    /// <summary>
    /// A close with detail 1 refreshes the boost buttons.
    /// </summary>
    void OnDoubleHarvestClick(AY_Button arg0)
    {
        AudioHelper.PlaySound("button");
        AY_ViewManager.main.PopupDialogByDef("UpdateAllHarvestDialog");
        AY_ViewManager.main.GetDialog("UpdateAllHarvestDialog").onClose.AddListener((detail) =>
        {
            if (detail == 1)
            {
                UpdateVideoBtnState();
            }
        });
    }

    /// <summary>
    /// Shows either the countdown text or the button, never both.
    /// </summary>
    void SetSpeedUpHarvestTime(bool value)
    {
        showHarvestTime = value;
        doubleHarvestTime.gameObject.SetActive(value);
        doubleHarvestBtn.gameObject.SetActive(!value);
    }

    void OnDoubleSeedsClick(AY_Button arg0)
    {
        AudioHelper.PlaySound("button");
        AY_ViewManager.main.PopupDialogByDef("UpdateAllSeedsDialog");
        AY_ViewManager.main.GetDialog("UpdateAllSeedsDialog").onClose.AddListener((detail) =>
        {
            if (detail == 1)
            {
                UpdateVideoBtnState();
            }
        });
    }

    void SetSpeedUpSeedsTime(bool value)
    {
        showSeedsTime = value;
        doubleSeedsTimeGo.SetActive(value);
        doubleSeedsBtnWithBg.SetActive(!value);
    }

    private bool showSeedsTime = false;
    /// <summary>
    /// Once a countdown reaches 0 it calls UpdateVideoBtnState, which turns that countdown off, so
    /// this refresh happens once. The idle check runs every sixth frame. If the pointer moved less
    /// than 1 pixel since the previous check, the particle stops and both positions are zeroed.
    /// </summary>
    void LateUpdate()
    {
        if (showHarvestTime)
        {
            doubleHarvestTime.text = CommonUtils.GetTimeText(playerDataMgr.playerData.doubleHarvestTimer);
            if (playerDataMgr.playerData.doubleHarvestTimer <= 0)
            {
                UpdateVideoBtnState();
            }
        }

        if (showSeedsTime)
        {
            doubleSeedsTime.text = CommonUtils.GetTimeText(playerDataMgr.playerData.doubleSeedsTimer);
            if (playerDataMgr.playerData.doubleSeedsTimer <= 0)
            {
                UpdateVideoBtnState();
            }
        }
        index++;
        if(index > 5)
        {
            if((curMove - lastMove).magnitude< 1)
            {
                play(false);
                curMove = Vector2.zero;
                lastMove = Vector2.zero;
            }
            lastMove = curMove;
            index = 0;
        }
    }
    private int index = 0;


    public Image harvestHandImg;
    public Sprite goldHand;
    public Sprite normalHand;
    /// <summary>
    /// Each boost has three states. When the boost is enabled, its group is hidden. While its timer
    /// runs, the group shows the countdown. Otherwise the group shows the button. The harvest hand
    /// is gold in the first two states and normal in the third.
    /// </summary>
    void UpdateVideoBtnState()
    {
        if (playerDataMgr.playerData.doubleHarvestEnabled)
        {
            doubleHarvestGroup.SetActive(false);
            SetSpeedUpHarvestTime(false);
            harvestHandImg.sprite = goldHand;
        }
        else
        {
            if (playerDataMgr.playerData.doubleHarvestTimer > 0)
            {
                doubleHarvestGroup.SetActive(true);
                harvestHandImg.sprite = goldHand;
                SetSpeedUpHarvestTime(true);
            }
            else
            {
                doubleHarvestGroup.SetActive(true);
                harvestHandImg.sprite = normalHand;
                SetSpeedUpHarvestTime(false);
            }
        }

        if (playerDataMgr.playerData.doubleSeedsEnabled)
        {
            doubleSeedsGroup.SetActive(false);
            SetSpeedUpSeedsTime(false);
        }
        else
        {
            if (playerDataMgr.playerData.doubleSeedsTimer > 0)
            {
                doubleSeedsGroup.SetActive(true);
                SetSpeedUpSeedsTime(true);
            }
            else
            {
                doubleSeedsGroup.SetActive(true);
                SetSpeedUpSeedsTime(false);
            }
        }
    }

    /// <summary>
    /// Sorts by ascending Y and moves each item to index 0 in turn, so Y values 0, 2, 1 end up
    /// ordered 2, 1, 0. Higher Y is drawn behind, as GetCurProperIdx arranges.
    /// </summary>
    public void SortChilds()
    {
        List<GridItem> items = new List<GridItem>(itemContainer.GetComponentsInChildren<GridItem>());
        items.Sort((a, b) => { return a.gridData.gridPosition.Y.CompareTo(b.gridData.gridPosition.Y); });
        for (int i = 0; i < items.Count; i++)
        {
            GameDebug.Log("Test", items[i].transform.name);
            items[i].transform.SetSiblingIndex(0);
        }
    }

    /// <summary>
    /// Darkens every placed item except gridItem itself and those gridItem can merge with. Every
    /// grid data must have its gridItem set.
    /// </summary>
    public void SetDarkByItem(GridItem gridItem)
    {
        List<BaseGridData> gridDatas = playerDataMgr.playerData.gridDatas;
        for (int i = 0; i < gridDatas.Count; i++)
        {
            GridItem item = gridDatas[i].gridItem;
            if (item != gridItem && !gridItem.CanMerge(item))
            {
                item.SetColorDark();
            }
        }
    }

    /// <summary>
    /// Returns every placed item to its normal colour.
    /// </summary>
    public void SetBrightByItem()
    {
        List<BaseGridData> gridDatas = playerDataMgr.playerData.gridDatas;
        for (int i = 0; i < gridDatas.Count; i++)
        {
            GridItem item = gridDatas[i].gridItem;
            item.SetColorNormal();
        }
    }

    static Comparison<GridItem> gt;

    /// <summary>
    /// Only at level 4: after the level-up dialog closes, the starter pack dialog opens. After that
    /// one closes, the first StarterPackPanel in the order container is initialised, inactive ones
    /// included.
    /// </summary>
    void OnPlayerLevelUp(int level)
    {
        if (level == 4)
        {
            AY_ViewManager.main.GetDialog("LevelUpDialog").onClose.AddListener((detail) =>
            {
                AY_ViewManager.main.PopupDialog("StarterPackDialog", AY_EffectType.None,null);
                AY_ViewManager.main.GetDialog("StarterPackDialog").onClose.AddListener((detailsecond) =>
                {
                    StarterPackPanel[] panels = orderPanel.orderContainer.transform.GetComponentsInChildren<StarterPackPanel>(true);
                    if (panels.Length > 0)
                    {
                        panels[0].Init();
                    }
                });
            });
        }
    }

    /// <summary>
    /// OnDestroy removes these same three handlers.
    /// </summary>
    public void initDragEvent()
    {
        trigger.register(DragType.Start, beginDrag);
        trigger.register(DragType.End, endDrag);
        trigger.registerDrag(Drag);
    }

    void OnDestroy()
    {
        trigger.unregister(DragType.Start, beginDrag);
        trigger.unregister(DragType.End, endDrag);
        trigger.unregisterDrag(Drag);
    }

    public void beginDrag(BaseEventData data)
    {
        play(true);
    }

    /// <summary>
    /// Stores the pointer position for LateUpdate's stillness check.
    /// </summary>
    public void Drag(BaseEventData data, PointerEventData del)
    {
        curMove = del.position;
        play(true);
    }
    private bool isPlayParticle = false;

    private Vector2 lastMove;
    private Vector2 curMove;
    /// <summary>
    /// Sends the event only when the state changes, so repeated calls during a drag produce one
    /// event.
    /// </summary>
    private void play(bool isPlay)
    {
        if (isPlayParticle != isPlay)
        {
            isPlayParticle = isPlay;
            Singleton<EventCenter>.Instance.sendEvent(ViewEvent.PlayOrderParticle, isPlayParticle);
        }
    }

    public void endDrag(BaseEventData data)
    {
        play(false);
    }

    /// <summary>
    /// Only on screens taller than 16:9. ratio*1080 is the screen height scaled to a 1080-wide
    /// reference, so a 1080x2340 screen gives 2340. Half of its excess over
    /// GameConst.DefaultCanvasHeight, capped at 100, becomes a negative height delta for
    /// BottomGroup.
    /// </summary>
    private void MakeBottomGroupMove()
    {
        float ratio = (float)Screen.height / (float)Screen.width;
        float normal = 16f / 9f;
        if (ratio > normal)
        {
            float offset = (ratio * 1080 - GameConst.DefaultCanvasHeight) * 0.5f;
            offset = offset > 100 ? 100 : offset;
            BottomGroup.sizeDelta = new Vector2(BottomGroup.sizeDelta.x, -offset);
        }
    }

    /// <summary>
    /// On regaining focus, the selected grid item's drag is ended with null event data.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        if (focus && curSelectGridItem != null)
        {
            curSelectGridItem.OnEndDrag(null);
        }
    }
}
