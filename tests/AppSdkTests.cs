using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using RalbeVex.Private;
using RalbeVex.Public;
using UnityEngine;
using Xunit;

namespace RalbeVex.Tests
{
    public class AppSdkTests
    {
        /// <summary>
        /// Full type names passed to Game.AfterRestart, together with the name of the static method
        /// to call.
        /// </summary>
        private const string ItemMgr = "RalbeVex.Public.AY_ItemMgr";
        private const string Data = "RalbeVex.Public.AY_Data";

        [Fact]
        public void ItemCountsAndSourcesSurviveAReload()
        {
            Game.UseFreshDataFolder();
            bool spent = false;
            bool refused = false;

            // 5 bought plus 2 redeemed makes 7; spending 4 leaves 3, so asking for 9 is refused.
            // Each source keeps its own count (5 and 2) even after spending.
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
        public void OldCountsMoveOnlyIntoItemsWithNoRecordAndAskingASourceCountRecordsNothing()
        {
            Game.UseFreshDataFolder();
            // Old counts of 4 exist for both items, but "stamp" already has a record of 1, so only
            // "ticket" takes its old count: the result is (4, 1, 0).
            AY_Data.SetInt("apprecorder", "ticket", 4, false);
            AY_Data.SetInt("apprecorder", "stamp", 4, false);
            AY_ItemMgr.ReceiveItem("stamp", 1, null);

            AY_ItemMgr.TransferItemDataToNewSrc("apprecorder", "ticket", "stamp");
            // An item never received gives 0 here; the save that follows is what the file check
            // reads, so the question must leave no "coupon" entry behind.
            int coupons = AY_ItemMgr.GetSourceCount("coupon", AY_ItemMgr.GET_ITEM_SOURCE_PURCHASE);
            AY_ItemMgr.SaveItemRecorder();

            Assert.Equal((4, 1, 0), (AY_ItemMgr.GetItemCount("ticket"), AY_ItemMgr.GetItemCount("stamp"), coupons));
            Assert.DoesNotContain("coupon", File.ReadAllText(Path.Combine(Application.persistentDataPath, "ay_item_recorder.jsn")));
        }

        [Fact]
        public void DataSurvivesAReloadWhetherSavedAtOnceOrWhenTheAppPauses()
        {
            Game.UseFreshDataFolder();

            // The first value is written with the save flag set; the second has no flag and
            // reaches disk only when OnApplicationPause(true) is sent to every object.
            AY_Data.SetInt("sys", "saved_now", 7, true);
            AY_Data.SetString("videotime", "quitgame", "later");
            EngineHost.SendToAll("OnApplicationPause", true);

            Assert.Equal(7, Game.AfterRestart(Data, "GetInt", "sys", "saved_now", 0));
            Assert.Equal("later", Game.AfterRestart(Data, "GetString", "videotime", "quitgame", null));
        }

        [Fact]
        public void AShareWithAScreenshotSavesTheImageItShares()
        {
            Game.Start();
            Game.UseFreshDataFolder();
            int result = -1;

            AY_Share.ShareWithTexture("Hi Farm", "My farm", "http://share-link.example/", new Texture2D(), ret => result = ret);

            // Exactly one share_image_*.png must be written, and the share still reports
            // RESULE_CODE_FAILED to its callback.
            Assert.Single(Directory.GetFiles(Path.Combine(Application.persistentDataPath, "images"), "share_image_*.png"));
            Assert.Equal(AY_Share.RESULE_CODE_FAILED, result);
        }

        [Fact]
        public void RedeemCodesGiveGoldOrRestoreALevelOnceAndAUsedCodeGetsTheServersError()
        {
            Game.Start();
            Game.UseFreshDataFolder();
            // Player data must exist before the gold count is read and before "LEVEL4" changes the
            // level.
            GameManager.Instance.InitDatas();
            int gold = AY_ItemMgr.GetItemCount("gold");
            // The codes are written with single quotes and turned into double quotes; each code's
            // "actions" is itself a JSON array held as a string, so its inner quotes stay escaped.
            using (Process server = StartRedeemServer(@"{
                'GOLD100': {'complete_msg': '100 coins for you!', 'actions': '[{\'action\':\'get_item\',\'item_name\':\'gold\',\'value\':100}]'},
                'LEVEL4': {'complete_msg': '', 'actions': '[{\'action\':\'restore_level\',\'value\':\'4\'}]'}}".Replace('\'', '"')))
            {
                (int result, string log) first = Redeem("GOLD100");
                int goldAfterFirst = AY_ItemMgr.GetItemCount("gold");
                (int result, string log) again = Redeem("GOLD100");
                (int result, string log) level = Redeem("LEVEL4");
                // The server is killed before any assertion, because a failing assertion would
                // otherwise leave it running; disposing a Process does not stop it.
                server.Kill();

                // Result 0 is success and 4 a code already used; gold rises by 100 once and not
                // again. "LEVEL4" has an empty complete_msg, so the alert falls back to
                // RedeemSuccessMsg.
                Assert.Equal((0, gold + 100), (first.result, goldAfterFirst));
                Assert.Contains("[alert] " + AY_LocalizationForAY.localizationInfo.RedeemSuccessTitle + ": 100 coins for you!", first.log);
                Assert.Equal((4, gold + 100), (again.result, AY_ItemMgr.GetItemCount("gold")));
                Assert.Contains("[alert] " + AY_LocalizationForAY.localizationInfo.RedeemErrorTitle + ": This code has already been redeemed.", again.log);
                Assert.Equal((0, 4), (level.result, GameManager.Instance.playerDataMgr.playerData.level));
                Assert.Contains("[alert] " + AY_LocalizationForAY.localizationInfo.RedeemSuccessTitle + ": " + AY_LocalizationForAY.localizationInfo.RedeemSuccessMsg, level.log);
            }
        }

        [Fact]
        public void RedeemWithNothingListeningAtItsServerEndsInTheNetworkErrorAlert()
        {
            // A port with no listener, so the request fails and the callback gets 3, the
            // network-error result.
            PointRedeemAt(FreePort());

            (int result, string log) = Redeem("CODE1");

            Assert.Equal(3, result);
            Assert.Contains("[alert] " + AY_LocalizationForAY.localizationInfo.RedeemErrorTitle + ": " + AY_LocalizationForAY.localizationInfo.RedeemErrorMsgNet, log);
        }

        /// <summary>Redeems a code as the SDK's caller does: the callback's result and what was logged (the alert).</summary>
        private static (int, string) Redeem(string code)
        {
            int result = -1;
            string log = Game.Log(() =>
            {
                AY_Redeem.FetchRedeem(code, ret => result = ret);
                // At most 100 steps of 0.1 s, about 10 s of real time, stopping as soon as the
                // callback has set a result of 0 or more.
                for (int i = 0; i < 100 && result < 0; i++)
                {
                    EngineHost.RunRealtime(0.1f);
                }
            });
            return (result, log);
        }

        /// <summary>Starts the stand-in redeem server (stubs/RedeemServer) with these codes and points the redeem address at it.</summary>
        private static Process StartRedeemServer(string codes)
        {
            int port = FreePort();
            string file = Path.Combine(Directory.CreateTempSubdirectory("redeem").FullName, "codes.json");
            File.WriteAllText(file, codes);
            // Runs RedeemServer.dll from the test output folder under dotnet, with the port and
            // the codes file as arguments.
            Process server = Process.Start(new ProcessStartInfo("dotnet", $"{Path.Combine(AppContext.BaseDirectory, "RedeemServer.dll")} {port} {file}")
            {
                RedirectStandardOutput = true
            });
            // Blocks until the server prints its first line, so no request is sent before it is
            // listening.
            server.StandardOutput.ReadLine();
            PointRedeemAt(port);
            return server;
        }

        /// <summary>The setting that sends the redeem server's address (AY_Redeem.serverUrl) to this machine.</summary>
        private static void PointRedeemAt(int port)
        {
            // Process-wide: every later WWW request to this address, in any test, goes to this
            // port until it is set again.
            Environment.SetEnvironmentVariable("WWW_HOSTS", $"https://redeem.example/=http://127.0.0.1:{port}/");
        }

        private static int FreePort()
        {
            // Port 0 lets the OS pick a free loopback port; the listener is stopped at once so the
            // server or nothing can use it.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
