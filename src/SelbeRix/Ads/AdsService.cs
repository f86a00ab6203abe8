/*
 * A static facade forwards banner, interstitial and reward-video requests to a single IAdClient
 * and turns that client's callbacks into debug log lines and, when enabled, analytics events. Init
 * has to run first: it stores the client, attaches the private handlers, starts a fetch for each
 * listed interstitial and reward-video tag, and takes a tracker from GameAnalytics if auto
 * tracking is on. Until a client is set, the public methods do nothing or return false or 0. The
 * handlers read the stored client for provider names and its last-failure flag, so they depend on
 * the client Init saved.
 */
using System;
using System.Collections.Generic;

using SelbeRix.Common;
using SelbeRix.Utils;
using SelbeRix.Analytics;

namespace SelbeRix.Ads
{
  public class AdsService
  {
      public const string logTag = "ads";

      /// <summary>
      /// Short ad-type codes passed as the first argument to the tracker's LogAdShown, LogAdClick
      /// and LogAdClosed calls.
      /// </summary>
      private const string AdTypeBanner = "b";
      private const string AdTypeInterstitial = "s";
      private const string AdTypeRewardVideo = "rv";

      /// <summary>
      /// Assigned only in Init. Public methods check it for null, but the handlers do not, because
      /// they are registered on this same client only after the null check.
      /// </summary>
      private static IAdClient adClient;
      /// <summary>
      /// Set only when autoTrack is true. The "as" cast leaves it null if the track service does
      /// not implement IAdsTrack, and then every handler skips tracking and only logs.
      /// </summary>
      private static IAdsTrack adsTracker;

      public static bool AutoTrack { get; private set; }
      public static void Init(IAdClient mAdClient, string[] mInterstitialTags, string[] mRewardVideoTags, bool autoTrack)
      {

          adClient = mAdClient;
          if (adClient != null)
          {
              // Listeners are attached before any fetch starts, so a load result for the tags
              // fetched below has a handler to reach.
              adClient.SetListenerBannerOpened(OnBannerOpened);
              adClient.SetListenerBannerClicked(OnBannerClicked);
              adClient.SetListenerBannerHided(OnBannerHided);

              adClient.SetListenerInterstitialLoaded(OnInterstitialLoaded);
              adClient.SetListenerInterstitialLoadFailed(OnInterstitialLoadFailed);
              adClient.SetListenerInterstitialOpened(OnInterstitialOpened);
              adClient.SetListenerInterstitialClicked(OnInterstitialClicked);
              adClient.SetListenerInterstitialClosed(OnInterstitialClosed);

              adClient.SetListenerRewardVideoLoaded(OnRewardVideoLoaded);
              adClient.SetListenerRewardVideoLoadFailed(OnRewardVideoLoadFailed);
              adClient.SetListenerRewardVideoOpened(OnRewardVideoOpened);
              adClient.SetListenerRewardVideoClicked(OnRewardVideoClicked);
              adClient.SetListenerRewardVideoClosed(OnRewardVideoClosed);

              // A null tag array skips fetching for that ad type. A tag listed twice is fetched
              // twice.
              if (mInterstitialTags != null)
              {
                  for (int i = 0; i < mInterstitialTags.Length; i++)
                      FetchInterstitial(mInterstitialTags[i]);
              }
              if (mRewardVideoTags != null)
              {
                  for (int i = 0; i < mRewardVideoTags.Length; i++)
                      FetchRewardVideo(mRewardVideoTags[i]);
              }
          }

          // AutoTrack is assigned even when mAdClient is null, so tracking can be on while no ads
          // can be shown.
          AutoTrack = autoTrack;
          if (AutoTrack)
              adsTracker = GameAnalytics.TrackService as IAdsTrack;
      }

      /// <summary>
      /// Maps full provider names to short codes. Keys use the default case-sensitive string
      /// comparer, so "AdMob" does not match "admob".
      /// </summary>
      private static Dictionary<string, string> adProviderDict = new Dictionary<string,string>
      {
          { "chartboost", "cb" },
          { "vungle", "vg" },
          { "applovin", "al" },
          { "adcolony", "ac" },
          { "admob", "am" },
          { "sas", "sas" }
      };

      /// <summary>
      /// Unknown names pass through unchanged. For example, "admob" returns "am", while "unity"
      /// returns "unity". A null fullName makes ContainsKey throw ArgumentNullException.
      /// </summary>
      public static string GetAdProviderShort(string fullName)
      {
          if (adProviderDict.ContainsKey(fullName))
              return adProviderDict[fullName];
          else 
              return fullName;
      }



      // =================================================== //
      // ============ Banner
      public static void ShowBanner(string adTag, BannerPosition bannerPosition)
      {
          if (adClient != null)
          {
              Debugger.LogFormat(logTag, "ShowBanner provider:{0} tag:{1}", adClient.AdProvider, adTag);
              adClient.ShowBanner(adTag, bannerPosition);
          }
      }

      public static void HideBanner(string adTag)
      {
          if (adClient != null)
              adClient.HideBanner(adTag);
      }

      public static float GetBannerHeightPixel()
      {
          // Returns 0 when no client is set, so callers that lay out around the banner reserve no
          // space.
          return adClient != null ? adClient.GetBannerHeightPixel() : 0;
      }

      ////////////////////////////////////////////////////
      //call back methods of adclient

      private static void OnBannerOpened(string adTag)
      {

          Debugger.LogFormat(logTag, "OnBannerOpened provider:{0} tag:{1}", adClient.AdProvider, adTag);
          // The tracker receives the client's own AdProviderShort value, not a lookup through
          // GetAdProviderShort. It also gets the client's last-failure flag at the moment the
          // event fires.
          if (adsTracker != null)
              adsTracker.LogAdShown(AdTypeBanner, adClient.AdProviderShort, adTag, adClient.IsLastAdFailed);
      }

      private static void OnBannerClicked(string adTag)
      {

          Debugger.LogFormat(logTag, "OnBannerClicked provider:{0} tag:{1}", adClient.AdProvider, adTag);

          if (adsTracker != null)
              adsTracker.LogAdClick(AdTypeBanner, adClient.AdProviderShort, adTag, adClient.IsLastAdFailed);

      }

      /// <summary>
      /// Hiding is only logged. No tracker event is sent for it.
      /// </summary>
      private static void OnBannerHided(string adTag)
      {
          Debugger.LogFormat(logTag, "OnBannerHided provider:{0} tag:{1}", adClient.AdProvider, adTag);

      }

      // =================================================== //
      // ============ Interstitial

      public static bool IsInterstitialAvailable(string adTag)
      {
          return adClient != null ? adClient.IsInterstitialAvailable(adTag) : false;
      }

      public static void ShowInterstitial(string adTag, Action<InterstitialStatus> callback)
      {
          if (adClient != null)
          {
              Debugger.LogFormat(logTag, "ShowInterstitial provider:{0} tag:{1}", adClient.AdProvider, adTag);
              // The callback goes straight to the client. This service never invokes it, so when
              // no client is set the caller's callback is never called.
              adClient.ShowInterstitial(adTag, callback);
          }
      }

      /// <summary>
      /// Private and called only from Init, so fetching happens once per tag at start-up unless the
      /// client refetches by itself.
      /// </summary>
      private static void FetchInterstitial(string adTag)
      {
          if (adClient != null)
              adClient.FetchInterstitial(adTag);
      }

      ////////////////////////////////////////////////////
      //call back methods of adclient

      private static void OnInterstitialLoaded(string adTag)
      {
          Debugger.LogFormat(logTag, "OnInterstitialLoaded provider:{0} tag:{1}", adClient.AdProvider, adTag);
      }
      /// <summary>
      /// Load failures are only logged. Nothing in this class retries the fetch.
      /// </summary>
      private static void OnInterstitialLoadFailed(string adTag, string error)
      {
          Debugger.LogFormat(logTag, "OnInterstitialLoadFailed provider:{0} tag:{1} error:{2}", adClient.AdProvider, adTag, error);
      }
      private static void OnInterstitialOpened(string adTag)
      {
          Debugger.LogFormat(logTag, "OnInterstitialOpened provider:{0} tag:{1}", adClient.AdProvider, adTag);

          if (adsTracker != null)
              adsTracker.LogAdShown(AdTypeInterstitial, adClient.AdProviderShort, adTag, adClient.IsLastAdFailed);
      }
      private static void OnInterstitialClicked(string adTag)
      {
          Debugger.LogFormat(logTag, "OnInterstitialClicked provider:{0} tag:{1}", adClient.AdProvider, adTag);

          if (adsTracker != null)
              adsTracker.LogAdClick(AdTypeInterstitial, adClient.AdProviderShort, adTag, adClient.IsLastAdFailed);
      }
      private static void OnInterstitialClosed(string adTag)
      {
          Debugger.LogFormat(logTag, "OnInterstitialClosed provider:{0} tag:{1}", adClient.AdProvider, adTag);

      }

      // =================================================== //
      // ============ RewardVideo

      public static bool IsRewardVideoAwailable(string adTag)
      {
          return adClient != null ? adClient.IsRewardVideoAwailable(adTag) : false;
      }

      /// <summary>
      /// As with interstitials, the status callback is handed to the client and is not called when
      /// no client is set.
      /// </summary>
      public static void ShowRewardVideo(string adTag, Action<RewardVideoStatus> callback)
      {
          if (adClient != null)
          {
              Debugger.LogFormat(logTag, "ShowRewardVideo provider:{0} tag:{1}", adClient.AdProvider, adTag);
              adClient.ShowRewardVideo(adTag, callback);
          }
      }

      private static void FetchRewardVideo(string adTag)
      {
          if (adClient != null)
              adClient.FetchRewardVideo(adTag);
      }

      ////////////////////////////////////////////////////
      //call back methods of adclient
      private static void OnRewardVideoLoaded(string adTag)
      {
          Debugger.LogFormat(logTag, "OnRewardVideoLoaded provider:{0} tag:{1}", adClient.AdProvider, adTag);
      }
      private static void OnRewardVideoLoadFailed(string adTag, string error)
      {
          Debugger.LogFormat(logTag, "OnRewardVideoLoadFailed provider:{0} tag:{1} error:{2}", adClient.AdProvider, adTag, error);
      }
      private static void OnRewardVideoOpened(string adTag)
      {
          Debugger.LogFormat(logTag, "OnRewardVideoOpened provider:{0} tag:{1}", adClient.AdProvider, adTag);

          if (adsTracker != null)
              adsTracker.LogAdShown(AdTypeRewardVideo, adClient.AdProviderShort, adTag, adClient.IsLastAdFailed);
      }
      private static void OnRewardVideoClicked(string adTag)
      {
          Debugger.LogFormat(logTag, "OnRewardVideoClicked provider:{0} tag:{1}", adClient.AdProvider, adTag);

          if (adsTracker != null)
              adsTracker.LogAdClick(AdTypeRewardVideo, adClient.AdProviderShort, adTag, adClient.IsLastAdFailed);
      }
      /// <summary>
      /// Only reward video reports a close event to the tracker. Its success argument is true only
      /// for RewardVideoStatus.Successed; any other status is logged as unsuccessful.
      /// </summary>
      private static void OnRewardVideoClosed(string adTag, RewardVideoStatus rewardVideoStatus)
      {
          Debugger.LogFormat(logTag, "OnRewardVideoClosed provider:{0} tag:{1} status:{2}", adClient.AdProvider, adTag, rewardVideoStatus);

          if (adsTracker != null)
              adsTracker.LogAdClosed(AdTypeRewardVideo, adClient.AdProviderShort, adTag, rewardVideoStatus == RewardVideoStatus.Successed, adClient.IsLastAdFailed);

      }


  }
}
