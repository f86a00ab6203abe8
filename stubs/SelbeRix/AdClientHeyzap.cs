// Stand-in for the Heyzap ad network client (SelbeRix.External.AdClientHeyzap over the Heyzap SDK): every ad is
// loaded; a reward video opens, closes and answers Successed; an interstitial opens, closes and answers Close.
using System;
using SelbeRix.Ads;
using UnityEngine;

namespace SelbeRix.External
{
    public class AdClientHeyzap : IAdClient
    {
        private Action<string> interstitialOpened;
        private Action<string> interstitialClosed;
        private Action<string> interstitialLoaded;
        private Action<string> rewardVideoOpened;
        private Action<string, RewardVideoStatus> rewardVideoClosed;
        private Action<string> rewardVideoLoaded;

        public string AdProvider { get { return "heyzap"; } }

        public string AdProviderShort { get { return "hz"; } }

        public bool IsLastAdFailed { get { return false; } }

        /// <summary>
        /// Banner calls do nothing in this stub and GetBannerHeightPixel gives 0, whereas a real ad
        /// client shows a banner with a nonzero height.
        /// </summary>
        public void ShowBanner(string adTag, BannerPosition bannerPosition) { }

        public void HideBanner(string adTag) { }

        public float GetBannerHeightPixel() { return 0; }

        public void SetListenerBannerOpened(Action<string> listener) { }

        public void SetListenerBannerClicked(Action<string> listener) { }

        public void SetListenerBannerHided(Action<string> listener) { }

        public void FetchInterstitial(string adTag)
        {
            interstitialLoaded?.Invoke(adTag);
        }

        public void ShowInterstitial(string adTag, Action<InterstitialStatus> callback)
        {
            Debug.Log("[ad stand-in] interstitial " + adTag);
            interstitialOpened?.Invoke(adTag);
            interstitialClosed?.Invoke(adTag);
            callback?.Invoke(InterstitialStatus.Close);
        }

        public bool IsInterstitialAvailable(string adTag) { return true; }

        public void SetListenerInterstitialOpened(Action<string> listener) { interstitialOpened = listener; }

        /// <summary>
        /// Click and load-failed listeners are dropped, so they never fire in this stub; a real SDK
        /// calls them on clicks and failed loads.
        /// </summary>
        public void SetListenerInterstitialClicked(Action<string> listener) { }

        public void SetListenerInterstitialClosed(Action<string> listener) { interstitialClosed = listener; }

        public void SetListenerInterstitialLoaded(Action<string> listener) { interstitialLoaded = listener; }

        public void SetListenerInterstitialLoadFailed(Action<string, string> listener) { }

        public void FetchRewardVideo(string adTag)
        {
            rewardVideoLoaded?.Invoke(adTag);
        }

        public bool IsRewardVideoAwailable(string adTag) { return true; }

        public void ShowRewardVideo(string adTag, Action<RewardVideoStatus> callback)
        {
            Debug.Log("[ad stand-in] reward video " + adTag);
            rewardVideoOpened?.Invoke(adTag);
            rewardVideoClosed?.Invoke(adTag, RewardVideoStatus.Successed);
            callback?.Invoke(RewardVideoStatus.Successed);
        }

        public void SetListenerRewardVideoOpened(Action<string> listener) { rewardVideoOpened = listener; }

        public void SetListenerRewardVideoClicked(Action<string> listener) { }

        public void SetListenerRewardVideoClosed(Action<string, RewardVideoStatus> listener) { rewardVideoClosed = listener; }

        public void SetListenerRewardVideoLoaded(Action<string> listener) { rewardVideoLoaded = listener; }

        public void SetListenerRewardVideoLoadFailed(Action<string, string> listener) { }
    }
}
