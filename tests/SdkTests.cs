/*
 * Checks one path through the ad SDK: analytics is set up with logging under "gta", the ad helper
 * is started, then a reward video and an interstitial are requested. Both callbacks must report
 * success or close before Game.Log returns, and the log must carry shown lines for both placements
 * and a closed line for the video.
 */
using SelbeRix.Ads;
using SelbeRix.Analytics;
using SelbeRix.Utils;
using Xunit;

namespace RalbeVex.Tests
{
    public class SdkTests
    {
        [Fact]
        public void AdsServiceReportsTheAdClientsCallbacksToTheTracker()
        {
            Game.UseFreshDataFolder();
            GameAnalytics.Init(new GTAService(), HiFarmGameTrackData.Instace);
            Debugger.SetLogEnable("gta", true);
            new ADSDKHelp().init();
            RewardVideoStatus rewarded = RewardVideoStatus.NotReady;
            InterstitialStatus shown = InterstitialStatus.NotReady;

            string log = Game.Log(() =>
            {
                AdsService.ShowRewardVideo(ADHelper.RV_2XSEED, status => rewarded = status);
                AdsService.ShowInterstitial(ADHelper.INTER_ORDER, status => shown = status);
            });

            Assert.Equal(RewardVideoStatus.Successed, rewarded);
            Assert.Equal(InterstitialStatus.Close, shown);
            Assert.Contains("[gta] ad_shown rv|hz|RV_2xSeed|False", log);
            Assert.Contains("[gta] ad_closed rv|hz|RV_2xSeed|True|False", log);
            Assert.Contains("[gta] ad_shown s|hz|INTER_Order|False", log);
        }
    }
}
