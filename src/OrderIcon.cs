//订单顾客头像(Data/orderIcons)
public class OrderIcon
{
    /// <summary>
    /// The value orders store as customerId.
    /// </summary>
    public int Id;
    public int ResourcesID;
}
