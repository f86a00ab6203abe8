/// <summary>
/// 业务管理器
/// </summary>
public class BusinessManager : Singleton<BusinessManager>
{
    /// <summary>
    /// 奖励业务类
    /// </summary>
    public AwardBiz awardBiz;
    /// <summary>
    /// Built once through Singleton&lt;BusinessManager&gt;.Instance, together with its single
    /// AwardBiz.
    /// </summary>
    public BusinessManager()
    {
        awardBiz = new AwardBiz();
    }
}
