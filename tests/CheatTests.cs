/*
 * Drives the cheat console as a player would: a code is typed into its input field, its button
 * tapped, and frames run, then the game's state, the printed screen and the captured log are
 * checked. xUnit builds a new CheatTests before each test, so every test runs on a fresh data
 * folder with freshly initialised player data. The static CheatDialog.CheatUnlocked gate is opened
 * only around the typing and closed again, since it is shared by every test. Some tests call
 * GameCheat.ExecuteCheatCode directly and skip the dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalbeVex.Public;
using SYVORIX.UIFrame;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace RalbeVex.Tests
{
    /// <summary>
    /// The cheat console behind its code gate. No gate code ships, so a test opens the gate itself as a right code
    /// would (CheatDialog.CheatUnlocked) and runs codes on a new game in the game started once in this process. Coins
    /// and gems (AY_ItemMgr) are read once per process, not from each new save folder: they are checked as changes.
    /// </summary>
    public class CheatTests
    {
        /// <summary>
        /// Path prefixes of objects in the printed scene; Shown and Look.Find match against them.
        /// </summary>
        private const string Dialogs = "Canvas/ViewRoot/MainPanel/DialogLayer/";
        private const string Cheat = Dialogs + "CheatDialog/";
        private const string MenuBar = "Canvas/ViewRoot/MainPanel/ScreenLayer/PlayScreen/MenuBar/";

        private static PlayerData Player => GameManager.Instance.playerDataMgr.playerData;

        private static int Gold => GoodsManager.GetItemCount("gold");

        public CheatTests()
        {
            Game.Start();
            Game.UseFreshDataFolder();
            GameManager.Instance.InitDatas();
        }

        /// <summary>The screen's lines under a path.</summary>
        private static string Shown(string path)
        {
            // Look.Screen prints one line per object, starting with its path, so filtering by
            // prefix keeps one subtree.
            return string.Join("\n", Look.Screen().Split('\n').Where(line => line.StartsWith(path)));
        }

        private static void Type(string code)
        {
            // Sets the field's text directly, taps the run button, then gives 10 frames of 0.05 s
            // for the code to take effect.
            Look.Find(Cheat + "CheatInputField").GetComponent<InputField>().text = code;
            Pointer.Tap(Look.Find(Cheat + "Btn_DoCheat"));
            Game.Frames(10, 0.05f);
        }

        private static void CloseLevelUpDialogs()
        {
            // Repeats while a level-up dialog is found, so it closes one or more of them before
            // the caller goes on.
            while (Look.Find(Dialogs + "LevelUpDialog") != null)
            {
                Pointer.Tap(Look.Find(Dialogs + "LevelUpDialog/Btn_Close"));
                Game.Frames(50, 0.1f);
            }
        }

        [Fact]
        public void BehindTheOpenedGateTheConsoleRunsTheTypedCodesOnTheGame()
        {
            int gold = Gold, gems = GoodsManager.GetItemCount("gem");
            CheatDialog.CheatUnlocked = true;
            AY_ViewManager.main.PopupDialog("CheatDialog", AY_EffectType.None, null);
            string log = Game.Log(() =>
            {
                Type("RICH");
                // Product 10001 gets 5 and "addall2" then adds 2 to every product, so 10001 ends
                // at 7 and all others at 2.
                Type("addp10001,5");
                Type("addall2");
                Type("gotolevel3");
                Type("gamedebugon");
                GameDebug.SetLogEnable("map", true);
                // printmap's output is checked as a device log line, read while UNITY_PLATFORM is
                // "Android"; the finally block clears this and the debug switches so no later test
                // sees them.
                Environment.SetEnvironmentVariable("UNITY_PLATFORM", "Android");
                try
                {
                    Type("printmap");
                }
                finally
                {
                    Environment.SetEnvironmentVariable("UNITY_PLATFORM", null);
                    GameDebug.SetLogEnable("map", false);
                    Type("gamedebugoff");
                }
            });
            // Closed again before the assertions, so a later test never finds the gate open.
            CheatDialog.CheatUnlocked = false;
            // Read while the dialog is still open, before the close tap below.
            string menu = Shown(MenuBar);
            Pointer.Tap(Look.Find(Cheat + "Btn_Close"));
            Game.Frames(10, 0.05f);

            // RICH adds 100000 coins and 1000 gems to the counts read before; the menu bar shows
            // the coins with thousands separators (N0).
            Assert.Equal((gold + 100000, gems + 1000), (Gold, GoodsManager.GetItemCount("gem")));
            Assert.Contains($"Goods/targetCoin/coinText \"{Gold:N0}\"", menu);
            Assert.Contains("playerXpbar/levelText \"3\"", menu);
            Assert.Equal(3, Player.level);
            Assert.Equal(7, Player.products[10001].amount);
            Assert.All(Player.products.Where(p => p.Key != 10001), p => Assert.Equal(2, p.Value.amount));
            Assert.Equal(GameManager.Instance.infoMgr.productInfos.Count, Player.products.Count);
            Assert.Contains("[alert] Backdoor: rich success.", log);
            // The map, top row first, to the device log: the new game's two bought tiles (2; the reloaded game has no
            // map view placing its plants on them) and the unlocked tiles (1) around them.
            string row = "0\t0\t0\t{0}\t{1}\t{2}\t0\t0\t0\t0\t\n";
            string map = string.Format(row, 0, 0, 0) + string.Format(row, 0, 0, 0) + string.Format(row, 0, 1, 0)
                + string.Format(row, 1, 2, 1) + string.Format(row, 1, 2, 1) + string.Format(row, 0, 1, 0);
            Assert.Contains("NativeLog.Log(Unity, [map]:" + map + ")", log);
            // No stack trace from GameCheat may appear in the log, so none of the codes typed may
            // throw.
            Assert.DoesNotContain("at GameCheat.", log);
        }

        [Fact]
        public void BehindTheOpenedGateTestAudioOpensTheSoundTestWithARowForEachSound()
        {
            CheatDialog.CheatUnlocked = true;
            AY_ViewManager.main.PopupDialog("CheatDialog", AY_EffectType.None, null);
            Type("testaudio");
            CheatDialog.CheatUnlocked = false;
            string rows = Shown(Dialogs + "TestAudioDialog/m_Container/");
            Pointer.Tap(Look.Find(Dialogs + "TestAudioDialog/Btn_Close"));
            Pointer.Tap(Look.Find(Cheat + "Btn_Close"));
            Game.Frames(10, 0.05f);

            // Each sound gets a row named after it, holding its text or its dropdown.
            Assert.Contains("m_Container/Hidden/Hidden/m_DisplayText \"Hidden\"", rows);
            Assert.Contains("m_Container/background/background/m_Dropdown", rows);
        }

        [Fact]
        public void TheSoundTestsChoiceOfAVariantPlaysAfterARestartAndItsRowsSkipBannedVariants()
        {
            // Three button sounds, the first banned: the second one shown, the third sound, was chosen.
            AY_Data.SetString(AudioHelper.AUDIO_RECORD, "button", "3|1");
            AY_Data.SetInt(AudioHelper.AUDIO_RECORD, "buttonSel", 1);
            // Clearing inited makes Init read the records again instead of returning early.
            AudioHelper.inited = false;
            AudioHelper.Init();
            // With "3|1" and a selection of 1, the chosen variant must come out as index 2, the
            // third sound.
            int chosen = AudioHelper.GetAudioInfo("button").selectIdx;
            // The records are cleared and Init run again so other tests hear the default sounds.
            AY_Data.SetString(AudioHelper.AUDIO_RECORD, "button", null);
            AY_Data.SetInt(AudioHelper.AUDIO_RECORD, "buttonSel", 0);
            AudioHelper.inited = false;
            AudioHelper.Init();
            AudioItem row = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Dialogs/Items/AudioItem")).GetComponent<AudioItem>();
            // Three variants with "1" banned: the row's first detail must point at index 1 in
            // countList, skipping the banned one.
            row.Init(new AudioHelper.AudioInfo { name = "putdown", type = AudioHelper.AudioType.Multi, count = 3,
                countList = { "1", "2", "3" }, banList = { "1" } }, (item, detail) => { });

            Assert.Equal(2, chosen);
            Assert.Equal(1, row.GetDetailInfo(0).idxInCountList);
        }

        [Fact]
        public void RichAndPoorShowTheNewCoinsOnTheMenuBarAlsoAfterCoinsHaveFlownIn()
        {
            // Levelling up first pays its reward, so coins fly in before "rich" and "poor" are
            // checked; the level-up dialogs are closed so the menu bar is not covered.
            GameCheat.ExecuteCheatCode("addxp10");
            Game.Frames(10, 0.1f);
            CloseLevelUpDialogs();

            GameCheat.ExecuteCheatCode("rich");
            string rich = Shown(MenuBar + "Goods/");
            (int gold, int gems) = (Gold, GoodsManager.GetItemCount("gem"));
            GameCheat.ExecuteCheatCode("poor");
            string poor = Shown(MenuBar + "Goods/targetCoin/");

            // Rich shows the new totals with thousands separators; poor sets coins to 0.
            Assert.Contains($"targetCoin/coinText \"{gold:N0}\"", rich);
            Assert.Contains($"targetEnergy/gemText \"{gems:N0}\"", rich);
            Assert.Contains("targetCoin/coinText \"0\"", poor);
        }

        [Fact]
        public void XpPastTheTopLevelReachesItOnceAndAtTheTopXpLevelsNoFurther()
        {
            List<int> levelUps = new List<int>();
            GameManager.Instance.playerDataMgr.onLevelUp.AddListener(levelUps.Add);
            // The level count is the top level, so levels run 1 to top.
            int top = GameManager.Instance.infoMgr.playerLevelInfo.Count;

            // Starting one level below the top, two large XP gains must give exactly one level-up,
            // to the top, and then leave no XP left.
            GameCheat.ExecuteCheatCode("gotolevel" + (top - 1));
            GameCheat.ExecuteCheatCode("addxp1000");
            GameCheat.ExecuteCheatCode("addxp1000");
            Game.Frames(10, 0.1f);
            CloseLevelUpDialogs();

            Assert.Equal(new[] { top }, levelUps);
            Assert.Equal((top, 0), (Player.level, Player.curXpLeft));
        }

        [Fact]
        public void CodesOfTheWrongShapeChangeNothingAndGotoLevelKeepsToTheLevels()
        {
            string log = Game.Log(() =>
            {
                // An unknown product, a missing amount, a missing count, and numbers that are not
                // digits: none may report success or change the new game.
                foreach (string code in new[] { "addp99999,5", "addp10001", "addall", "addallx", "addxpx", "gotolevelx" })
                {
                    GameCheat.ExecuteCheatCode(code);
                }
            });
            string state = $"{Player.level} {Player.curXpLeft} {Player.products.Count}";
            GameCheat.ExecuteCheatCode("gotolevel999");
            int high = Player.level;
            GameCheat.ExecuteCheatCode("gotolevel0");

            // A new game is level 1 with no XP left and no products.
            Assert.Equal("1 0 0", state);
            Assert.DoesNotContain("success", log);
            // 999 is kept to the top level and 0 to level 1.
            Assert.Equal((GameManager.Instance.infoMgr.playerLevelInfo.Count, 1), (high, Player.level));
        }
    }
}
