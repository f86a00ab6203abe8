/*
 * Wraps the ads service. init registers the two interstitial tags and the seven reward-video tags,
 * IsCanPlayView reports reward-video readiness, and ShowRewardAd plays a video and grants its
 * reward.
 */
using UnityEngine;
using SelbeRix.Ads;
using SelbeRix.External;
using SelbeRix.App;
using SelbeRix.Common;
using System;
 
 
 
public class ADSDKHelp  
{
	public void init(){
        SelbeRix.Ads.AdsService.Init (new AdClientHeyzap (), new string[]{ADHelper.INTER_ORDER,ADHelper.INTER_SHOP}, new string[]{ADHelper.RV_2XSEED,ADHelper.RV_2XHARVEST,ADHelper.RV_NEWORDER,ADHelper.RV_INITPLANT,ADHelper.RV_INITBUILDING,ADHelper.RV_GROW,ADHelper.RV_PRODUCTION}, true);
	}

	public bool  IsCanPlayView(string adsTag){

        // PC test mode reports every reward video as available.
        if (ADHelper.isPCTest)
            return true;
		return SelbeRix.Ads.AdsService.IsRewardVideoAwailable(adsTag) ;
	}

	public void ShowRewardAd(string adTag,Action<SelbeRix.Ads.RewardVideoStatus> callback =null){
		// The shown tag has the distribution channel appended, as RV_Grow_ followed by the
		// channel. The readiness check, the play record and the reward still use the bare adTag.
		string tag = string.Format ("{0}_{1}", adTag, AppService.DistChannels.ToString());

		if (ADHelper.testLog) {
			Debug.LogError ("当前视频状态:" + ADHelper.GetVideoState (adTag) + "   ||   tag:" + tag);
			Debug.LogError ("标签：" + tag);
		}
        SelbeRix.Ads.AdsService.ShowRewardVideo (tag, delegate(SelbeRix.Ads.RewardVideoStatus status) {     
			if (ADHelper.testLog) { 
				Debug.LogError ("重置的状态" + status);
			}
            // In PC test mode the play is recorded and rewarded whatever status comes back; a
            // callback that was passed in receives every status.
            if (status == SelbeRix.Ads.RewardVideoStatus.Successed || ADHelper.isPCTest)
			{    
				ADHelper.ADGroupUtil.SetVideoInfo();
				Singleton<BusinessManager>.Instance.awardBiz.adCallBack(adTag,status);
			}
			if (callback != null) {
				callback (status);
			}

		});
	}
}
