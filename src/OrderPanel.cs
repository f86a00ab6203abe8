/*
 * Runs a horizontal strip of order cards. Init links the panel to the order data manager and
 * builds a reward-video card, a timer card, one card per active order and a starter pack. Each
 * order card is kept in a dictionary keyed by its OrderData, so outside callers can push state
 * changes and completions to the matching card. Tapping a card selects it, scrolls the strip until
 * the card fits inside the viewport, and shows one of two tip popups (complete or not complete)
 * placed within the screen edges. The claim button completes the selected order and starts a coin
 * animation. Completing an order removes and destroys its card and rechecks whether the video and
 * timer cards should be shown.
 */
using System.Collections.Generic;
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using TMPro;
using RalbeVex.Public;
using SYVORIX;

public class OrderPanel : MonoBehaviour
{
    const string OrderPanelLogTag = "orderpanel";
    public GameObject orderPrefab;
    public GameObject timerPrefab;
    public GameObject rewardVideoPrefab;
    public GameObject starterPackPrefab;
    public DragScrollRect orderView;
    public RectTransform orderContainer;
    public RectTransform timerContainer;
    public RectTransform rewardVideoContainer;

    MapViewController controller;
    TimerItem timerItem;
    public OrderWatchAdsItem rewardVideoBtn;
    /// <summary>
    /// Maps each order to its card. GenerateOrder uses Add, so generating a card twice for the same
    /// OrderData throws.
    /// </summary>
    Dictionary<OrderData, OrderItem> orderDic;
    private OrderDataMgr orderDataMgr => GameManager.Instance.orderDataMgr;

    public RectTransform tipCmplContainer;
    public RectTransform tipArrow;
    public RectTransform tipRect;

    public RectTransform tipNotCmplContainer;
    public RectTransform tipArrownotCmpl;
    public RectTransform tipRectnotCmpl;

    public AY_Button tip_Claim;
    public TextMeshProUGUI tip_Gold;
    public RectTransform tip_ClaimContainer;
    public OrderItem selectItem;//当前选中的订单会滑到可视区域内.
    public List<ProductDetailItem> productCmplDetailItems;
    public List<ProductDetailItem> productDetailItems;

    /// <summary>
    /// 订单如果不等于3个还需要几个空位才能把订单放正中.
    /// </summary>
    public float count2spacing;
    /// <summary>
    /// With three or more requirement icons, the first sits at -count3spacing, the second at the
    /// centre and the rest at +count3spacing. With two icons, each sits half of count2spacing from
    /// the centre.
    /// </summary>
    public float count3spacing;

    public void Init(MapViewController controller)
    {
        this.controller = controller;
        orderView.Init(this);
        // The event payload is cast to bool: true plays particles on every order card and false
        // stops them.
        Singleton<EventCenter>.Instance.register(ViewEvent.PlayOrderParticle, (o) => { if ((bool)o) PlayParticle(); else StopParticle(); });
        orderDataMgr.SetLinkWithUI(this);

        // The dictionary must exist before InitOrderView, because GenerateOrder adds each card to
        // it.
        orderDic = new Dictionary<OrderData, OrderItem>();

        InitOrderView();
        InitTips();

        orderDataMgr.CheckOrders();
        // rewardVideoBtn was just assigned by InitOrderView, so here it is the newly created video
        // card.
        if (rewardVideoBtn != null)
        {
            rewardVideoBtn.moveFun = MakeMove;
        }
    }

    private void InitOrderView()
    {
        OrdersData orderData = controller.playerDataMgr.playerData.orders;
        //-- 视频订单.
        GameObject go = CommonUtils.CreateObject(rewardVideoPrefab, rewardVideoContainer);
        rewardVideoBtn = go.GetComponent<OrderWatchAdsItem>();
        rewardVideoBtn.Init(this);

        //-- 定时器.
        GameObject timerGo = CommonUtils.CreateObject(timerPrefab, timerContainer);
        timerItem = timerGo.GetComponent<TimerItem>();
        timerItem.Init(this);

        //--block
        for (int i = 0; i < orderData.activeOrders.Count; i++)
        {
            GenerateOrder(orderData.activeOrders[i]);
        }

        GenerateStarterPack();
        
    }

    public void MakeMove()
    {
        // Shifts the strip over 0.1s by the signed amount GetBorderToScreen reports, so the video
        // button's tip container ends up fully inside the viewport. A result of 0 means it already
        // fits, and nothing moves.
        var dis = GetBorderToScreen(rewardVideoBtn.tipContainer.transform);
        if (dis != 0)
        {
            float xpos = orderContainer.anchoredPosition.x;
            orderContainer.DOAnchorPosX(xpos + dis, 0.1f);
        }
    }

    /// <summary>
    /// 最后两个订单是定时器和限时领取订单的时候.
    /// </summary>
    public void UpdateSpecialOrdersState()
    {
        var initInfo = GameManager.Instance.infoMgr.initInfo;
        int maxOrderCount = initInfo.maxOrderCnt;
        int curActiverOrders = orderDataMgr.GetCurActiveOrderCount();

        //--视频订单.
        if (curActiverOrders > maxOrderCount - orderDataMgr.videoAddOrderCount)
        {
            //达到最大订单数
            rewardVideoContainer.gameObject.SetActive(false);
        }
        else
        {
            rewardVideoContainer.gameObject.SetActive(true);
        }

        //--定时器，如果定时器等于0的话就直接隐藏.
        if (curActiverOrders >= maxOrderCount)
        {
            //达到最大订单数
            timerContainer.gameObject.SetActive(false);
        }
        else
        {
            timerContainer.gameObject.SetActive(true);
        }
    }


    void OnRewardVideoClick(AY_Button button)
    {
        HideTip();
    }

    void InitTips()
    {
        HideTip();
        tip_Claim.onClick.AddListener(OnBtnTipCliamClick);
    }

    /// <summary>
    /// 点击订单提示框的领取时. 启动飞金币动画.
    /// </summary>
    void OnBtnTipCliamClick(AY_Button btn)
    {
        AudioHelper.PlaySound("button");
        if (selectItem == null)
        {
            HideTip();
            return;
        }

        // The reward is read before CompleteOrder, so the coin count comes from the selected order
        // as it was. The selection is cleared afterwards.
        int gold = selectItem.orderData.rewardGold;
        MonoSingleton<GameManager>.Instance.orderDataMgr.CompleteOrder(selectItem.orderData);

        GameDebug.Log("Test", "增加飞金币动画:" + gold + "个.");
        MonoSingleton<ItemGroupManager>.Instance.CoinIncrease(tip_Claim.transform, gold);

        HideTip();
        selectItem = null;
    }

    public void UpdateTimer(float seconds)
    {
        // Timer ticks are ignored while the timer card is inactive, which is the case once the
        // order limit is reached.
        if (timerItem.gameObject.activeInHierarchy)
        {
            timerItem.UpdateTimer(seconds);
        }
    }

    /// <summary>
    /// 刷新订单
    /// </summary>
    /// <param name="orderData">订单数据.</param>
    public void GenerateOrder(OrderData orderData)
    {
        GameObject go = CommonUtils.CreateObject(orderPrefab, orderContainer);
        go.transform.localScale = Vector3.one;
        OrderItem orderItem = go.GetComponent<OrderItem>();
        orderItem.Init(orderData, this);

        orderDic.Add(orderData, orderItem);
        // The new card is the last child right after creation. This moves it to third from last,
        // so the two children after it stay at the end of the strip.
        orderItem.transform.SetSiblingIndex(orderContainer.transform.childCount - 3);//在orderContainer所有孩子（包括timer等）中，把新订单放到倒数第3位（从结尾往前数）
        
        UpdateSpecialOrdersState();

    }

    /// <summary>
    /// 生成starter pack
    /// </summary>
    void GenerateStarterPack()
    {
        GameObject go = CommonUtils.CreateObject(starterPackPrefab, orderContainer);
        go.name = "StartPack";

        StarterPackPanel starterPack = go.GetComponent<StarterPackPanel>();
        // Index 0 places the starter pack at the front of the strip, before all order cards.
        starterPack.transform.SetSiblingIndex(0);
        starterPack.Init();
    }

    public void UpdateData(OrderData order, bool isCmpl)
    {
        // An unknown order is logged and ignored, unlike CompleteOrders, which indexes the
        // dictionary directly.
        if (orderDic.ContainsKey(order))
        {
            orderDic[order].UpdateState(isCmpl, false);
        }
        else
        {
            GameDebug.LogError(OrderPanelLogTag, $"order not exist in dic! Detail: {order.ToString()}");
        }
    }

    public void ShowTip(OrderData orderData, OrderItem orderItem)
    {
        selectItem = orderItem;

        DOTween.Kill(orderContainer.gameObject);

        var dis = GetBorderToScreen(orderItem.transform);
        if (dis != 0)
        {
            float xpos = orderContainer.anchoredPosition.x;
            orderContainer.DOAnchorPosX(xpos + dis, 0.1f);
        }

        // ShowTipInternal picks and positions the popup for the order's completion state.
        // UpdateCurTipInfo then fills both icon lists and the claim button.
        ShowTipInternal(orderItem.transform);
        UpdateCurTipInfo();
    }

    void ShowTipInternal(Transform clickTransform)
    {
        if (selectItem == null)
        {
            return;
        }

        RectTransform arrow = null;
        RectTransform rect = null;


        if (orderDataMgr.IsOrderComplete(selectItem.orderData))
        {
            tipCmplContainer.gameObject.SetActive(true);
            tipNotCmplContainer.gameObject.SetActive(false);
            arrow = tipArrow;
            rect = tipRect;
        }
        else
        {
            tipCmplContainer.gameObject.SetActive(false);
            tipNotCmplContainer.gameObject.SetActive(true);
            arrow = tipArrownotCmpl;
            rect = tipRectnotCmpl;
        }

        // The card's world x is first pushed inward so a span of the card's width fits on screen,
        // then clamped to the screen edges to place the arrow.
        var w = clickTransform.GetComponent<RectTransform>().rect.width;
        float originXPos = clickTransform.position.x + GetWorldDistanceToBounds(w, clickTransform.position.x);
        var leftBound = Camera.main.ScreenToWorldPoint(new Vector2(0, 0)).x;
        var rightBound = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, 0)).x;

        var posx = Mathf.Clamp(originXPos, leftBound, rightBound);
        arrow.transform.position = new Vector3(posx, arrow.transform.position.y, arrow.transform.position.z);


        var pos = rect.position;
        // The completed popup's width is used to keep the box on screen whichever popup is
        // showing. The box is centred on the arrow's x and then shifted inward.
        var localWidth = tipCmplContainer.rect.width;
        rect.transform.position = new Vector3(posx + GetWorldDistanceToBounds(localWidth, posx), pos.y, pos.z);
    }

    public void HideTip()
    {
        selectItem = null;
        tipCmplContainer.gameObject.SetActive(false);
        tipNotCmplContainer.gameObject.SetActive(false);

        if (rewardVideoBtn != null)
        {
            rewardVideoBtn.HideTip();
        }
    }

    private float GetBorderToScreen(Transform transform)
    {
        var size = (orderView.transform as RectTransform).rect;
        float viewportWidth = size.width;
        // Measures the item's x in orderView's local space, relative to its pivot.
        var pos = orderView.transform.InverseTransformPoint(transform.position);
        float xPos = pos.x;

        float itemWidth = (transform as RectTransform).rect.width;
        // The result is the slack between the item's half-width and the viewport's half-width.
        // Example: viewport 1000, item 200, x 450 gives 500-100-450 = -50, so the strip moves 50
        // to the left. At x -450 the function returns +50 and the strip moves right.
        float dis = (viewportWidth / 2) - (itemWidth / 2) - Mathf.Abs(xPos);
        if (dis > 0)
        {
            return 0;
        }
        return xPos > 0 ? dis : -dis;
    }

    /// <summary>
    /// 左右边界到中心的距离.
    /// </summary>
    /// <param name="localWidth">缩放比例为1的自身宽度.</param>
    private float GetWorldDistanceToBounds(float localWidth, float worldPosX)
    {
        //-- 左右边界.
        var leftBound = Camera.main.ScreenToWorldPoint(new Vector2(0, 0)).x;
        var rightBound = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height)).x;
        //-- 宽度变换为世界坐标.
        var pixelWidth = localWidth * AY_Utils.GetCanvasRoot().scaleFactor;
        // The local width is scaled by the canvas scaleFactor to get pixels. Those pixels are then
        // turned into a world width by taking the world x at that pixel column and subtracting the
        // left bound.
        var worldWidth = Camera.main.ScreenToWorldPoint(new Vector2(pixelWidth, 0)).x - leftBound;

        var leftPos = worldPosX - worldWidth / 2;
        var rightPos = worldPosX + worldWidth / 2;

        // A positive result pushes right and a negative result pushes left. If both edges
        // overflow, the left edge wins. Example: left bound -5, world width 2, x -4.5 gives a left
        // edge of -5.5, so the function returns 0.5.
        if (leftPos < leftBound)
        {
            return leftBound - leftPos;
        }
        if (rightPos > rightBound)
        {
            return rightBound - rightPos;
        }
        return 0;
    }

    private void UpdateCurTipInfo()
    {
        if (selectItem == null)
        {
            return;
        }

        OrderData order = selectItem.orderData;
        var requirements = order.requirements;

        // Slot j shows types[j], in the dictionary's key order. Slots beyond the number of
        // requirements are hidden, and requirements beyond the number of slots are not shown.
        List<int> types = new List<int>(requirements.Keys);
        for (int j = 0; j < productCmplDetailItems.Count; j++)
        {
            if (j < types.Count)
            {
                var pos = GetDetailItemPos(tipCmplContainer, j, types.Count);

                productCmplDetailItems[j].gameObject.SetActive(true);
                productCmplDetailItems[j].UpdateData(types[j], requirements[types[j]]);
                productCmplDetailItems[j].gameObject.transform.localPosition = pos;
            }
            else
            {
                productCmplDetailItems[j].gameObject.SetActive(false);
            }
        }

        for (int j = 0; j < productDetailItems.Count; j++)
        {
            if (j < types.Count)
            {
                var pos = GetDetailItemPos(tipNotCmplContainer, j, types.Count);

                productDetailItems[j].gameObject.SetActive(true);
                productDetailItems[j].UpdateData(types[j], requirements[types[j]]);
                productDetailItems[j].gameObject.transform.localPosition = pos;
            }
            else
            {
                productDetailItems[j].gameObject.SetActive(false);
            }
        }

        tip_Gold.text = order.rewardGold.ToString();
        // The claim box is sized to the gold text's preferred width plus 65 units of fixed room.
        var claimWidth = tip_Gold.preferredWidth + 65;
        tip_ClaimContainer.sizeDelta = new Vector2(claimWidth, tip_ClaimContainer.sizeDelta.y);
        // The claim button is visible only while the order is complete.
        tip_Claim.gameObject.SetActive(orderDataMgr.IsOrderComplete(order));
    }

    /// <summary>
    /// rect中间位置为（0,0）
    /// </summary>
    private Vector2 GetDetailItemPos(RectTransform container, int i, int totalCount)
    {
        float w = container.rect.width;
        // Positions are relative to the container's centre, so a single icon sits at (0,0).
        if (totalCount <= 1)
        {
            return Vector2.zero;
        }
        else if (totalCount == 2)
        {
            if (i == 0)
            {
                return new Vector2(-count2spacing / 2, 0);
            }
            else
            {
                return new Vector2(count2spacing / 2, 0);
            }
        }
        else
        {
            if (i == 0)
            {
                return new Vector2(-count3spacing, 0);
            }
            else if (i == 1)
            {
                return Vector2.zero;
            }
            else
            {
                return new Vector2(count3spacing, 0);
            }
        }
    }

    internal void PlayParticle()
    {
        // The keys are copied to a list first, then each card plays its particles.
        var list = new List<OrderData>(orderDic.Keys);
        for (int i = 0; i < orderDic.Keys.Count; i++)
        {
            if (list[i] == null)
                continue;

            orderDic[list[i]].PlayParticle();
        }
    }

    public void StopParticle()
    {
        var list = new List<OrderData>(orderDic.Keys);
        for (int i = 0; i < orderDic.Keys.Count; i++)
        {
            if (list[i] == null)
                continue;

            orderDic[list[i]].StopParticle();
        }
    }

    internal void CompleteOrders(OrderData orderData)
    {
        // Throws if the order has no card. The entry is removed before the card is destroyed, so
        // later updates and particle calls no longer reach it.
        OrderItem orderItem = orderDic[orderData];
        orderDic.Remove(orderData);

        HideTip();
        // Runs after the card leaves the dictionary, so the video and timer visibility reflects
        // the order manager's current active count.
        UpdateSpecialOrdersState();
        rewardVideoBtn.HideTip();

        Destroy(orderItem.gameObject);
    }


}
