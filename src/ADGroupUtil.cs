/*
 * Forwards ad questions to one ADInsert for interstitials and one ADVideo for reward videos. init
 * must run first, because it creates both objects and loads their limits, and every other method
 * calls into them.
 */
using UnityEngine;

public class ADGroupUtil 
{
	public ADVideo ADVideo;
	public ADInsert ADInsert;
	public void init(){
        
		ADInsert = new ADInsert ();
		ADInsert.InitAdsShowConditions ();
		ADVideo = new ADVideo ();
		ADVideo.InitVideoShowConditions ();
		ADVideo.InitVideoData ();
	}
	public bool ShowInterstitialAdByOreder() {
		return ADInsert.ShowInterstitialAdByOreder ();
	}

	public bool ShowInterstitialAdByShop(int StorageClickTimes=0) {
        return ADInsert.ShowInterstitialAdByShop (StorageClickTimes);
    }

	public bool IsCanShowVideo(string adTag) { 
		return ADVideo.IsCanShowVideo (adTag);
	}
	 
	public float NextVideoShowTime(string adTag) { 
		return ADVideo.NextVideoShowTime (adTag);
	}

	public float NextVideoShowProgress(string adTag) { 
		return ADVideo.NextVideoShowProgress (adTag);
	}
       
	public void SetVideoInfo() {
		ADVideo.SetVideoInfo ();
	}
}
