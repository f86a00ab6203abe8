/*
 * Receives rewarded-video results and holds the effects an ad reward can trigger: extra orders and
 * a timed double harvest.
 */
using SelbeRix.Ads;
using UnityEngine;

/// <summary>
/// 奖励业务类
/// </summary>
public class AwardBiz
{
    /// <summary>
    /// 广告回调
    /// </summary>
    public void adCallBack(string adType, RewardVideoStatus status)
    {
        // Only a successful video goes on; each listed ad type then breaks out of the switch
        // without further action.
        if (status != RewardVideoStatus.Successed)
            return;
        GameDebug.Log("Test", "奖励类型:" + adType);
        switch (adType)
        {
            case "RV_2xSeed":
                break;
            case "RV_2xHarvest":
                break;
            case "RV_NewOrder":
                break;
            case "RV_InitPlant":
                break;
            case "RV_InitBuilding":
                break;
            case "RV_Grow":
                break;
            case "RV_Production":
                break;
            case "INTER_Order":
                break;
            case "INTER_Shop":
                break;
        }
    }
    private void DoSpeedUpEffect()
    {
        OrderDataMgr orderDataMgr = GameManager.Instance.orderDataMgr;
        // Generates as many new orders as videoAddOrderCount holds.
        int count = orderDataMgr.videoAddOrderCount;
        for (int i = 0; i < count; i++)
        {
            orderDataMgr.GenerateOrder();
        }
    }

    private void DoSpeedUpHarvest()
    {
        // Starts the double-harvest timer; PlayerData.CanDoubleHarvest stays true while it is
        // above zero.
        GameManager.Instance.playerDataMgr.playerData.doubleHarvestTimer = GameManager.Instance.infoMgr.initInfo.speedUpHarvestTime;
    }
}
