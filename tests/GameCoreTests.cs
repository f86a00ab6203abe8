/*
 * Tests the farm's game data in this process through GameManager's singleton. xUnit builds a new
 * instance for every test, so the constructor runs each time: it starts the engine host, switches
 * to a fresh data folder and calls InitDatas, and each test begins from a new game's state. Place
 * adds grid items as the map does, Pass advances game time one frame per second, Save broadcasts
 * the pause message, and Snapshot flattens player and map state into one string so that a save and
 * a reload can be compared. The tests read and change the shared player data directly.
 */
using System;
using System.IO;
using System.Linq;
using SelbeRix.IAP;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace RalbeVex.Tests
{
    /// <summary>
    /// The game's data as GameManager joins it. Each test begins a new game: GameManager loads from a fresh save folder
    /// as it does at a start (the game started once in this process stays behind it).
    /// </summary>
    public class GameCoreTests
    {
        /// <summary>
        /// Product id counted after plant 1001 is harvested; the save tests also use it as a plain
        /// stock item.
        /// </summary>
        private const int Wheat = 10001;

        /// <summary>
        /// Both shorthands are expression-bodied, so each use reads the current Instance and not
        /// one captured when the test was built.
        /// </summary>
        private static GameManager Gm => GameManager.Instance;

        private static PlayerData Player => GameManager.Instance.playerDataMgr.playerData;

        /// <summary>
        /// The order matters: the fresh folder is chosen after Game.Start and before InitDatas
        /// reads from it.
        /// </summary>
        public GameCoreTests()
        {
            Game.Start();
            Game.UseFreshDataFolder();
            Load();
        }

        /// <summary>
        /// InitDatas rebuilds the player data from the current data folder; the save tests call it
        /// a second time to reload what Save wrote.
        /// </summary>
        private static void Load()
        {
            Gm.InitDatas();
        }

        /// <summary>
        /// The game saves when it is paused, so sending OnApplicationPause with true to every
        /// object is how these tests write their save.
        /// </summary>
        private static void Save()
        {
            EngineHost.SendToAll("OnApplicationPause", true);
        }

        /// <summary>Puts a new item on the map as MapViewController.PlantItem does.</summary>
        private static T Place<T>(T data) where T : BaseGridData
        {
            // OnCreate runs first, then the item joins gridDatas, where frame updates and Snapshot
            // find it; the same typed instance goes back to the caller.
            data.OnCreate();
            Player.gridDatas.Add(data);
            return data;
        }

        /// <summary>Game seconds pass: the grid timers run on the frames' delta time.</summary>
        private static void Pass(int seconds)
        {
            // One frame per second of game time with a delta of 1 s, so Pass(40) runs 40 frames.
            Game.Frames(seconds, 1f);
        }

        /// <summary>
        /// Joins level, XP left, every product amount, each grid item's type, id, position, level,
        /// status, amount, timer and recipe, the active order ids and the map tiles as ints, with "
        /// | " between the parts; tile values run together with no separator.
        /// </summary>
        private static string Snapshot()
        {
            return string.Join(" | ", Player.level, Player.curXpLeft,
                string.Join(",", Player.products.Select(p => p.Key + ":" + p.Value.amount)),
                string.Join(",", Player.gridDatas.Select(g => $"{g.GetType().Name} {g.IdNum} {g.gridPosition} {g.level} {g.status} {g.curAmount} {g.timer} {g.curRecipe?.recipeId}")),
                string.Join(",", Player.orders.activeOrders.Select(o => o.id)),
                string.Join("", Gm.mapDataMgr.map.Cast<int>()));
        }

        /// <summary>
        /// A fresh game: player state "0", level 1 with no XP, the starters at (-1,-1) then (-1,0),
        /// each at level 1 with one crop, initInfo's order count, and 2 bought plus 6 unlocked
        /// tiles.
        /// </summary>
        [Fact]
        public void ANewGameStartsAtLevelOneWithTwoRipeStarterPlantsOnTwoBoughtTiles()
        {
            InitInfo init = Gm.infoMgr.initInfo;
            int[] tiles = Gm.mapDataMgr.map.Cast<int>().ToArray();

            Assert.Equal("0", Gm.newPlayerState);
            Assert.Equal((1, 0), (Player.level, Player.curXpLeft));
            // Assert.Equal compares sequences in order, so the starter at (-1,-1) must come first
            // in gridDatas.
            Assert.Equal(new[] { $"{init.defaultPlantId} (-1,-1) 1 1", $"{init.defaultPlantId} (-1,0) 1 1" },
                Player.gridDatas.Select(g => $"{g.IdNum} {g.gridPosition} {g.level} {g.curAmount}"));
            Assert.Equal(init.initOrderCount, Player.orders.activeOrders.Count);
            Assert.Equal((2, 6), (tiles.Count(t => t == (int)TileState.Bought), tiles.Count(t => t == (int)TileState.Unlocked)));
        }

        [Fact]
        public void APlantGrowsProducesAndIsHarvestedIntoStorageDoubledOnceDoubleHarvestIsBought()
        {
            PlantGridData plant = Place(new PlantGridData(1001, 0, new IntVector2(0, 0), GameManager.GetCurTime(), false, Player.CanUpgradeToLevel2()));
            // 40 s leave plant 1001 Full at level 1 with one crop, which one harvest moves into
            // storage.
            Pass(40);
            Assert.Equal((1, GridStatus.Full, 1), (plant.level, plant.status, plant.curAmount));
            plant.DoHarvest();
            Assert.Equal(1, ProductUtils.GetProductCount(Wheat));

            // Paid lets BuyGoods complete the purchase; the finally block resets it so no later
            // test inherits a paid state.
            IAPService.Paid = true;
            try
            {
                GoodsManager.BuyGoods("doubleharvest");
            }
            finally
            {
                IAPService.Paid = false;
            }
            // Expected count traced: 1 from the first harvest plus 2 from the doubled one gives 3.
            Pass(20);
            plant.DoHarvest();

            Assert.Equal(1 + 2, ProductUtils.GetProductCount(Wheat));
        }

        [Fact]
        public void ABuildingIsBuiltAndTurnsTheInputOfARecipeUnlockedByLevelIntoItsOutput()
        {
            BuildingGridData bakery = Place(new BuildingGridData(2001, 0, new IntVector2(1, 1), GameManager.GetCurTime()));
            Pass(30);
            // At level 1 the building has no unlocked recipe; at level 3 it must have exactly one,
            // since Single throws on none or several.
            Assert.Empty(bakery.GetCurUnlockRecipes());
            Player.level = 3;
            RecipeInfo recipe = bakery.GetCurUnlockRecipes().Single();
            // The input is added and then taken as the recipe dialog takes it, so the input count
            // is back to 0 when the output is checked.
            ProductUtils.AddProduct(recipe.inputId, recipe.inputNum);

            // as RecipeInfoItem.SelectRecipe starts it
            ProductUtils.RemoveProduct(recipe.inputId, recipe.inputNum, false);
            bakery.SetCurRecipeId(recipe.recipeId);
            // 60 s finish the recipe; the harvest takes the output and leaves the building idle
            // with status None.
            Pass(60);
            bakery.DoHarvest();

            Assert.Equal((0, recipe.outputNum), (ProductUtils.GetProductCount(recipe.inputId), ProductUtils.GetProductCount(recipe.outputId)));
            Assert.Equal(GridStatus.None, bakery.status);
        }

        [Fact]
        public void AnAnimalIsFedAndProducesUntilItsStorageIsFull()
        {
            AnimalGridData chicken = Place(new AnimalGridData(3001, 0, new IntVector2(-2, 0), GameManager.GetCurTime()));
            Pass(20);
            // The feed recipe for the animal's current level is the recipeId entry at index level
            // - 1, which is 0 for a new animal.
            RecipeInfo feed = Gm.infoMgr.GetRecipeInfo(chicken.gridInfo.recipeId[chicken.level - 1]);
            Assert.Equal(new[] { feed }, chicken.GetCurUnlockRecipes());
            ProductUtils.AddProduct(feed.inputId, feed.inputNum);

            // as SimpleGridDataInfoDialog.OnBtnFeedClick feeds it
            ProductUtils.RemoveProduct(feed.inputId, feed.inputNum);
            chicken.SetCurRecipeId(feed.recipeId);
            Pass(60);
            chicken.DoHarvest();

            // After 60 s the harvest stores what the animal made; the expected amount is the
            // second entry of storageCapcity.
            Assert.Equal((0, chicken.gridInfo.storageCapcity[1]), (ProductUtils.GetProductCount(feed.inputId), ProductUtils.GetProductCount(feed.outputId)));
        }

        [Fact]
        public void XpLevelsThePlayerUpAndCarriesTheRestOver()
        {
            PlayerDataMgr players = Gm.playerDataMgr;

            // XP traced: the amount to reach level 2, plus level 2's amount to reach level 3, plus
            // 4, lifts the player two levels to 3 with 4 carried over.
            players.AddXp(players.GetXpForNextLevel() + players.GetPlayerLevelData(2).xpForNextLevel + 4);

            Assert.Equal((3, 4), (Player.level, Player.curXpLeft));
        }

        [Fact]
        public void AnOrderComesInTimeAndIsCompletedForItsProductsGivingGoldAndXp()
        {
            OrderDataMgr orders = Gm.orderDataMgr;
            // the screen's order panel shows this game's orders, as OrderPanel.Init links them
            orders.SetLinkWithUI(Gm.mapViewMgr.orderPanel);
            // Moving the next generation time a second into the past makes one 1/30 s frame enough
            // to add an order, which lands last in activeOrders.
            Player.orders.nextGenerationTime = DateTime.Now.AddSeconds(-1);
            Game.Frames(1, 1 / 30f);
            OrderData order = Player.orders.activeOrders.Last();
            Assert.Equal(Gm.infoMgr.initInfo.initOrderCount + 1, Player.orders.activeOrders.Count);
            foreach (var need in order.requirements)
            {
                // One extra of each product is added, so exactly one left afterwards shows the
                // order took only its required amounts.
                ProductUtils.AddProduct(need.Key, need.Value + 1);
            }
            // Gold is read before completing; the new game's player had no XP, so curXpLeft should
            // then equal rewardXp.
            int gold = GoodsManager.GetItemCount("gold");

            orders.CompleteOrder(order);

            Assert.All(order.requirements, need => Assert.Equal(1, ProductUtils.GetProductCount(need.Key)));
            Assert.Equal((gold + order.rewardGold, order.rewardXp), (GoodsManager.GetItemCount("gold"), Player.curXpLeft));
            Assert.DoesNotContain(order, Player.orders.activeOrders);
        }

        [Fact]
        public void RewardedGoldCountsUpOnTheMenuBarWithoutAFlightAndFliesFromTheGivenOffset()
        {
            const string Goods = "Canvas/ViewRoot/MainPanel/ScreenLayer/PlayScreen/MenuBar/Goods/";
            ItemGroupManager coins = ItemGroupManager.Instance;
            // Any running count-up is let finish, then the targets are set to the current balances
            // and applied at once, so the texts start from true values.
            Game.Frames(30, 0.1f);
            ItemGroupManager.coinTextEnd = GoodsManager.coinCount;
            ItemGroupManager.gemTextEnd = GoodsManager.gemCount;
            coins.UpdateCoinTextImmediately();
            string gems = Look.Find(Goods + "targetEnergy/gemText").GetComponent<TMPro.TextMeshProUGUI>().text;

            GoodsManager.IncreaseGoods("gold", 50, GameItemSourceId.GET_ITEM_SOURCE_PURCHASE);
            // Counts the coin text up by 50 without a flying item; the gem text recorded before
            // must stay as it was.
            coins.ItemIncreaseNoMoveAnim("gold", 50);
            Game.Frames(30, 0.1f);
            string gold = Look.Find(Goods + "targetCoin/coinText").GetComponent<TMPro.TextMeshProUGUI>().text;
            Transform from = Look.Find(Goods + "targetCoin").transform;
            // The flight starts at the coin target moved by the local offset (10,5,0); its object
            // is the newest child of itemContainer.
            coins.ItemIncrease(from, new Vector3(10, 5, 0), "gold");
            ItemAnim flight = coins.itemContainer.GetChild(coins.itemContainer.childCount - 1).GetComponent<ItemAnim>();
            Vector2 start = flight.originalTrans.position;
            Game.Frames(30, 0.1f);

            Assert.Equal(((Vector2)from.TransformPoint(new Vector3(10, 5, 0))).ToString(), start.ToString());
            // The coin text shows the total in N0 format, with thousands grouped by the current
            // culture.
            Assert.Equal($"{GoodsManager.GetItemCount("gold"):N0}", gold);
            Assert.Equal(gems, Look.Find(Goods + "targetEnergy/gemText").GetComponent<TMPro.TextMeshProUGUI>().text);
        }

        [Fact]
        public void CoinArithmeticKeepsWholeNumbersAndComparesWithNull()
        {
            SNum none = null;

            // Traced: 7 / 2 + 1 gives 4, 13 × 0.25 gives 3 and 10 / 3f gives 3, so each result
            // comes out whole.
            Assert.Equal((4, 3, 3), (((new SNum(7) / 2) + 1).GetInt(), ((new SNum(13) * 0.25f) + 0).GetInt(), ((new SNum(10) / 3f) + 0).GetInt()));
            // The == and != operators must take null on either side: null equals null, and a value
            // never equals null.
            Assert.True(none == null && !(new SNum(1) == null) && new SNum(1) != none && null != new SNum(0));
        }

        [Fact]
        public void SaveThenLoadGivesTheSamePlayerAndMapBack()
        {
            // A building 5 s into recipe 201, 4 wheat and 3 XP give the snapshot a running timer,
            // a recipe, a product and XP that the reload must restore.
            BuildingGridData bakery = Place(new BuildingGridData(2001, 0, new IntVector2(1, 1), GameManager.GetCurTime()));
            Pass(30);
            bakery.SetCurRecipeId(201);
            Pass(5);
            ProductUtils.AddProduct(Wheat, 4);
            Gm.playerDataMgr.AddXp(3);
            Save();
            string saved = Snapshot();

            Load();

            Assert.Equal(saved, Snapshot());
        }

        [Fact]
        public void ABrokenSaveFallsBackToTheBackup()
        {
            ProductUtils.AddProduct(Wheat, 1);
            Save();
            string first = Snapshot();
            ProductUtils.AddProduct(Wheat, 1);
            Save();
            // save.sav is replaced with cut-off JSON; the reload must give the first snapshot with
            // one wheat, so the fallback holds the save before the last one.
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "save.sav"), "{\"playerData\":");

            Load();

            Assert.Equal(first, Snapshot());
        }
    }
}
