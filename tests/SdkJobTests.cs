/*
 * Tests the SDK jobs the game runs: how ADInsert spaces interstitials by completed orders, shop
 * visits and time, how ADVideo makes reward videos wait, the settings dialog's audio switches,
 * text lookup and language fallback, a toggle group, analytics lines under the "gta" log tag, the
 * support page, the device id and the debug cheat codes. Most tests run in this process and share
 * the game's static state, so those that change IAPService.Paid, the "gta" log switch, the culture
 * or ADHelper's video object put them back in finally blocks. The first test instead runs the
 * separate player process three times, editing its saved files after the first run.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using BindingFlags = System.Reflection.BindingFlags;
using Newtonsoft.Json.Linq;
using RalbeVex.Private;
using RalbeVex.Public;
using SelbeRix.Analytics;
using SelbeRix.IAP;
using SelbeRix.Utils;
using SelbeRix.WebView;
using SYVORIX.UIFrame;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace RalbeVex.Tests
{
    /// <summary>The SDK's jobs (ads, audio, analytics, support page, device ids, debug tools) as the game runs them.</summary>
    public class SdkJobTests
    {
        /// <summary>
        /// Prefix of the dialog layer in the scene hierarchy, joined with dialog names both in
        /// player scripts and in the expected look output.
        /// </summary>
        private const string Dialogs = "Canvas/ViewRoot/MainPanel/DialogLayer/";

        private static PlayerData Data => GameManager.Instance.playerDataMgr.playerData;

        /// <summary>A new game in this process: GameManager loads from a fresh save folder.</summary>
        private static void NewGame()
        {
            // Same start as GameCoreTests: the data folder is swapped before InitDatas, so the
            // game is a new one.
            Game.Start();
            Game.UseFreshDataFolder();
            GameManager.Instance.InitDatas();
        }

        /// <summary>
        /// Closing every dialog first leaves SettingDialog the only one; 20 frames of 0.05 s give
        /// it a second to load before it is fetched.
        /// </summary>
        private static AY_DialogView OpenSettings()
        {
            AY_ViewManager.main.CloseAllDialog();
            AY_ViewManager.main.PopupDialogByDef("SettingDialog");
            Game.Frames(20, 0.05f);
            return AY_ViewManager.main.GetDialog("SettingDialog");
        }

        /// <summary>
        /// The name must match exactly one descendant, since Single throws otherwise; the frame
        /// after the tap lets its handlers run.
        /// </summary>
        private static void Tap(AY_DialogView dialog, string name)
        {
            Pointer.Tap(dialog.GetComponentsInChildren<Transform>().Single(t => t.name == name).gameObject);
            Game.Frames(1, 0.05f);
        }

        [Fact]
        public void AnInterstitialFollowsTheSeventhOrderAndNoOtherComesWithinAMinuteEvenAfterARestart()
        {
            Player player = new Player();
            // This first run only creates the save and PlayerPrefs files that the test then edits.
            player.Run("wait 1");
            // Past the tutorial, six orders delivered, wheat for the next.
            string prefs = Path.Combine(player.DataPath, "PlayerPrefs.json");
            // playerState "1" marks the tutorial done, 6 completed orders make the claimed order
            // the seventh, and 10 of product 10001 cover the wheat it needs.
            File.WriteAllText(prefs, File.ReadAllText(prefs).Replace("\"playerState\":\"0\"", "\"playerState\":\"1\""));
            string save = Path.Combine(player.DataPath, "save.sav");
            JObject data = JObject.Parse(File.ReadAllText(save));
            data["playerData"]["orders"]["completedOrders"] = 6;
            data["playerData"]["products"] = JObject.Parse("{'10001': {'id': 10001, 'amount': 10}}");
            File.WriteAllText(save, data.ToString());
            string shop = $"tap {FarmTests.Screen}BottomGroup/buyBuildingBtn; wait 1";

            // Each Run is a new process; the interstitial line goes to standard error, so Errors
            // read right after this run holds it.
            player.Run($"wait 1; tap {FarmTests.Orders}OrderItem(Clone)/btn_Claim; wait 1");
            string delivered = player.Errors;
            // The second shop visit is an interstitial's turn, but the last one came less than a minute ago.
            string screen = player.Run($"wait 1; {shop}; tap {Dialogs}BuyBuildingDialog/Btn_Close; wait 1; {shop}; look");

            Assert.Contains("[ad stand-in] interstitial INTER_Order", delivered);
            // The third run is a restart, and its second shop visit must still open the shop
            // dialog while no interstitial shows.
            Assert.Contains(Dialogs + "BuyBuildingDialog/buildingContainer", screen);
            // Errors now holds only the third run's output.
            Assert.DoesNotContain("[ad stand-in] interstitial", player.Errors);
            Assert.DoesNotContain("Exception", delivered + player.Errors);
        }

        [Fact]
        public void PastFiveOrdersEveryThirdShopVisitBringsAnInterstitialButNoneOnceNoAdsIsBought()
        {
            NewGame();

            // With 4 completed orders no visit shows one; with 5, only the second of three visits
            // does.
            bool[] belowFive = ShopVisits(4, 2);
            bool[] pastFive = ShopVisits(5, 3);
            IAPService.Paid = true;
            try
            {
                GoodsManager.BuyGoods("noads");
            }
            finally
            {
                IAPService.Paid = false;
            }

            Assert.Equal(new[] { false, false }, belowFive);
            Assert.Equal(new[] { false, true, false }, pastFive);
            // Once noads is bought, the second visit at 5 orders, which answered true before,
            // answers false.
            Assert.Equal(new[] { false, false }, ShopVisits(5, 2));
        }

        [Fact]
        public void PastThirtyOrdersEverySecondOrderIsAnInterstitialsTurn()
        {
            NewGame();
            // One rule answers all four calls, so the interstitial at 31 is recent when 33 asks.
            ADInsert rule = NewAdRule(30);

            // orders 31 and 33 are its turns (group 4: every second order from the 30th); 33 comes within a minute of 31
            bool[] ads = new[] { 30, 31, 32, 33 }.Select(orders =>
            {
                Data.orders.completedOrders = orders;
                return rule.ShowInterstitialAdByOreder();
            }).ToArray();

            Assert.Equal(new[] { false, true, false, false }, ads);
        }

        [Fact]
        public void TheBuyBuildingDialogOpenedWithoutTheMapOpensAndCloses()
        {
            NewGame();
            // Game.Log gathers what is logged during the action so the test can look for
            // exceptions.
            string log = Game.Log(() =>
            {
                AY_ViewManager.main.CloseAllDialog();
                AY_ViewManager.main.PopupDialogByDef("BuyBuildingDialog");
                Game.Frames(20, 0.05f);
                Tap(AY_ViewManager.main.GetDialog("BuyBuildingDialog"), "Btn_Close");
                Game.Frames(20, 0.05f);
            });

            Assert.DoesNotContain("Exception", log);
            Assert.Null(AY_ViewManager.main.GetDialog("BuyBuildingDialog"));
        }

        /// <summary>Shop visits (BuyBuildingDialog asks ADInsert each time) on an install that has shown no interstitial yet.</summary>
        private static bool[] ShopVisits(int completedOrders, int visits)
        {
            // Each call starts from a new rule built by NewAdRule; each element is one visit's
            // answer.
            ADInsert rule = NewAdRule(completedOrders);
            return Enumerable.Range(0, visits).Select(_ => rule.ShowInterstitialAdByShop()).ToArray();
        }

        /// <summary>
        /// Clearing the three lastADInsertTime fields removes any saved record of an earlier
        /// interstitial before the rule reads its conditions; completedOrders is then set on the
        /// live player data.
        /// </summary>
        private static ADInsert NewAdRule(int completedOrders)
        {
            foreach (string key in new[] { "key", "number", "dateTime" })
            {
                AY_Data.SetString("lastADInsertTime", key, null);
            }
            ADInsert rule = new ADInsert();
            rule.InitAdsShowConditions();
            Data.orders.completedOrders = completedOrders;
            return rule;
        }

        [Fact]
        public void AfterAVideoTheNextWaitsHalfAMinuteAfterAGroupOfThreeTheGroupsTenMinutesAndOnANewDayNothing()
        {
            Game.Start();
            // getTime counts seconds of the day, the unit the saved string uses for the group
            // start and the last video.
            int now = (int)ADHelper.getTime();
            string today = GameManager.GetCurUTCTime().ToString("d");
            string yesterday = GameManager.GetCurUTCTime().AddDays(-1).ToString("d");

            // saved: group-date-videos in the group-group start-last video (seconds of the day)
            Assert.Equal(0, WaitForVideo(null));
            // One video 10 s ago: half a minute minus 10 leaves 20 s; the range allows the clock
            // to tick between reads.
            Assert.InRange(WaitForVideo($"0-{today}-1-{now - 100}-{now - 10}"), 19, 20);
            // Three videos end a group that began 100 s ago, so ten minutes minus 100 leaves 500
            // s.
            Assert.InRange(WaitForVideo($"0-{today}-3-{now - 100}-{now - 10}"), 499, 500);
            // The same group dated yesterday no longer counts, which gives 0 as nothing saved
            // does.
            Assert.Equal(0, WaitForVideo($"0-{yesterday}-3-{now - 100}-{now - 10}"));
        }

        [Fact]
        public void AVideoSavedUnderAShortDateWithDashesIsReadBack()
        {
            Game.Start();
            CultureInfo culture = CultureInfo.CurrentCulture;
            // The sv-SE culture writes short dates as year-month-day with dashes, the same
            // character that separates the saved fields; the assert checks that before the reader
            // is tried.
            CultureInfo.CurrentCulture = new CultureInfo("sv-SE");
            try
            {
                int now = (int)ADHelper.getTime();
                string today = GameManager.GetCurUTCTime().ToString("d");

                Assert.Contains("-", today);
                Assert.InRange(WaitForVideo($"0-{today}-1-{now - 100}-{now - 10}"), 19, 20);
            }
            finally
            {
                // The culture is restored so later tests format dates as before.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void TheDoubleHarvestAndSeedsVideoButtonsWaitUntilTheNextVideoMayPlay()
        {
            NewGame();
            // ADHelper holds the video object statically for the whole process, so the original is
            // kept and put back in finally.
            ADVideo video = ADHelper.ADGroupUtil.ADVideo;
            int now = (int)ADHelper.getTime();
            // A group of three videos began 598 seconds ago and its last came a second later: the next group starts in
            // two seconds, at its end.
            AY_Data.SetString("video", "videoinfo", $"0-{GameManager.GetCurUTCTime().ToString("d")}-3-{now - 598}-{now - 597}");
            // A new ADVideo reads the saved string, so both dialogs see a group two seconds from
            // its end.
            ADHelper.ADGroupUtil.ADVideo = new ADVideo();
            ADHelper.ADGroupUtil.ADVideo.InitVideoShowConditions();
            ADHelper.ADGroupUtil.ADVideo.InitVideoData();
            try
            {
                AY_ViewManager.main.CloseAllDialog();
                AY_ViewManager.main.PopupDialogByDef("UpdateAllHarvestDialog");
                AY_ViewManager.main.PopupDialogByDef("UpdateAllSeedsDialog");
                Game.Frames(20, 0.05f);
                UpdateAllHarvestDialog harvest = (UpdateAllHarvestDialog)AY_ViewManager.main.GetDialog("UpdateAllHarvestDialog");
                UpdateAllSeedsDialog seeds = (UpdateAllSeedsDialog)AY_ViewManager.main.GetDialog("UpdateAllSeedsDialog");
                // Both buttons start disabled; four real seconds pass the two-second wait, and two
                // frames let the dialogs enable them.
                bool waiting = !harvest.watchBtn.enabled && !seeds.watchBtn.enabled;
                Thread.Sleep(4000);
                Game.Frames(2, 0.05f);

                Assert.True(waiting);
                Assert.True(harvest.watchBtn.enabled);
                Assert.True(seeds.watchBtn.enabled);
            }
            finally
            {
                AY_ViewManager.main.CloseAllDialog();
                Game.Frames(20, 0.05f);
                ADHelper.ADGroupUtil.ADVideo = video;
            }
        }

        /// <summary>Seconds until a reward video may play, for the videos watched so far as the game saved them.</summary>
        private static float WaitForVideo(string saved)
        {
            // Writes the saved string, lets a new ADVideo read it, and returns its wait in seconds
            // for RV_2XSEED.
            AY_Data.SetString("video", "videoinfo", saved);
            ADVideo video = new ADVideo();
            video.InitVideoShowConditions();
            video.InitVideoData();
            return video.NextVideoShowTime(ADHelper.RV_2XSEED);
        }

        [Fact]
        public void PastMidnightTodaysPlaySecondsStartAgain()
        {
            Game.Start();
            // After the app runs 3 s the day's start is moved before midnight; the later frames
            // must notice the new day, reset the start to today and restart the count near zero.
            Game.Frames(30, 0.1f);
            // the day's count began a second before midnight
            GameApp.TodayStartTime = System.DateTime.Today.AddSeconds(-1);

            Game.Frames(12, 0.1f);

            Assert.Equal(System.DateTime.Today, GameApp.TodayStartTime);
            Assert.InRange(AY_Helper.TodayPlaySeconds, 0f, 2f);
        }

        [Fact]
        public void TheFarmTunePlaysFromTheStartAndTheSettingsSwitchesMuteMusicAndSounds()
        {
            Game.Start();
            AY_DialogView settings = OpenSettings();
            // Children are taken in order: the first AudioSource plays the music, the second the
            // sounds.
            AudioSource[] audio = Object.FindObjectOfType<AY_AudioMgr>().GetComponentsInChildren<AudioSource>();
            AudioSource music = audio[0], sound = audio[1];
            bool playing = music.isPlaying && music.loop && !music.mute && music.volume == 1f;

            // Music is switched off and on again before sounds are muted, so each switch is seen
            // acting on its own source.
            Tap(settings, "BGMToggle");
            bool musicOff = music.mute;
            Tap(settings, "BGMToggle");
            Tap(settings, "SoundToggle");

            Assert.True(playing);
            Assert.True(musicOff);
            Assert.True(music.isPlaying && !music.mute);
            Assert.True(sound.mute);
        }

        [Fact]
        public void ATextTakesItsArgumentAndALanguageWithNoTextsFallsBackToEnglish()
        {
            Game.Start();
            // An unknown key yields "Unknow" followed by the argument "7".
            string text = AY_Localization.GetText("NoSuchText", "7");
            // "xx" has no texts, so the button text falls back to English; switching back to "en"
            // keeps later tests in English.
            AY_LocalizationForAY.ChangeLanguage("xx");
            string ok = AY_LocalizationForAY.localizationInfo.BtnOK;
            AY_LocalizationForAY.ChangeLanguage("en");

            Assert.Equal("Unknow7", text);
            Assert.Equal("OK", ok);
        }

        [Fact]
        public void AToggleGroupKeepsItsChoiceOnAReTapClearsToNoneAndHearsAKeyboardSubmit()
        {
            Game.Start();
            AY_Toggle[] toggles = new[] { "A", "B" }.Select(name =>
            {
                AY_Toggle toggle = new GameObject(name, typeof(RectTransform)).AddComponent<AY_Toggle>();
                // m_normalState and m_Toggles are private, so reflection fills them for these
                // objects made in code; one frame then lets the group start.
                typeof(AY_Toggle).GetField("m_normalState", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(toggle, new AY_Toggle.StateEntity());
                return toggle;
            }).ToArray();
            AY_ToggleGroup group = new GameObject("Group").AddComponent<AY_ToggleGroup>();
            typeof(AY_ToggleGroup).GetField("m_Toggles", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(group, toggles);
            Game.Frames(1, 0.05f);

            Pointer.Tap(toggles[0].gameObject);
            // A second tap on the chosen toggle keeps it on.
            Pointer.Tap(toggles[0].gameObject);
            bool kept = toggles[0].isOn && group.SelectedIndex == 0;
            group.SelectedIndex = -1;
            bool cleared = !toggles[0].isOn && group.SelectedIndex == -1;
            // A submit event on the second toggle, as a keyboard sends, selects it.
            ExecuteEvents.Execute(toggles[1].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
            // Object.Destroy takes effect only after the current frame, so the toggles and the
            // group can still be read by the asserts.
            Object.Destroy(group.gameObject);
            foreach (AY_Toggle toggle in toggles)
            {
                Object.Destroy(toggle.gameObject);
            }

            Assert.True(kept);
            Assert.True(cleared);
            Assert.True(toggles[1].isOn);
            Assert.Equal(1, group.SelectedIndex);
        }

        [Fact]
        public void TheShippedGameLogsNoAnalyticsWhileTheGtaTagShowsItsEventsAndAdjustStarts()
        {
            NewGame();
            int gems = GoodsManager.GetItemCount("gem");

            string shipped = Game.Log(() =>
            {
                // With the build's own log switch a gem purchase must log no gta line; the switch
                // is then forced on for the checked run.
                Debugger.SetLogEnable("gta", BuildSettings.IsDebug);
                GoodsManager.IncreaseGoods("gem", 5, GameItemSourceId.GET_ITEM_SOURCE_PURCHASE);
            });
            Debugger.SetLogEnable("gta", true);
            string log;
            try
            {
                log = Game.Log(() =>
                {
                    // Init logs its start with the device id and starts the attribution client;
                    // the gem spend and the single level up then each log a line.
                    GameAnalytics.Init(GameApp.gtaService, GameApp.trackData);
                    GoodsManager.DecreaseGoods("gem", 2, (int)CauseType.speedUpSeeds);
                    GameManager.Instance.playerDataMgr.AddXp(GameManager.Instance.playerDataMgr.GetXpForNextLevel());
                });
            }
            finally
            {
                Debugger.SetLogEnable("gta", BuildSettings.IsDebug);
            }

            Assert.DoesNotContain("[gta]", shipped);
            Assert.Contains("[gta] init " + AY_Utils.GetDeviceId() + "|Simulate US|", log);
            Assert.Contains("[Adjust] start(appToken=hifarm-adjust", log);
            // Traced: the balance after the spend is gems + 5 - 2 = gems + 3, logged with the
            // amount 2 and the cause number.
            Assert.Contains($"[gta] item_used gem|2|{gems + 3}|{(int)CauseType.speedUpSeeds}|-1", log);
            Assert.Contains("[gta] level_up [Level, 2]", log);
        }

        [Fact]
        public void AdjustStartsAlsoWhenItsSavedAttributionIsBroken()
        {
            Game.Start();
            Game.UseFreshDataFolder();
            // The attribution file is cut off mid-value before Init reads it.
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "gta_adjust_file.json"), "{\"fromAdProvider\":\"goo");

            string log = Game.Log(() => GameAnalytics.Init(GameApp.gtaService, GameApp.trackData));

            Assert.Contains("[Adjust] start(appToken=hifarm-adjust", log);
        }

        [Fact]
        public void ContactOpensTheSupportPageWhichReportsItsClosing()
        {
            Game.Start();
            AY_DialogView settings = OpenSettings();
            bool shown = false;
            Debugger.SetLogEnable("gta", true);
            string log;
            try
            {
                log = Game.Log(() =>
                {
                    // IsShown is read while the page is open; the close message sent next must
                    // hide it and log the close.
                    Tap(settings, "Btn_Contact");
                    shown = SupportUtils.IsShown();
                    // the native page's message when the player closes it
                    Object.FindObjectOfType<HiWebViewHelper>().SendMessage("OnWebViewClose", "");
                });
            }
            finally
            {
                Debugger.SetLogEnable("gta", BuildSettings.IsDebug);
            }

            Assert.True(shown);
            Assert.False(SupportUtils.IsShown());
            Assert.Contains("[gta] support_view Loaded", log);
            Assert.Contains("[gta] support_view Closed", log);
        }

        /// <summary>
        /// AfterRestart calls the named static method in a restarted app, here with one null
        /// argument, and a null result is expected.
        /// </summary>
        [Fact]
        public void TheSupportPageOpensAlsoBeforeAnalyticsStarts()
        {
            // a restarted app's SDK, before GameApp has handed GameAnalytics its track service
            Assert.Null(Game.AfterRestart("SelbeRix.WebView.SupportUtils", "ShowSupport", new object[] { null }));
        }

        [Fact]
        public void TheDeviceIdIsMadeOnceAndKeptAcrossRestarts()
        {
            Game.UseFreshDataFolder();

            string first = (string)Game.AfterRestart("RalbeVex.Public.AY_Utils", "GetDeviceId");

            // The id is 32 lowercase hex characters, and a second restart returns the same one.
            Assert.Matches("^[0-9a-f]{32}$", first);
            Assert.Equal(first, Game.AfterRestart("RalbeVex.Public.AY_Utils", "GetDeviceId"));
        }

        [Fact]
        public void TheDebugCodesBringUpTheFpsMeterAndTheItemLog()
        {
            Game.Start();

            string log = Game.Log(() =>
            {
                // The codes add an FPS meter and a log helper; ten frames let them start without
                // an exception.
                GameCheat.ExecuteCheatCode("showfps", false);
                GameCheat.ExecuteCheatCode("showitems", false);
                Game.Frames(10, 0.05f);
            });

            Assert.NotNull(Object.FindObjectOfType<AY_FPSInfo>());
            Assert.NotNull(Object.FindObjectOfType<AY_LogHelper>());
            Assert.DoesNotContain("Exception", log);
        }
    }
}
