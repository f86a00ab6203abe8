/*
 * Sets out what an advertising backend must provide for banners, interstitials and reward videos,
 * and the enums for banner position and show outcomes. Each ad call is identified by a string tag.
 * Fetch, availability check and show are separate calls. The callback passed to a show method
 * reports the outcome of that call. Lifecycle events go to listeners registered through the
 * SetListener methods, and each listener receives the tag.
 */
using System;

namespace SelbeRix.Ads {
    public interface IAdClient {

        string AdProvider { get; }

        string AdProviderShort { get; }

        bool IsLastAdFailed { get; }

        void ShowBanner(string adTag, BannerPosition bannerPosition);

        void HideBanner(string adTag);

        float GetBannerHeightPixel();

        void SetListenerBannerOpened(Action<string> listener);

        void SetListenerBannerClicked(Action<string> listener);

        void SetListenerBannerHided(Action<string> listener);

        void FetchInterstitial(string adTag);

        void ShowInterstitial(string adTag, Action<InterstitialStatus> callback);

        bool IsInterstitialAvailable(string adTag);

        void SetListenerInterstitialOpened(Action<string> listener);

        void SetListenerInterstitialClicked(Action<string> listener);

        void SetListenerInterstitialClosed(Action<string> listener);

        void SetListenerInterstitialLoaded(Action<string> listener);

        /// <summary>
        /// Unlike the other interstitial listeners, this one receives a second string besides the
        /// tag.
        /// </summary>
        void SetListenerInterstitialLoadFailed(Action<string, string> listener);

        void FetchRewardVideo(string adTag);

        bool IsRewardVideoAwailable(string adTag);

        void ShowRewardVideo(string adTag, Action<RewardVideoStatus> callback);

        void SetListenerRewardVideoOpened(Action<string> listener);

        void SetListenerRewardVideoClicked(Action<string> listener);

        /// <summary>
        /// The closed listener also receives the RewardVideoStatus, so the outcome is available
        /// when the video closes.
        /// </summary>
        void SetListenerRewardVideoClosed(Action<string, RewardVideoStatus> listener);

        void SetListenerRewardVideoLoaded(Action<string> listener);

        void SetListenerRewardVideoLoadFailed(Action<string, string> listener);
    }

    public enum BannerPosition {
        Bottom,
        Top
    }

    public enum RewardVideoStatus {
        Successed, Failed, NotReady
    }

    public enum InterstitialStatus {
        Close, Failed, NotReady
    }
}
