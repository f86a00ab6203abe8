//产品信息(Data/product)
public class ProductInfo
{
    public int productId;

    /// <summary>
    /// 玩家到这个等级时,订单以它为主要产品
    /// </summary>
    public int unlockLevelForOrder;

    /// <summary>
    /// 订单中每个的金币奖励
    /// </summary>
    public float price;

    /// <summary>
    /// 订单中每个的经验奖励
    /// </summary>
    public float exp;

    /// <summary>
    /// 订单需求数量系数
    /// </summary>
    public float number;

    /// <summary>
    /// 订单随机权重
    /// </summary>
    public float weight;

    /// <summary>
    /// ProductDetailItem passes this key to ResourcesManager to get the icon sprite.
    /// </summary>
    public int ResourcesID;

    public int DictionariesID;
}
