/*
 * Builds, schedules and settles customer orders kept in the player's saved order state.
 * GenerateOrder checks capacity and calls GenerateOrderInternal, which asks GetOrderType for a
 * type (a call that also updates streak counters in player data), takes a product list from the
 * matching builder, then sizes quantities and sums gold and xp rewards. UpdateTime is meant to run
 * repeatedly: it measures time against either nextGenerationTime or lastCompleteTime plus
 * nextAddSeconds, generates an order when that point has passed and feeds the remaining seconds to
 * the UI timer. CompleteOrder takes the required products from stock, pays out and shortens a
 * pending delay. Lazily cached properties hold references taken from the GameManager singleton,
 * and the optional OrderPanel is only told about changes.
 */
using UnityEngine;
using System.Collections.Generic;

using System;
using System.Linq;

public class OrderDataMgr {

    /// <summary>
    /// Tag passed to every GameDebug call in this class.
    /// </summary>
    private const string OrderLogTag = "order";

	/// <summary>
	/// Optional UI link, set by SetLinkWithUI and cleared by SetUnlinkWithUI; generation, timer and
	/// refresh paths check it for null before use.
	/// </summary>
	private OrderPanel orderPanel;

	public OrderData curActiveOrder;

	/// <summary>
	/// GetOrderType picks one of these, and GenerateOrderInternal maps each value to its own
	/// product-list builder.
	/// </summary>
	public enum OrderType
	{
		Normal,
		Safe,
		HighLow,
		Easy,
	}


	/// <summary>
	/// These backing fields are filled on first access by the matching properties below and then
	/// reused.
	/// </summary>
	private OrdersData m_ordersData;
    private InitInfo m_orderInfo;
    private Dictionary<int, ProductData> m_products;
    private Dictionary<int, ProductInfo> m_productInfos;

	public int videoAddOrderCount = 3;

    public void SetLinkWithUI(OrderPanel panel) {
        orderPanel = panel;
    }

    public void SetUnlinkWithUI() {
        orderPanel = null;
    }

    /// <summary>
    /// 获取解锁显示的Product
    /// </summary>
    private ProductInfo GetMainProductInfo() {
        // List.Find returns the first product whose unlockLevelForOrder equals the current level,
        // in dictionary value order, or null when no product unlocks at this level.
        int playerLevel = MonoSingleton<GameManager>.Instance.playerDataMgr.playerData.level;
        List<ProductInfo> list = productInfos.Values.ToList();
        return list.Find(p => p.unlockLevelForOrder == playerLevel);
    }

    /// <summary>
    /// 获取level 中订单能出现的物品列表
    /// </summary>
    private List<ProductInfo> GetAllProductInfoInOrders(int level) {
        // Products are allowed one level ahead: level 2 gives calcLevel 3 and keeps products with
        // unlockLevelForOrder up to 3; at or past the last configured level the whole list comes
        // back unsorted.
        int calcLevel = level + 1;
        List<ProductInfo> list = productInfos.Values.ToList();
        
        if (calcLevel >= infoMgr.playerLevelInfo.Count) {
            return list;
        }
        
        List<ProductInfo> unlockedList = list.FindAll(p=> p.unlockLevelForOrder <= calcLevel); 
        // Ascending unlock order matters because GetNormalProductTypeList splits this list at the
        // main product's index into earlier and later unlocks.
        unlockedList.Sort((ProductInfo x , ProductInfo y) => {return x.unlockLevelForOrder.CompareTo(y.unlockLevelForOrder);});
        return unlockedList;
    }

	// 生成订单具体内容
	private OrderData GenerateOrderInternal(){
		
        // The id is taken first because GetOrderType uses it in its modulo tests for Safe orders.
        int id = getNewOrderId();

        int playerLevel = MonoSingleton<GameManager>.Instance.playerDataMgr.playerData.level;
        // GetOrderType also writes counters into player data, so calling it once per order keeps
        // the streaks consistent.
        OrderType newType = GetOrderType(id);
        GameDebug.Log(OrderLogTag, newType);
        OrderData data = new OrderData();        
        data.id = id;
        List<ProductInfo> randomProducts;
        switch (newType) {
            case OrderType.Safe:
                randomProducts = GetSafeProductList();
                break;
            case OrderType.HighLow:
                randomProducts = GetHighLowProductList();
                break;
            case OrderType.Easy:
                randomProducts = GetEasyProductList();
                break;
            case OrderType.Normal: default:
                randomProducts = GetNormalProductTypeList();
                break;
        }

        // Both arrays are indexed by level minus one, so level 1 reads element 0 and the arrays
        // need an entry for every reachable level.
        int minWeight = orderInfo.minWeightArr[playerLevel - 1];
        int maxWeight = orderInfo.maxWeightArr[playerLevel - 1];
        data.requirements = new Dictionary<int, int>();


        float mainProductWeight = infoMgr.initInfo.mainProductWeight;

		int rewardGold = 0;
        float tmpExp = 0;
        // Integer Random.Range excludes its maximum, so the +1 makes maxWeight reachable: min 4,
        // max 6 gives 4, 5 or 6.
        int mainNum = UnityEngine.Random.Range(minWeight, maxWeight + 1);

		for (int i = 0; i < randomProducts.Count; i++) {
			float numFactor = GetNumberFactor (randomProducts[i]);
			// Quantity is mainNum times the product's factor times its share from GetNumWeight,
			// never below 1; with mainNum 6, factor 1, three products and base weight 0.5, the
			// shares 0.5, 0.25, 0.25 give 3, 2 and 2.
			int itemNum = Mathf.Max(1, Mathf.RoundToInt(mainNum * numFactor * GetNumWeight(i, randomProducts.Count, mainProductWeight)));

            GameDebug.Log(OrderLogTag, string.Format("id: {0}, mainNum: {1}, needNum: {2}", randomProducts[i].productId, mainNum, itemNum));
			// Dictionary.Add throws on a repeated id, so every product-list builder has to return
			// distinct products.
			data.requirements.Add(randomProducts[i].productId, itemNum);

            // Each requirement adds its rounded price times quantity, at least 1 gold, so even
            // very cheap items pay something.
            int rewardPart = Mathf.RoundToInt(randomProducts[i].price * itemNum);
            if (rewardPart < 1) {
                rewardPart = 1;
            }
            rewardGold += rewardPart;
            tmpExp += randomProducts[i].exp * itemNum;
        }

        // Experience is summed as a float and rounded up once at the end: 0.4 exp times 3 items
        // gives 1.2, paid as 2.
        int rewardXp = Mathf.CeilToInt(tmpExp);
		
		data.rewardGold = rewardGold;
		data.rewardXp = rewardXp;

		// Customer icon is chosen uniformly; orderIcons must be non-empty or the index is out of
		// range.
		int randomId = UnityEngine.Random.Range(0, orderIcons.Count);
		data.customerId = orderIcons [randomId].Id;

		return data;
	}

    private float GetNumberFactor(ProductInfo productInfo) {
        // Listed special items scale their number with player level divided by
        // specialNumItemDevFactor; other items use their configured number unchanged.
        if (infoMgr.initInfo.specialNumItemIds.Contains(productInfo.productId)) {
            int devFactor = infoMgr.initInfo.specialNumItemDevFactor;
            int playerLevel = playerDataMgr.GetPlayerLevel();
            return (productInfo.number * playerLevel) / devFactor;
        } else {
            return productInfo.number;
        }
    }

	/// <summary>
	/// HighLow mixes the most plentiful owned products with the scarcest: with counts A 10, B 7, C
	/// 3, D 1 and num 3, the result is A, B and D.
	/// </summary>
	private List<ProductInfo> GetHighLowProductList() {
		List<int> productIds = new List<int> (playerDataMgr.playerData.products.Keys);
		// Comparing q against p sorts owned product ids by stock count in descending order.
		productIds.Sort((int p, int q)=>{ return ProductUtils.GetProductCount(q).CompareTo(ProductUtils.GetProductCount(p)); });

		int num = GetRandomTypeWeight();
		num = Mathf.Min(num, productIds.Count);
        // num is 0 only when nothing is owned or typeWeight is empty; the default plant is then
        // used so the order still has a requirement.
        if (num == 0) {
            List<ProductInfo> tmpList = new List<ProductInfo>();
            tmpList.Add(infoMgr.GetDefaultPlantInfo());
            return tmpList;
        } else if (num == 1) {
			List<ProductInfo> retList = new List<ProductInfo> ();
			retList.Add (infoMgr.GetProductInfo (productIds [0]));
			return retList;
		} else {
			//	0, num - 1
			List<ProductInfo> retList = new List<ProductInfo> ();
			for (int i = 0; i < num; i++) {
				if (i == num - 1) {
					retList.Add (infoMgr.GetProductInfo (productIds [productIds.Count - 1]));
				} else {
					retList.Add (infoMgr.GetProductInfo (productIds[i]));
				}
			}
			return retList;
		}
	}

	private List<ProductInfo> GetEasyProductList() {
		List<int> productIds = new List<int> (playerDataMgr.playerData.products.Keys);
		productIds.Sort((int p, int q)=>{ return ProductUtils.GetProductCount(q).CompareTo(ProductUtils.GetProductCount(p)); });

		// Integer Random.Range gives 2 or 3, capped by how many product types the player owns; the
		// most plentiful ones are taken.
		int num = UnityEngine.Random.Range (2, 4);
		num = Mathf.Min(num, productIds.Count);
        if (num == 0) {
            List<ProductInfo> tmpList = new List<ProductInfo>();
            tmpList.Add(infoMgr.GetDefaultPlantInfo());
            return tmpList;
        } else {
			List<ProductInfo> retList = new List<ProductInfo> ();
			for (int i = 0; i < num; i++) {
				retList.Add (infoMgr.GetProductInfo (productIds[i]));
			}
			return retList;
		}
	}

	/// <summary>
	/// Priority is: a running Easy streak, a new Easy streak, HighLow, then Safe or Normal; only
	/// Normal orders advance the H and E counters. With easyFrequency 5 and easyCountOnce 3, five
	/// Normal orders are followed by three Easy ones when at least two products are owned.
	/// </summary>
	public OrderType GetOrderType(int newOrderId)
	{
        int playerLevel = MonoSingleton<GameManager>.Instance.playerDataMgr.playerData.level;
        int normalOrderCountH = playerDataMgr.playerData.normalOrderCountH;
        int normalOrderCountE = playerDataMgr.playerData.normalOrderCountE;
        int curEasyCount = playerDataMgr.playerData.curEasyCount;

        int highLowFrequency = infoMgr.initInfo.highLowFrequency;
        int easyFrequency = infoMgr.initInfo.easyFrequency;
        int easyCountOnce = infoMgr.initInfo.easyCountOnce;
        int safeOrderLimitLevel = infoMgr.initInfo.safeOrderLimitLevel;
        int normalOrderTimeInLimit = infoMgr.initInfo.normalOrderTimeInLimit;
        int sumProduct = playerDataMgr.playerData.products.Count();

        // sumProduct is the number of product entries the player holds; Easy needs at least two of
        // them and HighLow at least one.
        if (curEasyCount > 0 && sumProduct >= 2) {
            playerDataMgr.playerData.curEasyCount = curEasyCount - 1;
            return OrderType.Easy;
        } else if (normalOrderCountE != 0 && normalOrderCountE % easyFrequency == 0 && sumProduct >= 2) {
            // One Easy order is returned now, so the remaining streak is easyCountOnce minus one.
            playerDataMgr.playerData.curEasyCount = easyCountOnce - 1;
            playerDataMgr.playerData.normalOrderCountE = 0;
            return OrderType.Easy;
        } else if (normalOrderCountH != 0 && normalOrderCountH % highLowFrequency == 0 && sumProduct >= 1) {
            playerDataMgr.playerData.normalOrderCountH = 0;
            return OrderType.HighLow;
        } else {
            int safeOrderLimitLevel2 = infoMgr.initInfo.safeOrderLimitLevel;
            // Safe is used on every safeOrderTime-th id and for all orders up to
            // safeOrderLimitLevel; at those low levels each normalOrderTimeInLimit-th id becomes
            // Normal instead, e.g. with that value 4, ids 4, 8 and 12 are Normal.
            bool useSafe =  newOrderId % orderInfo.safeOrderTime == 0 || playerLevel <= safeOrderLimitLevel2;
            if (playerLevel <= safeOrderLimitLevel2 && newOrderId % normalOrderTimeInLimit == 0) {
                useSafe = false;
            }
            if (useSafe) {
                return OrderType.Safe;
            } else {
                playerDataMgr.playerData.normalOrderCountH = normalOrderCountH + 1;
                playerDataMgr.playerData.normalOrderCountE = normalOrderCountE + 1;

        	    return OrderType.Normal;
            }
        }
	}

	/// <summary>
	/// The first product gets baseWeight and the others split the remainder evenly, so shares add
	/// up to 1: four products with 0.4 get 0.4, 0.2, 0.2, 0.2; one product gets everything.
	/// </summary>
	private float GetNumWeight(int idx, int typeNum, float baseWeight) {
		if (typeNum == 1) {
			return 1f;
		} else {
			if (idx == 0) {
				return baseWeight;
			} else {
                return (1f - baseWeight) / (typeNum - 1);
            }
		}
	}

    public bool IsOrderFull() {
		int activeOCnt = ordersData.activeOrders.Count;
		return activeOCnt >= orderInfo.maxOrderCnt;
    }

    /// <summary>
    /// 生成新的订单
    /// </summary>
	public void GenerateOrder() {
        if (IsOrderFull()) {
	        return;
        }
        // Clearing nextAddSeconds puts UpdateTime back into nextGenerationTime mode until the
        // full-queue branch below sets a delay again.
        ordersData.nextAddSeconds = 0;


        OrderData data = GenerateOrderInternal();
        ordersData.activeOrders.Add(data);

		GameDebug.Log(OrderLogTag, string.Format("GenerateOrder id:{0}", data.id));
        if (orderPanel != null) {
	        orderPanel.GenerateOrder(data);
        }
        // Refreshes every displayed order's completion state, since the new order may already be
        // fulfilled by current stock.
        CheckOrders();
        
        // While the scheduled time is still ahead, this order was added outside the timer, so the
        // existing schedule is kept.
        if (GameManager.GetCurTime() < ordersData.nextGenerationTime) {
            // 也许是插入订单
            return;
        }
        // When the queue is now full, the delay is stored in nextAddSeconds and measured from
        // lastCompleteTime by UpdateTime; otherwise it becomes an absolute nextGenerationTime.
        int offset = GetNextOrderTimeOffset();
        if (IsOrderFull()) {
            ordersData.nextGenerationTime = DateTime.MinValue;
            ordersData.nextAddSeconds = offset;
        } else {
            ordersData.nextGenerationTime = GameManager.GetCurTime().AddSeconds(offset);
            ordersData.nextAddSeconds = 0;
        }

        ordersData.lastGivenOrderId = data.id;
        GameDebug.Log(OrderLogTag, string.Format("修改 nextGenerateTime: {0}, from Now: {1} seconds", ordersData.nextGenerationTime, offset));
	}

    private int GetNextOrderTimeOffset() {
        int curCount = ordersData.activeOrders.Count;
        int playerLevel = playerDataMgr.playerData.level;
        int safeOrderLimitLevel = infoMgr.initInfo.safeOrderLimitLevel;
        
        // Integer Random.Range excludes its maximum: a short 1 to lowLevelTime wait while few
        // orders are shown or at low level; otherwise, with lowLevelTime 5, highLevelTime 20,
        // unitTime 3 and 4 orders, 17 to 32 seconds.
        if (curCount < orderInfo.cntInScreen || playerLevel <= safeOrderLimitLevel) {
            return UnityEngine.Random.Range(1, orderInfo.lowLevelTime + 1);
        } else {
            return UnityEngine.Random.Range(orderInfo.lowLevelTime, orderInfo.highLevelTime + 1) + orderInfo.unitTime * curCount;
        }
    }

	/// <summary>
	/// 新手前期 normal 订单 产品需求必须在屏幕内
	/// </summary>
	private List<ProductInfo> GetNormalProductTypeList() {
		List<ProductInfo> productList = new List<ProductInfo>();

        int playerLevel = MonoSingleton<GameManager>.Instance.playerDataMgr.playerData.level;
        int randomTypeWeight = GetRandomTypeWeight();
        int safeOrderLimitLevel = infoMgr.initInfo.safeOrderLimitLevel;
        // Early levels limit the number of product types: level 1 allows one, level 2 two, and at
        // most two up to safeOrderLimitLevel.
        if (playerLevel <= 2) {
            randomTypeWeight = Mathf.Min(playerLevel, randomTypeWeight);
        }
        if (playerLevel <= safeOrderLimitLevel) {
            randomTypeWeight = Mathf.Min(randomTypeWeight, 2);
        }

        ProductInfo mainProduct = GetMainProductInfo();

        int mainProductCnt = GetProductCountInOrder(mainProduct);
        // Once the level's main product already appears in maxMainProductCnt active orders,
        // another product from the unlocked list becomes the main one.
        bool autoAddMainProduct = mainProductCnt >= orderInfo.maxMainProductCnt;

        List<ProductInfo> curLevelList;
        // At level 1 the type limit is 1, so the filling loop below never runs and the order asks
        // only for the main product.
        if (playerLevel == 1) {
            productList.Add(mainProduct);

            curLevelList = new List<ProductInfo>() { mainProduct };
        } else if (playerLevel == 2) {
            if (autoAddMainProduct) {
                // Level 2 with a saturated main product falls back to the level-0 list, whose
                // first entry is the earliest unlock.
                curLevelList = GetAllProductInfoInOrders(playerLevel - 2);
                mainProduct = curLevelList[0];
                randomTypeWeight = Mathf.Min(randomTypeWeight, curLevelList.Count);
            } else {
                curLevelList = GetAllProductInfoInOrders(playerLevel - 1);
            }
            productList.Add(mainProduct);
        } else {
            if (autoAddMainProduct) {
                curLevelList = GetAllProductInfoInOrders(playerLevel - 1);
	            int randomMainIndex = UnityEngine.Random.Range(0, curLevelList.Count);
	            mainProduct = curLevelList[randomMainIndex];
            } else {
                curLevelList = GetAllProductInfoInOrders(playerLevel - 1);
            }
            productList.Add(mainProduct);
        }

        // The main product's index splits the sorted list: with probability mainProductWeight an
        // earlier unlock is drawn, otherwise a later one.
        int mainIndex = curLevelList.IndexOf(mainProduct);
        float mainProductWeight = orderInfo.mainProductWeight;

        while(productList.Count < randomTypeWeight) {
            float random = UnityEngine.Random.Range(0f, 1f);
            ProductInfo randomProduct;
            if (random < mainProductWeight) {
                randomProduct = GetRandomWeight(curLevelList.GetRange(0, mainIndex));
            } else {
				// Clamped at zero so GetRange gets a valid count when the main product is the last
				// entry.
				int tCnt = Mathf.Max(0, curLevelList.Count - mainIndex - 1);
                randomProduct = GetRandomWeight(curLevelList.GetRange(mainIndex + 1, tCnt));
            }
            
            // A null draw from an empty side or a duplicate is skipped and the loop draws again
            // until enough distinct types are found.
            if (randomProduct != null && !productList.Contains(randomProduct)) {
                productList.Add(randomProduct);
            }
        }
        return productList;
	}

	/// <summary>
	/// Counts active orders that require the product at all, whatever the quantity.
	/// </summary>
	private int GetProductCountInOrder(ProductInfo mainProduct) {
		int cnt = 0;
		for (int idx = 0; idx < ordersData.activeOrders.Count; idx++) {
			if (ordersData.activeOrders[idx].requirements.ContainsKey(mainProduct.productId)) {
				cnt++;
			}
		}
		return cnt;
	}

    /// <summary>
    /// safe-order 所有订单链中涉及的物品
    /// </summary>
    private List<ProductInfo> GetSafeProductList() {
        // Safe products are those the player can make now: outputs of owned plants, plus outputs
        // of building and animal recipes whose input is already in that set.
        List<ProductInfo> safeProductList = new List<ProductInfo>();
        Dictionary<int, ProductInfo> safeDic = new Dictionary<int, ProductInfo>();

        List<BaseGridData> gridDatas = playerDataMgr.playerData.gridDatas;
        int playerLevel = playerDataMgr.playerData.level;

        Dictionary<int, BaseGridInfo> tmpGridDic = new Dictionary<int, BaseGridInfo>();
        // Each grid type is looked up once even when the player owns several grids of it.
        for (int i = 0; i < gridDatas.Count; i++) {
            if (!tmpGridDic.ContainsKey(gridDatas[i].IdNum)) {
                tmpGridDic.Add(gridDatas[i].IdNum, infoMgr.GetGridInfo(gridDatas[i].IdNum));
            }
        }

        List<RecipeInfo> recipeList = new List<RecipeInfo>();
        List<int> allRipeIds = new List<int>();

        /// 先放所有plant
        foreach (BaseGridInfo grid in tmpGridDic.Values) {
            if (grid.type == GridType.Plant) {
                allRipeIds.Add(infoMgr.GetRecipeInfo(grid.recipeId[0]).outputId);
            }
        }
        foreach (BaseGridInfo grid in tmpGridDic.Values) {
            if (grid.type == GridType.Building || grid.type == GridType.Animal) {
                // Only every maxLevel-th recipe entry is read: with maxLevel 3 and nine entries,
                // indices 0, 3 and 6.
                for (int i = 0; i < grid.recipeId.Length; i+=grid.maxLevel) {
                    RecipeInfo recipe = infoMgr.GetRecipeInfo(grid.recipeId[i]);
                    // A recipe counts only when unlocked strictly below the current level and its
                    // input was added by a plant or by a grid visited earlier in this single pass.
                    if (recipe != null && recipe.unlockLevel < playerLevel) {
                        if (allRipeIds.Contains(recipe.inputId)) {
                            if (!allRipeIds.Contains(recipe.outputId)) {
                                allRipeIds.Add(recipe.outputId);
                            }
                        }
                    }
                }
            }
        }

        for (int i = 0; i < allRipeIds.Count; i++) {
            ProductInfo prod = infoMgr.GetProductInfo(allRipeIds[i]);
            if (prod != null) {
                safeProductList.Add(prod);
            }
        }

        // The product that unlocks at the current level is dropped, so Safe orders ask only for
        // items that are already established.
        ProductInfo mainProductInfo = GetMainProductInfo();
        if (safeProductList.Contains(mainProductInfo)) {
            safeProductList.Remove(mainProductInfo);
        }


        // An empty result falls back to the configured default product, so a Safe order always has
        // a requirement.
        if (safeProductList.Count == 0) {
            safeProductList.Add(infoMgr.GetProductInfo(orderInfo.defaultProductId));
        }

        int num = GetRandomTypeWeight();
        num = Mathf.Min(safeProductList.Count, num);

		List<ProductInfo> retList = new List<ProductInfo>();
        int safeLevel = infoMgr.initInfo.safeOrderLimitLevel;
        // Up to safeOrderLimitLevel the list is ordered by SortWithCurPlantsInGrid and its first
        // entries taken; above it, distinct products are drawn at random.
        if (playerLevel <= safeLevel) {
            safeProductList = playerDataMgr.SortWithCurPlantsInGrid(safeProductList);
			for (int i = 0; i < num; i++) {
				retList.Add(safeProductList[i]);
			}
        } else {
            while (retList.Count < num) {
                int index = UnityEngine.Random.Range(0, safeProductList.Count);
                if (!retList.Contains(safeProductList[index])) {
                    retList.Add(safeProductList[index]);
                }
            }
        }
        return retList;
    }

	/// <summary>
	/// Cumulative draw over typeWeight: with weights 0.5, 0.3, 0.2 and a roll of 0.6, the first
	/// step leaves 0.1 and the second -0.2, so 2 types are returned; a roll left over after all
	/// weights returns the array length.
	/// </summary>
	private int GetRandomTypeWeight() {
		float random = UnityEngine.Random.Range(0f, 1f);
		float[] typeWeight = infoMgr.initInfo.typeWeight;
		for (int i = 0; i < typeWeight.Length; i++) {
			random -= typeWeight[i];
			if (random <= 0) {
				return i + 1;
			}
		}
        return typeWeight.Length;
	}

    /// <summary>
    /// 权重随机获取
    /// </summary>
	private ProductInfo GetRandomWeight(List<ProductInfo> list) {
        // Returns null on an empty list, which GetNormalProductTypeList treats as a failed draw.
        if (list == null || list.Count == 0) {
            return null;
        }

        //权重和  
	    float sum = 0;  
	    for(int i = 0; i < list.Count; i++) {  
	        sum += list[i].weight;
	    }  

	    //随机值  
	    float random = UnityEngine.Random.Range(0, sum);  
	      
	    for(int i = 0; i < list.Count; i++) {  
	         random -= list[i].weight;  
	        //当随机值小于权重对应的值时，返回权重的索引
	        if(random < 0) {  
	            return list[i];
	        }
	    }

	    return list[list.Count - 1];
	}

	public int GetCooldownFromActiveOrdersCount() {
		return 0;
	}

    private int getNewOrderId() {
        // The counter lives in saved order data, so ids keep increasing across sessions.
        ordersData.lastGivenOrderId += 1;
        return ordersData.lastGivenOrderId;
    }

    public void UpdateTime() {
		float interval;
		// 没有被补过订单，计算下一次订单间隔时间
		if (ordersData.nextAddSeconds == 0) {
			interval = (float)(GameManager.GetCurTime() - ordersData.nextGenerationTime).TotalSeconds;
			// lastNextBegin records which mode was used, so CompleteOrder knows whether to shorten
			// nextAddSeconds.
			ordersData.lastNextBegin = false;
		} else {
			interval = (float)(GameManager.GetCurTime() - ordersData.lastCompleteTime).TotalSeconds - ordersData.nextAddSeconds;
			ordersData.lastNextBegin = true;
		}
		// 到了下一次订单生成时间了
		if (interval > 0) {
			GenerateOrder();
		}

        // 计时器位置
		if(IsShowTimer() && orderPanel != null) {
            // The panel receives the seconds remaining, the negated interval, and only while the
            // queue has room.
            orderPanel.UpdateTimer(-interval);
        }
	}

	private bool IsShowTimer() {
		return !IsOrderFull();
	}

	public void CompleteOrder(OrderData orderData) {
		List<OrderData> orders = ordersData.activeOrders;
		if (orders.Contains(orderData)) {
			// 播放完成订单需求的音效
			AudioHelper.PlaySound("fufillorder", String.Empty);

			// 当前精确时间
            DateTime curTime = GameManager.GetCurTime();
            // Time spent since the last completion is taken off a pending delay, keeping the same
            // deadline: a 40 second delay with the last completion 15 seconds ago leaves 25
            // counted from now.
            if (curTime > ordersData.lastCompleteTime) {
                float detalTime = (float)(curTime - ordersData.lastCompleteTime).TotalSeconds;
                ordersData.lastCompleteTime = curTime;
                if (ordersData.lastNextBegin) {
                    ordersData.nextAddSeconds -= Mathf.RoundToInt(detalTime);
                    if (ordersData.nextAddSeconds < 0) {
                        ordersData.nextAddSeconds = 0;
                    }
                } 
            }

			ordersData.completedOrders++;
			// 移除对应物品
			foreach (int id in orderData.requirements.Keys) {
				ProductUtils.RemoveProduct (id, orderData.requirements [id]);
			}
            MonoSingleton<GameManager>.Instance.playerDataMgr.AddXp(orderData.rewardXp);

            GoodsManager.IncreaseGoods("gold", orderData.rewardGold, GameItemSourceId.GET_ITEM_SOURCE_ORDER);
			// 从订单链表中移除完成的订单
			orders.Remove(orderData);
			
            // Remaining orders are re-checked because the stock they depend on has just dropped.
            CheckOrders();

			orderPanel.CompleteOrders(orderData);

			ADHelper.ADGroupUtil.ShowInterstitialAdByOreder();
		} else {
			GameDebug.LogError(OrderLogTag, string.Format("order Not Exist! Details:{0}.", orderData.ToString()));
		}
	}

	public void CheckOrders() {
		List<OrderData> orders = ordersData.activeOrders;
		// Only updates the panel; no order is changed or removed here.
		for (int i = 0; i < orders.Count; i++) {
			bool isComplete = IsOrderComplete(orders[i]);
			if(orderPanel != null) {
				orderPanel.UpdateData(orders[i], isComplete);
			}
		}
	}

	/// <summary>
	/// An order with no requirements counts as complete; the loop stops at the first unmet
	/// requirement.
	/// </summary>
	public bool IsOrderComplete (OrderData order) {
		bool bFinish = true;
		foreach (int id in order.requirements.Keys) {
			if (!IsOrderRequirementCompleted(order, id)) {
				bFinish = false;
				break;
			}
		}
		return bFinish;
	}

	public bool IsOrderRequirementCompleted(OrderData orderData, int productId) {
		// The indexer throws when productId is not one of the order's requirements.
		int num = orderData.requirements[productId];
		return ProductUtils.GetProductCount(productId) >= num;
	}


    public int GetCurActiveOrderCount() {
        // Reads the backing field, so ordersData must have been accessed once before this call.
        return m_ordersData.activeOrders.Count;
    }

    /// <summary>
    /// The first access fetches the player's saved orders object and keeps it; later reads return
    /// the same object, so changes made here go into player data.
    /// </summary>
    public OrdersData ordersData {
        get {
	        if (m_ordersData == null) {
	            m_ordersData = MonoSingleton<GameManager>.Instance.playerDataMgr.playerData.orders;
	        }
	        return m_ordersData;
	    }
    }

	public InitInfo orderInfo {
		get {
			if(m_orderInfo == null) {
				m_orderInfo = MonoSingleton<GameManager>.Instance.infoMgr.initInfo;
			}
			return m_orderInfo;
		}
	}

    public Dictionary<int, ProductData> products {
        get {
	        if (m_products == null) {
	            m_products = MonoSingleton<GameManager>.Instance.playerDataMgr.playerData.products;
	        }
	        return m_products;
	    }
    }

    private Dictionary<int, ProductInfo> productInfos {
        get {
	        if (m_productInfos == null) {
	            m_productInfos = MonoSingleton<GameManager>.Instance.infoMgr.productInfos;
	        }
	        return m_productInfos;
	    }
    }

    /// <summary>
    /// Resolved on every access rather than cached, unlike the properties above.
    /// </summary>
    private InfoMgr infoMgr {
        get {
            return MonoSingleton<GameManager>.Instance.infoMgr;
        }
    }

    private PlayerDataMgr playerDataMgr {
        get {
            return MonoSingleton<GameManager>.Instance.playerDataMgr;
        }
    }

    private List<OrderIcon> orderIcons {
        get {
            return infoMgr.orderIcons;
        }
    }

	/// <summary>
	/// lastCompleteTime starts at now and nextAddSeconds at 0, so UpdateTime begins in
	/// nextGenerationTime mode.
	/// </summary>
	public OrdersData CreateDefaultOrderData() {
		return new OrdersData {
			activeOrders = new List<OrderData>(),
            lastCompleteTime = GameManager.GetCurTime(),
			nextAddSeconds = 0
		};
	}

	/// <summary>
	/// Calls GenerateOrder repeatedly; once the queue is full the remaining calls return without
	/// adding.
	/// </summary>
	public void InitDefaultOrder() {
		int count = infoMgr.initInfo.initOrderCount;
		for (int i = 0; i < count; i++) {
			GenerateOrder();
		}
	}

	public void PrintOrdersData() {
		GameDebug.Log(OrderLogTag, ordersData.ToString());
	}
}
