/*
 * Plays the farm through a Player that runs scripts of wait, tap, drag and look steps, and checks
 * the text it prints. Screens splits that text on blank lines, so the tests read screens[i] as the
 * screen of the i-th look. Most tests start from the Tutorial script and then buy tiles, plant,
 * move or deliver. One test passes the same Player to two runs to check what a second start keeps.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace RalbeVex.Tests
{
    /// <summary>The farm screen's jobs, played from the start by taps and drags and read off the printed screen.</summary>
    public class FarmTests
    {
        internal const string Screen = "Canvas/ViewRoot/MainPanel/ScreenLayer/PlayScreen/";
        /// <summary>
        /// Tiles and items share coordinates but live in different containers, so a tile and the
        /// item on it have different paths.
        /// </summary>
        internal const string Tiles = Screen + "Farm/scrollContent/farmContent/farmMapContainer/";
        internal const string Items = Screen + "Farm/scrollContent/farmContent/itemContainer/";
        internal const string BuyBar = Screen + "BottomGroup/buyScrollRect/buyContent/";
        internal const string Orders = Screen + "OrderPanel/orderView/orderContainer/";
        const string Dialogs = "Canvas/ViewRoot/MainPanel/DialogLayer/";
        const string Basket = Screen + "BottomGroup/Basket";
        const string Coins = Screen + "MenuBar/Goods/targetCoin/coinText";
        const string Wheat = BuyBar + "BuyPlantItem(Clone)";

        // The shortest way through the tutorial: harvest both starter plants with the basket, merge them, close the notice.
        const string Tutorial = "wait 1; drag " + Basket + " " + Items + "GridItem -1,0; drag " + Basket + " " + Items + "GridItem -1,-1; "
            + "wait 0.5; drag " + Items + "GridItem -1,-1 " + Items + "GridItem -1,0; wait 0.5; tap " + Dialogs + "ItemUpgradeDialog/dlgframe/Btn_Close; wait 0.5";

        /// <summary>
        /// The first tap shows the tile's price and the second buys it, as the tile test shows.
        /// </summary>
        static string BuyTile(string tile) => $"tap {Tiles}MapItem {tile}; wait 0.3; tap {Tiles}MapItem {tile}; wait 0.3";

        static string[] Screens(Player player, string script)
        {
            string[] screens = player.Run(script).Split("\n\n");
            // Any logged exception fails the test, even when every screen looks right.
            Assert.DoesNotContain("Exception", player.Errors);
            return screens;
        }

        /// <summary>
        /// Each call makes its own Player. Only the restart test shares one between runs.
        /// </summary>
        static string[] Screens(string script) => Screens(new Player(), script);

        [Fact]
        public void TheTutorialHarvestsWithTheBasketThenMergesTheTwoPlants()
        {
            // The first drag tries to merge before anything is harvested. The harvest tip and both
            // particles must still be shown, so the merge has to wait for the basket.
            string[] screens = Screens($"wait 1; drag {Items}GridItem -1,-1 {Items}GridItem -1,0; look; drag {Basket} {Items}GridItem -1,0; "
                + $"drag {Basket} {Items}GridItem -1,-1; wait 0.5; look; drag {Items}GridItem -1,-1 {Items}GridItem -1,0; wait 0.5; look");

            Assert.Contains(Dialogs + "NewPlayerDialog/harvestTip/Text", screens[0]);
            Assert.Contains(Items + "GridItem -1,-1/particle", screens[0]);
            Assert.Contains(Items + "GridItem -1,0/particle", screens[0]);
            Assert.Contains(Dialogs + "NewPlayerDialog/mergeTip/Text", screens[1]);
            Assert.DoesNotContain(Items + "GridItem -1,0/particle", screens[1]);
            Assert.DoesNotContain("NewPlayerDialog", screens[2]);
            Assert.DoesNotContain(Items + "GridItem -1,-1", screens[2]);
            Assert.Contains(Items + "GridItem -1,0/ItemImage [wheat_2]", screens[2]);
            Assert.Contains(Dialogs + "ItemUpgradeDialog/dlgframe/levelTxt \"Level 2\"", screens[2]);
        }

        [Fact]
        public void ATileIsBoughtByTappingItTwiceUntilTheGoldRunsOut()
        {
            // Coins go from 100 to 60 after the 40-coin tile. The 80 is read from -3,0, which is
            // never bought. After buying -2,-1 the coins are at 20, so buying -1,-2 shows Not
            // Enough Coins and the coins stay at 20.
            string[] screens = Screens($"{Tutorial}; tap {Tiles}MapItem -2,0; wait 0.3; look; tap {Tiles}MapItem -2,0; wait 0.3; look; "
                + $"{BuyTile("-2,-1")}; {BuyTile("-1,-2")}; look");

            Assert.Contains(Tiles + "MapItem -2,0/tapItem/tapCoinCost \"40\"", screens[0]);
            Assert.Contains(Coins + " \"100\"", screens[0]);
            Assert.Contains(Tiles + "MapItem -2,0/mapSprite [tile]", screens[1]);
            Assert.Contains(Tiles + "MapItem -3,0/buyItem/coinCost \"80\"", screens[1]);
            Assert.Contains(Coins + " \"60\"", screens[1]);
            Assert.Contains(Dialogs + "InfomationDialog/title \"Not Enough Coins\"", screens[2]);
            Assert.DoesNotContain(Tiles + "MapItem -1,-2/mapSprite [tile]", screens[2]);
            Assert.Contains(Coins + " \"20\"", screens[2]);
        }

        [Fact]
        public void ACropIsPlantedOnTheFreeTileUntilThereIsNoRoom()
        {
            // Tapping Wheat[1] first changes nothing: no item appears and the coins stay at 100.
            // Plain Wheat then plants wheat_0 on -1,-1, freed by the tutorial merge, for 5 coins.
            // The third tap finds no free tile and leaves the coins at 95.
            string[] screens = Screens($"{Tutorial}; tap {Wheat}[1]; wait 0.3; look; tap {Wheat}; wait 0.3; look; tap {Wheat}; wait 0.3; look");

            Assert.DoesNotContain(Items + "GridItem -1,-1", screens[0]);
            Assert.Contains(Coins + " \"100\"", screens[0]);
            Assert.Contains(Items + "GridItem -1,-1/ItemImage [wheat_0]", screens[1]);
            Assert.Contains(Coins + " \"95\"", screens[1]);
            Assert.Contains(Dialogs + "InfomationDialog/title \"No Room\"", screens[2]);
            Assert.Contains(Coins + " \"95\"", screens[2]);
        }

        [Fact]
        public void AnItemMovesToAFreeTileAndSwapsWithAnItemItCannotMerge()
        {
            // The new wheat_0 lands on the only free tile, 0,0. Dragging it onto the empty tile
            // -1,-1 moves it. Dragging wheat_2 onto it then swaps the two, since the levels
            // differ.
            string[] screens = Screens($"{Tutorial}; {BuyTile("0,0")}; tap {Wheat}; wait 0.3; look; drag {Items}GridItem 0,0 {Tiles}MapItem -1,-1; look; "
                + $"drag {Items}GridItem -1,0 {Items}GridItem -1,-1; look");

            Assert.Contains(Items + "GridItem 0,0/ItemImage [wheat_0]", screens[0]);
            Assert.Contains(Items + "GridItem -1,-1/ItemImage [wheat_0]", screens[1]);
            Assert.DoesNotContain(Items + "GridItem 0,0", screens[1]);
            Assert.Contains(Items + "GridItem -1,-1/ItemImage [wheat_2]", screens[2]);
            Assert.Contains(Items + "GridItem -1,0/ItemImage [wheat_0]", screens[2]);
        }

        // The jobs that take time, in one run: plant four more wheat, let them grow, harvest everything twice, look at an
        // order's tip, tap the leaf that has floated in by then, and deliver every finished order: ten wheat reach level 2.
        [Fact]
        public void CropsGrowAndAreHarvestedOrdersComeAndAreDeliveredTheLevelRisesAndALeafFloatsIn()
        {
            // These are the six tiles that can hold an item: the two from the tutorial and the
            // four bought below.
            string harvest = string.Join("; ", Array.ConvertAll(new[] { "-1,0", "-1,-1", "0,0", "0,-1", "-1,1", "1,0" },
                item => $"drag {Basket} {Items}GridItem {item}"));
            // Taps the claim buttons from [5] down to the unsuffixed first order.
            string deliver = string.Join("; ", Array.ConvertAll(new[] { "[5]", "[4]", "[3]", "[2]", "[1]", "" },
                order => $"tap {Orders}OrderItem(Clone){order}/btn_Claim"));
            // Five free tiles take the four wheat. The script has five looks, so screens[0] to
            // screens[4].
            string[] screens = Screens($"{Tutorial}; {BuyTile("0,0")}; {BuyTile("0,-1")}; {BuyTile("-1,1")}; {BuyTile("1,0")}; "
                + $"tap {Wheat}; tap {Wheat}; tap {Wheat}; tap {Wheat}; wait 0.3; look; wait 19; look; {harvest}; wait 10; {harvest}; "
                + $"tap {Orders}OrderItem(Clone); look; wait 4; tap {Screen}Farm/Leaves/Leaf1; tap {Screen}Farm/Leaves/Leaf2; wait 0.6; "
                + $"look; {deliver}; wait 1; look");

            Assert.Equal(4, Regex.Matches(screens[0], @"/ItemImage \[wheat_0\]").Count);
            // After 19 seconds there are five wheat at level 1 or 2: the four planted plus the
            // tutorial's wheat_2.
            Assert.Equal(5, Regex.Matches(screens[1], @"/ItemImage \[wheat_[12]\]").Count);
            Assert.Contains("/particle\n", screens[1]);
            // The pattern counts order lines, with or without an index, so this checks that new
            // orders arrived between the first look and the third.
            Assert.True(Regex.Matches(screens[2], @"OrderItem\(Clone\)(\[\d\])?\n").Count > Regex.Matches(screens[0], @"OrderItem\(Clone\)(\[\d\])?\n").Count);
            Assert.Contains(Orders + "OrderItem(Clone)/Products/Product1/gerenalImg [wheat]", screens[2]);
            Assert.Contains("/btn_Claim/goldClaim", screens[2]);
            // Accepts the tip from either the done or the not-done container.
            Assert.Matches(@"OrderPanel/tip(Not)?CmplContainer/Product1/needText ""[23]""", screens[2]);
            Assert.Contains("/ItemImage [leaf_0]", screens[3]);
            Assert.Contains(Screen + "MenuBar/playerXpbar/levelText \"2\"", screens[4]);
            Assert.Contains(Dialogs + "LevelUpDialog", screens[4]);
            Assert.Contains(Wheat + "[1]/goldGroup/goldCost \"10\"", screens[4]);
        }

        [Fact]
        public void QuitAndStartAgainKeepsTheFarm()
        {
            Player player = new Player();
            // The coins are 85: 100 less the tile and the 5-coin wheat.
            string before = Screens(player, $"{Tutorial}; {BuyTile("0,0")}; tap {Wheat}; wait 0.3; look")[0];
            // This second run on the same Player must show the first run's farm.
            string after = Screens(player, "wait 1; look")[0];

            foreach (string line in new[] { Tiles + "MapItem 0,0/mapSprite [tile]", Items + "GridItem -1,0/ItemImage [wheat_2]",
                Items + "GridItem 0,0/ItemImage [wheat_0]", Coins + " \"85\"" })
            {
                Assert.Contains(line, before);
                Assert.Contains(line, after);
            }
            // The tutorial does not start again on the second run.
            Assert.DoesNotContain("NewPlayerDialog", after);
        }
    }
}
