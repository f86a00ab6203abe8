/*
 * Holds the tunable numbers deserialized from one JSON object by InfoMgr.Load: starting currencies
 * and item ids, leaf timing, gem costs and times for speed-ups and doubling, and order generation
 * settings. Of these, InfoMgr reads secondsPerGem to price speed-ups and defaultPlantId to find
 * the starter crop.
 */
using System.Collections.Generic;

//初始与调节参数(Data/orders)
public class InitInfo
{
    #region 初始
    public int defaultCoinCount;
    public int defaultGemCount;
    public int MaxGemCount;

    public int defaultPlantId;//新手作物
    public int defaultProductId;//没有可选产品时订单用的产品
    public int defaultLeafId;
    public int defaultSeedId;
    public int defaultCowId;
    public int defaultChickId;
    public int defaultBakeryId;
    public int defaultJuiceId;

    //未知种子的图片
    public int undefineSingle;
    public int undefineDouble;
    #endregion

    #region 叶子出现间隔(秒)
    public int minLeafTime;
    public int maxLeafTime;
    #endregion

    #region 加速与加倍
    public int secondsPerGem;//钻石加速:每个钻石的秒数
    public int doubleHarvestCost;
    public int doubleSeedsCost;
    public int speedUpHarvestTime;
    public int speedUpSeedsTime;
    public int addOrderCost;
    #endregion

    #region 订单
    public int initOrderCount;
    public int maxOrderCnt;
    public int cntInScreen;
    public int lowLevelTime;
    public int highLevelTime;
    public int unitTime;
    public int safeOrderTime;
    public int safeOrderLimitLevel;
    public int normalOrderTimeInLimit;
    public int highLowFrequency;
    public int easyFrequency;
    public int easyCountOnce;
    public int maxMainProductCnt;
    public float mainProductWeight;
    public float[] typeWeight;//订单产品种类数(1,2,3...)的概率
    public int[] minWeightArr;//按玩家等级-1
    public int[] maxWeightArr;
    public List<int> specialNumItemIds;
    public int specialNumItemDevFactor;
    #endregion
}
