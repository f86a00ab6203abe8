/*
 * Decides whether to show an interstitial after an order completes or after a shop click. Five
 * tiers from the ad table each set a start count and a spacing, and the highest tier whose start
 * has been reached applies. Within one day, a minimum time since the last shown ad must also pass.
 * The last show time, its date and the shop click count are saved through AY_Data, so they survive
 * restarts.
 */
using UnityEngine;
using SelbeRix.Ads;
using RalbeVex.Public;
using System.Collections.Generic;
using System;

public class InterstitialLimitCondition
{
	public int startOrder;
	public int perOrder;   //间隔订单数，用于计算播放广告的订单数  
	public int timeInterval; //总时间间隔
	public int shopClickCounts;//商店点击次数

}

public class ADInsert 
{
	/// <summary>
	/// Seconds since UTC midnight, from ADHelper.getTime, when the interstitial callback last
	/// fired; it only means something together with lastDate.
	/// </summary>
	private float last = 0;
	private string lastDate=null;
	/**  从商店的点击次数存档   **/
	private int clickNum =0;
	/// <summary>
	/// Shop click count before the latest setClick call. It is not saved, so it starts at 0 on each
	/// launch.
	/// </summary>
	private int lastClick=0;
	//上次播放插屏广告时间 开始变量
	private string lastADTime ;
	private List<InterstitialLimitCondition> ordersCountLimit = new List<InterstitialLimitCondition> ();
	public void InitAdsShowConditions()
	{
		//循环获取 1、关卡订单等级级别板块的条件 每次取出来的都是 行数
		for(int i=0;i<5;i++){
			InterstitialLimitCondition limitCondition = new InterstitialLimitCondition();
			limitCondition.startOrder = MonoSingleton<GameManager>.Instance.infoMgr.adLibrary[i+5].number;
            limitCondition.perOrder = MonoSingleton<GameManager>.Instance.infoMgr.adLibrary[i].number;
			limitCondition.shopClickCounts = MonoSingleton<GameManager>.Instance.infoMgr.adLibrary[12].number;
			limitCondition.timeInterval = MonoSingleton<GameManager>.Instance.infoMgr.adLibrary[11].number;
			ordersCountLimit.Add (limitCondition);
		}
		try{
			// All three values live under the "lastADInsertTime" section; a missing value leaves
			// the field at its default of 0 or null.
			string savedTime = AY_Data.GetString("lastADInsertTime", "key", string.Empty);
			if ( !string.IsNullOrEmpty(savedTime))
			{
				last = Convert.ToSingle(savedTime);
			}

			string savedClickNum = AY_Data.GetString("lastADInsertTime", "number", string.Empty);
			if ( !string.IsNullOrEmpty(savedClickNum))
			{
				clickNum = Convert.ToInt32(savedClickNum);
			}

			string savedDate = AY_Data.GetString("lastADInsertTime", "dateTime", string.Empty);
			if ( !string.IsNullOrEmpty(savedDate))
			{
				lastDate = savedDate;
			}
		}catch(Exception e){
		}
	}

	// 记录如何播放插屏广告（1:递增组播放条件，2：播放条件done，3：播放
	public bool ShowInterstitialAdByOreder()
    {
		bool isCanPlay = true; 
		if (ADHelper.IsRemoveInterstitialAd()) { 
			isCanPlay = false;
		} else if (!isOverGroup1()) {
			isCanPlay = false;
		}else{
			int curCompletedOrder = MonoSingleton<GameManager>.Instance.playerDataMgr.playerData.orders.completedOrders;
			int k=0;
			// Scans from the last tier down and takes the first one whose start has been reached;
			// tier 0 is used if none has.
			for(int e = ordersCountLimit.Count-1 ;e>=0;e--){
				if(curCompletedOrder >= ordersCountLimit[e].startOrder){
					k = e;
					break;
				}
			}
			if(CommonUtils.checkIsSameDay(lastDate,ADHelper.ADGroupUtil.ADVideo.getCurDate()) && !string.IsNullOrEmpty(lastDate)){
				// Counts are 1-based from the tier start: with startOrder 10 and perOrder 3,
				// orders 12, 15 and 18 pass, while 13 and 14 do not.
				if((curCompletedOrder-ordersCountLimit[k].startOrder+1)%ordersCountLimit[k].perOrder==0){
					if(ADHelper.getTime()-last<ordersCountLimit[k].timeInterval){
						isCanPlay=false;
					}
					else if(((curCompletedOrder-ordersCountLimit[k].startOrder==0&&lastClick+1==curCompletedOrder)))
					{
						isCanPlay=false;
					}
				}else{
					isCanPlay = false;
				}

			}else{//新的一天刚开始直接达到点击次数就展示
				// With no ad shown yet today, or none ever (empty lastDate), the time gap is
				// skipped and only the spacing rule applies.
				if((curCompletedOrder-ordersCountLimit[k].startOrder+1)%ordersCountLimit[k].perOrder!=0){
					isCanPlay = false;
				}
			}
		}
		if (isCanPlay) {
			// The saved time and date are updated in the callback, whatever status it reports, so
			// the gap is measured from the callback and not from this call. The return value is
			// the decision only, not proof that an ad was displayed.
			SelbeRix.Ads.AdsService.ShowInterstitial (ADHelper.INTER_ORDER, delegate(InterstitialStatus detail)  
			{  
				last = ((int)ADHelper.getTime());         
				lastDate = ADHelper.ADGroupUtil.ADVideo.getCurDate();
				AY_Data.SetString("lastADInsertTime", "key", last.ToString(), true);               
				AY_Data.SetString("lastADInsertTime","dateTime",lastDate,true);
			});
		}
		if (ADHelper.testLog) {
			Debug.LogError ("  点击订单次数:" + MonoSingleton<GameManager>.Instance.playerDataMgr.playerData.orders.completedOrders+ "能否播放插屏广告：" + isCanPlay + "  当前广告次数间隔:" + (ADHelper.getTime () - last)
				+ "  上次播放广告时间:" + last + "  游戏时间:" + ADHelper.getTime () + " 表内配置的间隔" + ordersCountLimit [0].perOrder
				+ " 表内配置的时间间隔:"+ ordersCountLimit [0].timeInterval+SelbeRix.Ads.AdsService.IsInterstitialAvailable (ADHelper.INTER_ORDER)
			);
			}
		return isCanPlay;
    }

	//---------------------- 逻辑计算---------------------
	public bool ShowInterstitialAdByShop(int StorageClickTimes=0)
    {
			bool isCanPlay = true; 
			if (ADHelper.IsRemoveInterstitialAd()) { 
				isCanPlay = false;
			} else {
				//计算角标
			StorageClickTimes = setClick();
			// The shop path is also gated by completed orders, not by clicks.
			if (!isOverGroup1()) {
					isCanPlay = false;
				}else{
				int k=0;
				for(int e = ordersCountLimit.Count-1 ;e>=0;e--){
					if(StorageClickTimes >= ordersCountLimit[e].startOrder){
						k = e;
						break;
					}
				}
				if(CommonUtils.checkIsSameDay(lastDate,ADHelper.ADGroupUtil.ADVideo.getCurDate()) && !string.IsNullOrEmpty(lastDate)){
					// Same rule as for orders, but spaced by shopClickCounts: with start 5 and
					// spacing 4, clicks 8, 12 and 16 pass.
					if((StorageClickTimes-ordersCountLimit[k].startOrder+1)%ordersCountLimit[k].shopClickCounts==0){
						if(ADHelper.getTime()-last<ordersCountLimit[k].timeInterval){
							isCanPlay=false;
						}
						else if(((StorageClickTimes-ordersCountLimit[k].startOrder==0&&lastClick+1==StorageClickTimes)))
						{
							isCanPlay=false;
						}
					}else{
						isCanPlay = false;
					}

				}else{//新的一天刚开始直接达到点击次数就展示
					if((StorageClickTimes-ordersCountLimit[k].startOrder+1)%ordersCountLimit[k].shopClickCounts!=0){
						isCanPlay = false;
					}
				}
			}
			if (isCanPlay) {
				SelbeRix.Ads.AdsService.ShowInterstitial (ADHelper.INTER_SHOP, delegate(InterstitialStatus detail) {
					
					last =((int)ADHelper.getTime());                   
					lastDate = ADHelper.ADGroupUtil.ADVideo.getCurDate();
					AY_Data.SetString ("lastADInsertTime", "key", last.ToString (), true);               
					AY_Data.SetString ("lastADInsertTime", "dateTime", lastDate, true);
				});
			}
					
			}
					
			if (ADHelper.testLog) {
				Debug.LogError ("  点击商店次数:" + StorageClickTimes + "能否播放插屏广告：" + isCanPlay + "  间隔:" + (ADHelper.getTime () - last)
					+ "  上次播放广告时间:" + last + "  游戏时间:" + ADHelper.getTime () + " 表内配置的次数间隔:" + ordersCountLimit [0].shopClickCounts
					+ " 表内配置的时间间隔:" + ordersCountLimit [0].timeInterval+" 广告缓存状态:"+SelbeRix.Ads.AdsService.IsInterstitialAvailable (ADHelper.INTER_SHOP)
				); 
			}

			return isCanPlay;
	}


	//---------------------- 其他操作---------------------
	private int setClick(){
		lastClick = clickNum;
		clickNum++;
		if(clickNum>=ordersCountLimit[ordersCountLimit.Count-1].startOrder){
			clickNum-=ordersCountLimit[ordersCountLimit.Count-1].startOrder;
			clickNum%=ordersCountLimit[ordersCountLimit.Count-1].shopClickCounts;
			clickNum+=ordersCountLimit[ordersCountLimit.Count-1].startOrder;
		}
		AY_Data.SetString ("lastADInsertTime", "number", clickNum.ToString (), true);
		return clickNum;
	}
	private bool isOverGroup1(){
		return ordersCountLimit[1].startOrder <=MonoSingleton<GameManager>.Instance.playerDataMgr.playerData.orders.completedOrders;
	}
}
