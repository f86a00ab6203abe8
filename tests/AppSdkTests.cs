using RalbeVex.Private;
using RalbeVex.Public;
using UnityEngine;
using Xunit;

namespace RalbeVex.Tests
{
    public class AppSdkTests
    {
        private const string ItemMgr = "RalbeVex.Public.AY_ItemMgr";
        private const string Data = "RalbeVex.Public.AY_Data";

        [Fact]
        public void ItemCountsAndSourcesSurviveAReload()
        {
            Game.UseFreshDataFolder();
            bool spent = false;
            bool refused = false;

            AY_ItemMgr.ReceiveItem("hint", 5, null, AY_ItemMgr.GET_ITEM_SOURCE_PURCHASE);
            AY_ItemMgr.ReceiveItem("hint", 2, null, AY_ItemMgr.GET_ITEM_SOURCE_REDEEM);
            AY_ItemMgr.ConsumeItem("hint", 4, ok => spent = ok);
            AY_ItemMgr.ConsumeItem("hint", 9, ok => refused = !ok);

            Assert.True(spent && refused);
            Assert.Equal(3, Game.AfterRestart(ItemMgr, "GetItemCount", "hint"));
            Assert.Equal(5, Game.AfterRestart(ItemMgr, "GetSourceCount", "hint", AY_ItemMgr.GET_ITEM_SOURCE_PURCHASE));
            Assert.Equal(2, Game.AfterRestart(ItemMgr, "GetSourceCount", "hint", AY_ItemMgr.GET_ITEM_SOURCE_REDEEM));
        }

        [Fact]
        public void DataSurvivesAReloadWhetherSavedAtOnceOrWhenTheAppPauses()
        {
            Game.UseFreshDataFolder();

            AY_Data.SetInt("sys", "saved_now", 7, true);
            AY_Data.SetString("videotime", "quitgame", "later");
            EngineHost.SendToAll("OnApplicationPause", true);

            Assert.Equal(7, Game.AfterRestart(Data, "GetInt", "sys", "saved_now", 0));
            Assert.Equal("later", Game.AfterRestart(Data, "GetString", "videotime", "quitgame", null));
        }

        [Fact]
        public void RedeemWithoutItsServerEndsInTheNetworkErrorAlert()
        {
            Game.UseFreshDataFolder();
            int result = 0;

            string log = Game.Log(() =>
            {
                AY_Redeem.FetchRedeem("CODE1", ret => result = ret);
                for (int i = 0; i < 100 && result == 0; i++)
                {
                    EngineHost.RunRealtime(0.1f);
                }
            });

            Assert.Equal(3, result);
            Assert.Contains("[alert] " + AY_LocalizationForAY.localizationInfo.RedeemErrorTitle + ": " + AY_LocalizationForAY.localizationInfo.RedeemErrorMsgNet, log);
        }
    }
}
