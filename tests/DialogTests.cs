/*
 * Plays the farm through a separate Player: each test builds a save with Farm, then runs a script
 * of semicolon-separated commands (tap, drag, wait, look) and checks the printed screens. Farm
 * runs the game once so it writes its files, marks the tutorial as done, rewrites the save's
 * level, products and land, lets the test edit the player data, and writes the item recorder that
 * holds coins and gems. Screens splits Run's output on blank lines, one element per look in order,
 * and fails if any exception was printed. Assertions match object paths, a path with a text in
 * quotes, with an image name in brackets, or with interactable=false.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace RalbeVex.Tests
{
    /// <summary>
    /// The jobs done through dialogs, played from the start by taps and read off the printed screen. A farm begins past
    /// the tutorial: a first start writes the save, then the test writes its own values (level, land, storage, coins) into
    /// the save folder before the start it plays.
    /// </summary>
    public class DialogTests
    {
        /// <summary>
        /// Object paths in the printed scene; a "(Clone)" without an index is the first of its
        /// kind, "[1]" the second.
        /// </summary>
        const string Screen = "Canvas/ViewRoot/MainPanel/ScreenLayer/PlayScreen/";
        const string Items = Screen + "Farm/scrollContent/farmContent/itemContainer/";
        const string Dialogs = "Canvas/ViewRoot/MainPanel/DialogLayer/";
        const string Coins = Screen + "MenuBar/Goods/targetCoin/coinText";
        const string Gems = Screen + "MenuBar/Goods/targetEnergy/gemText";
        const string Shop = Dialogs + "ShopDialog/";
        const string Failed = Dialogs + "ShopFailedDialog";
        const string Building = Dialogs + "BuildingGridDataInfoDialog/";
        const string Animal = Dialogs + "AnimalGridDataInfoDialog/";
        const string Recipe = Building + "BuildingContainer/buildingFrameTF/buildingPrefabContainer/BuildingGridDetailItem(Clone)/"
            + "recipesGrid/recipeContent/RecipeInfoItem(Clone)/";
        // Where bought items land on this farm: alone at 0,0; bought in this order bakery 0,0, chicken -1,1, pot 0,-1.
        const string Bakery = Items + "GridItem 0,0";
        const string Chicken = Items + "GridItem -1,1";
        /// <summary>
        /// The gem counter on the menu bar is what opens the shop.
        /// </summary>
        const string OpenShop = "tap " + Screen + "MenuBar/Goods/targetEnergy/btn_Gem; wait 1";
        const string OpenStorage = "tap " + Screen + "BottomGroup/storageBtn; wait 1";

        /// <summary>
        /// Opens the buy-building dialog and taps the buy button of the first item in the given
        /// container (buildings, animals or decorations).
        /// </summary>
        static string Buy(string container) =>
            $"tap {Screen}BottomGroup/buyBuildingBtn; wait 1; tap {Dialogs}BuyBuildingDialog/{container}/BuyBuildingItem(Clone)/priceGroup/Btn_Buy; wait 1";

        static string Tap(string path) => $"tap {path}; wait 1";

        /// <summary>A farm past the tutorial with 20 tiles of land, its two ripe starter wheat plants, and the given state.</summary>
        static Player Farm(int level = 1, int wheat = 2, int gold = 100, int gems = 20, Action<JObject> edit = null)
        {
            var player = new Player();
            // The first run writes the prefs and save that are rewritten below.
            player.Run("wait 0.5");
            string prefs = Path.Combine(player.DataPath, "PlayerPrefs.json");
            // Only the exact text "playerState":"0" is replaced; the value 1 is what Farm treats
            // as past the tutorial.
            File.WriteAllText(prefs, File.ReadAllText(prefs).Replace("\"playerState\":\"0\"", "\"playerState\":\"1\""));
            string save = Path.Combine(player.DataPath, "save.sav");
            JObject data = JObject.Parse(File.ReadAllText(save));
            JObject playerData = (JObject)data["playerData"];
            playerData["level"] = level;
            // The products are replaced, so wheat (10001) is the only product unless edit adds
            // more.
            playerData["products"] = JObject.Parse($"{{'10001': {{'id': 10001, 'amount': {wheat}}}}}");
            // x runs from -3 to 1 (5 values) and y from -2 to 1 (4 values): 20 tiles, each with
            // state 2.
            data["mapData"]["tiles"] = new JArray(
                from x in Enumerable.Range(-3, 5) from y in Enumerable.Range(-2, 4)
                select JObject.Parse($"{{'coorPos': {{'X': {x}, 'Y': {y}}}, 'state': 2}}"));
            // edit gets the player data object, not the whole save, and runs after the defaults
            // above, so it can override them.
            edit?.Invoke(playerData);
            File.WriteAllText(save, data.ToString());
            // Coins and gems live in the item recorder file, written with no sources.
            File.WriteAllText(Path.Combine(player.DataPath, "ay_item_recorder.jsn"),
                $"{{\"itemList\":[{{\"itemID\":\"gold\",\"count\":{gold},\"srcDetails\":[]}},{{\"itemID\":\"gem\",\"count\":{gems},\"srcDetails\":[]}}]}}");
            return player;
        }

        static string[] Screens(Player player, string script)
        {
            string[] screens = player.Run(script).Split("\n\n");
            // A printed exception fails the test even when every assertion on the screens would
            // pass.
            Assert.DoesNotContain("Exception", player.Errors);
            return screens;
        }

        [Fact]
        public void ABuildingAnAnimalAndADecorationAreBoughtWhenUnlocked()
        {
            // The buy dialog is looked at first and closed, then a bakery, a chicken and a flower
            // pot are bought.
            string[] screens = Screens(Farm(level: 4, gold: 500), $"tap {Screen}BottomGroup/buyBuildingBtn; wait 1; look; "
                + $"tap {Dialogs}BuyBuildingDialog/Btn_Close; wait 1; {Buy("buildingContainer")}; {Buy("animalContainer")}; {Buy("decorateContainer")}; look");

            string item = Dialogs + "BuyBuildingDialog/buildingContainer/BuyBuildingItem(Clone)";
            Assert.Contains(item + "/itemTitle \"bakery\"", screens[0]);
            Assert.Contains(item + "/priceGroup/Btn_Buy/priceCost \"60\"", screens[0]);
            // The second building unlocks at level 7, so at level 4 it shows its unlock level and
            // no price.
            Assert.Contains(item + "[1]/unlockGroup/unlockLevel \"7\"", screens[0]);
            Assert.DoesNotContain(item + "[1]/priceGroup", screens[0]);
            Assert.Contains(Bakery + "/ItemImage [bakery_0]", screens[1]);
            Assert.Contains(Chicken + "/ItemImage [chicken_0]", screens[1]);
            Assert.Contains(Items + "GridItem 0,-1/ItemImage [flower_pot]", screens[1]);
            // 500 less 60 for the bakery is 440, so the chicken cost 40 coins; the pot is paid in
            // gems, 20 down to 15.
            Assert.Contains(Coins + " \"400\"", screens[1]);
            Assert.Contains(Gems + " \"15\"", screens[1]);
        }

        [Fact]
        public void TheFlowerPotIsPaidInGemsAndTooFewGemsOpenTheShop()
        {
            string pot = Dialogs + "BuyBuildingDialog/decorateContainer/BuyBuildingItem(Clone)/priceGroup/Btn_Buy/";
            // Two pots with 7 gems: the first costs 5 and leaves 2, the second cannot be paid and
            // opens the shop.
            string[] screens = Screens(Farm(level: 4, gems: 7), $"tap {Screen}BottomGroup/buyBuildingBtn; wait 1; look; "
                + $"{Tap(Dialogs + "BuyBuildingDialog/Btn_Close")}; {Buy("decorateContainer")}; {Buy("decorateContainer")}; look");

            Assert.Contains(pot + "gemImg", screens[0]);
            Assert.Contains(pot + "priceCost \"5\"", screens[0]);
            Assert.Contains(Items + "GridItem 0,0/ItemImage [flower_pot]", screens[1]);
            Assert.Contains(Gems + " \"2\"", screens[1]);
            // Coins stay at 100 because the pot takes only gems.
            Assert.Contains(Coins + " \"100\"", screens[1]);
            Assert.Contains(Shop + "DiamondingContainer/gempack1", screens[1]);
        }

        [Fact]
        public void EachKindOfItemOpensItsInfoDialog()
        {
            // GridItem -1,-1 is one of the two starter wheat plants; the bought items then land at
            // 0,0, -1,1 and 0,-1.
            string[] screens = Screens(Farm(level: 4, gold: 500), $"{Tap(Items + "GridItem -1,-1")}; look; "
                + $"{Tap(Dialogs + "PlantGridDataInfoDialog/Btn_Close")}; {Buy("buildingContainer")}; {Buy("animalContainer")}; {Buy("decorateContainer")}; "
                + $"{Tap(Bakery)}; look; {Tap(Building + "Btn_Close")}; {Tap(Chicken)}; look; {Tap(Animal + "Btn_Close")}; "
                + $"{Tap(Items + "GridItem 0,-1")}; look");

            string plant = Dialogs + "PlantGridDataInfoDialog/container/PlantGridDetailItem(Clone)/";
            Assert.Contains(plant + "SpeedInfo \"1 Wheat per 10 secs\"", screens[0]);
            Assert.Contains(plant + "plantsGrid/content/PlantLevelItem(Clone)/img [wheat_1]", screens[0]);
            // The fifth plant level is shown locked.
            Assert.Contains(plant + "plantsGrid/content/PlantLevelItem(Clone)[4]/lock", screens[0]);
            Assert.Contains(Building + "simpleContainer/simpleNameTxt \"bakery\"", screens[1]);
            // The bakery is still being built, so its dialog offers finishing it for 1 gem.
            Assert.Contains(Building + "simpleContainer/Btn_Gem/gemCost \"1\"", screens[1]);
            Assert.Contains(Animal + "itemName \"chicken\"", screens[2]);
            Assert.Contains(Animal + "simpleContainer/SimpleGridDetailItem(Clone)/itemImg [chicken_1]", screens[2]);
            Assert.Contains(Dialogs + "SimpleGridDataInfoDialog/simpleContainer/SimpleGridDetailItem(Clone)/descText \"A flower pot to brighten the farm.\"", screens[3]);
            Assert.Contains(Dialogs + "SimpleGridDataInfoDialog/Btn_Delete", screens[3]);
        }

        [Fact]
        public void BuildingIsSpedUpByGemsOrByAVideoAndTooFewGemsOpenTheShop()
        {
            // With 1 gem the bakery's gem button finishes it and leaves 0; the chicken's gem
            // button then opens the shop; after closing it, the video button finishes the chicken.
            string[] screens = Screens(Farm(level: 4, gold: 500, gems: 1), $"{Buy("buildingContainer")}; {Buy("animalContainer")}; "
                + $"{Tap(Bakery)}; {Tap(Building + "simpleContainer/Btn_Gem")}; look; {Tap(Chicken)}; {Tap(Animal + "Btn_Gem")}; look; "
                + $"{Tap(Shop + "Btn_Close")}; {Tap(Animal + "Btn_SpeedUp")}; look");

            Assert.Contains(Bakery + "/ItemImage [bakery_1]", screens[0]);
            Assert.Contains(Gems + " \"0\"", screens[0]);
            Assert.Contains(Shop + "DiamondingContainer/gempack1", screens[1]);
            Assert.Contains(Chicken + "/ItemImage [chicken_0]", screens[1]);
            Assert.Contains(Chicken + "/ItemImage [chicken_1]", screens[2]);
            // Finishing by video closes the animal dialog.
            Assert.DoesNotContain(Dialogs + "AnimalGridDataInfoDialog", screens[2]);
        }

        [Fact]
        public void AfterAVideoHasSpedUpOneBuildingTheNextBuildingsVideoButtonWaits()
        {
            // A second bakery lands at 0,-2.
            string second = Items + "GridItem 0,-2";
            Player player = Farm(level: 4, gold: 500);
            string[] screens = Screens(player, $"{Buy("buildingContainer")}; {Buy("buildingContainer")}; {Tap(Bakery)}; "
                + $"{Tap(Building + "simpleContainer/Btn_SpeedUp")}; {Tap(second)}; look; {Tap(Building + "simpleContainer/Btn_SpeedUp")}; look");

            Assert.Contains(Bakery + "/ItemImage [bakery_1]", screens[0]);
            // After one video speed-up the second bakery's video button is disabled and that
            // bakery stays unbuilt.
            Assert.Contains(Building + "simpleContainer/Btn_SpeedUp interactable=false", screens[0]);
            Assert.Contains(second + "/ItemImage [bakery_0]", screens[1]);
            // Splitting on the marker gives one more part than there are markers, so exactly one
            // reward video was asked for.
            Assert.Single(player.Errors.Split("[ad stand-in] reward video").Skip(1));
        }

        [Fact]
        public void AFedChickenStartsLaying()
        {
            // The chicken lands at 0,0, the path named Bakery. Feeding takes 2 of the 5 wheat,
            // leaving 3 in storage.
            string[] screens = Screens(Farm(level: 4, wheat: 5), $"{Buy("animalContainer")}; {Tap(Bakery)}; {Tap(Animal + "Btn_SpeedUp")}; "
                + $"{Tap(Bakery)}; look; {Tap(Animal + "feedGroup/Btn_Feed")}; {Tap(Bakery)}; look; {Tap(Animal + "Btn_Close")}; {OpenStorage}; look");

            Assert.Contains(Animal + "feedGroup/Btn_Feed/feedCount \"x2\"", screens[0]);
            Assert.Contains(Animal + "gridContainer/AnimalGridDetailItem(Clone)/SpeedInfo \"1 Egg per 10 secs\"", screens[0]);
            Assert.DoesNotContain(Animal + "feedGroup", screens[1]);
            // Once fed, the chicken's timer shows 20-odd seconds and can be finished for 1 gem.
            Assert.Contains(Animal + "gridContainer/AnimalGridDetailItem(Clone)/timeGroup/timeText \"00:2", screens[1]);
            Assert.Contains(Animal + "Btn_Gem/gemCost \"1\"", screens[1]);
            Assert.Contains(Dialogs + "StorageDialog/container/StorageItem(Clone)/amountText \"3\"", screens[2]);
        }

        [Fact]
        public void TheBakeryBakesBreadFromWheatWhileItsOtherRecipeWaits()
        {
            // The second recipe row, the cake.
            string cake = Recipe.TrimEnd('/') + "[1]/";
            // Level 9 with 5 wheat and 3 bread; the bakery is bought and finished with gems before
            // its recipes are shown.
            string[] screens = Screens(Farm(level: 9, wheat: 5, edit: data => data["products"]["20001"] = JObject.Parse("{'id': 20001, 'amount': 3}")),
                $"{Buy("buildingContainer")}; {Tap(Bakery)}; {Tap(Building + "simpleContainer/Btn_Gem")}; {Tap(Bakery)}; look; "
                + $"{Tap(Recipe + "Btn_Create")}; look; {Tap(Bakery)}; look; {Tap(Recipe + "Btn_Gem")}; look");

            Assert.Contains(Recipe + "TitleDesc \"Bread\"", screens[0]);
            // Bread needs 3 wheat and can be started with 5 in store.
            Assert.Contains(Recipe + "inputImg/inputCount \"3\"", screens[0]);
            Assert.Contains(Recipe + "Btn_Create", screens[0]);
            Assert.DoesNotContain(Recipe + "Btn_Create interactable=false", screens[0]);
            Assert.Contains(cake + "TitleDesc \"Cake\"", screens[0]);
            // Starting bread closes the dialog and shows a progress bar on the bakery.
            Assert.DoesNotContain(Building, screens[1]);
            Assert.Contains(Bakery + "/buildingProgressBar/TimeTxt", screens[1]);
            Assert.Contains(Recipe + "timeGroup/timeText \"00:2", screens[2]);
            // While bread bakes, the cake can be neither started nor finished with gems.
            Assert.Contains(cake + "Btn_Create interactable=false", screens[2]);
            Assert.DoesNotContain(cake + "Btn_Gem", screens[2]);
            Assert.Contains(Bakery + "/productTip/productImg [bread]", screens[3]);
            // Gems fall from 20 to 18 across the two gem taps, and the finished bread waits on the
            // bakery as a tip.
            Assert.Contains(Gems + " \"18\"", screens[3]);
        }

        [Fact]
        public void WhileTheBakeryHoldsReadyBreadAndBakesMoreItsCakeCannotBeStarted()
        {
            string cake = Recipe.TrimEnd('/') + "[1]/";
            // Of its two breads the bakery has baked one (16 of 30 seconds).
            Player player = Farm(level: 9, edit: data =>
            {
                // The bakery placed at 0,0 is already built and baking recipe 201; edit gets
                // player data, so gridDatas here is the one under playerData.
                data["products"]["20001"] = JObject.Parse("{'id': 20001, 'amount': 3}");
                ((JArray)data["gridDatas"]).Add(JObject.Parse("{'$type': 'BuildingGridData, Assembly-CSharp', 'IdNum': 2001, 'm_level': 1, 'timer': 16, "
                    + "'gridPosition': {'X': 0, 'Y': 0}, 'curRecipeId': 201}"));
            });
            string[] screens = Screens(player, $"{Tap(Bakery)}; look; {Tap(cake + "Btn_Create")}; look");

            Assert.Contains(Bakery + "/productTip/productImg [bread]", screens[0]);
            // One bread is ready and another is baking, so the cake button is disabled; tapping it
            // leaves the dialog open.
            Assert.Contains(cake + "Btn_Create interactable=false", screens[0]);
            Assert.Contains(Building + "BuildingContainer", screens[1]);
            JObject products = (JObject)JObject.Parse(File.ReadAllText(Path.Combine(player.DataPath, "save.sav")))["playerData"]["products"];
            // The save keeps 3 bread, and no 30001 product was made.
            Assert.Equal(3, (int)products["20001"]["amount"]);
            Assert.Null(products["30001"]);
        }

        [Fact]
        public void ADecorationIsSoldForItsPrice()
        {
            // The pot lands at 0,0, the path named Bakery.
            string[] screens = Screens(Farm(level: 4), $"{Buy("decorateContainer")}; look; {Tap(Bakery)}; "
                + $"{Tap(Dialogs + "SimpleGridDataInfoDialog/Btn_Delete")}; look; {Tap(Dialogs + "DeleteItemDialog/Btn_Delete")}; wait 1; look");

            // Buying the pot with gems leaves the 100 coins; selling it adds 10, giving 110.
            Assert.Contains(Coins + " \"100\"", screens[0]);
            Assert.Contains(Dialogs + "DeleteItemDialog/info \"Remove the flower pot?\"", screens[1]);
            Assert.Contains(Dialogs + "DeleteItemDialog/Btn_Delete/sellText \"+10\"", screens[1]);
            Assert.DoesNotContain(Bakery, screens[2]);
            Assert.DoesNotContain(Dialogs + "SimpleGridDataInfoDialog", screens[2]);
            Assert.Contains(Coins + " \"110\"", screens[2]);
        }

        [Fact]
        public void ALevelUpShowsWhatItUnlocksAndPaysItsReward()
        {
            string[] screens = Screens(Farm(edit: data =>
                {
                    // The order asks 2 of the 2 starting wheat and pays 4 coins and 2 XP; claiming
                    // it reaches level 2.
                    data["curXpLeft"] = 8;
                    data["orders"]["activeOrders"] = JArray.Parse("[{'id': 1, 'requirements': {'10001': 2}, 'customerId': 1, 'rewardGold': 4, 'rewardXp': 2}]");
                }),
                $"wait 1; {Tap(Screen + "OrderPanel/orderView/orderContainer/OrderItem(Clone)/btn_Claim")}; look; {Tap(Dialogs + "LevelUpDialog/Btn_Close")}; wait 1; look");

            Assert.Contains(Screen + "MenuBar/playerXpbar/levelText \"2\"", screens[0]);
            Assert.Contains(Dialogs + "LevelUpDialog/horiLayout/UnlockItem1/lightBg", screens[0]);
            Assert.Contains(Dialogs + "LevelUpDialog/horiLayout/UnlockItem2/icon [flower_pot]", screens[0]);
            Assert.DoesNotContain(Dialogs + "LevelUpDialog/horiLayout/UnlockItem3", screens[0]);
            Assert.Contains(Dialogs + "LevelUpDialog/goldImg/rewardGold \"20\"", screens[0]);
            Assert.Contains(Dialogs + "LevelUpDialog/gemImg/rewardGem \"2\"", screens[0]);
            Assert.DoesNotContain("LevelUpDialog", screens[1]);
            // 100 plus the order's 4 plus the level's 20 makes 124; 20 plus the level's 2 gems
            // makes 22.
            Assert.Contains(Coins + " \"124\"", screens[1]);
            Assert.Contains(Gems + " \"22\"", screens[1]);
        }

        [Fact]
        public void MergingToALevelReachedBeforeShowsNoUpgradeDialog()
        {
            // Item 1001 is recorded at level 3; dragging one starter plant onto the other makes
            // wheat_2, below that, so no upgrade dialog appears.
            string[] screens = Screens(Farm(edit: data => data["itemMaxLevels"] = JObject.Parse("{'1001': 3}")),
                $"wait 1; drag {Items}GridItem -1,-1 {Items}GridItem -1,0; wait 1; look");

            Assert.Contains(Items + "GridItem -1,0/ItemImage [wheat_2]", screens[0]);
            Assert.DoesNotContain("ItemUpgradeDialog", screens[0]);
        }

        [Fact]
        public void TheStorageListsTheProductsAndItsNoAdsOfferIsUnpaid()
        {
            string[] screens = Screens(Farm(), $"{OpenStorage}; look; {Tap(Dialogs + "StorageDialog/buyRemoveAdsGroup/Btn_BuyRemoveAds")}; look; "
                + $"{Tap(Failed + "/Btn_Later")}; {Tap(Dialogs + "StorageDialog/Btn_Close")}; {OpenShop}; {Tap(Shop + "DiamondingContainer/gempack1/Btn_Buy")}; look");

            Assert.Contains(Dialogs + "StorageDialog/container/StorageItem(Clone)/icon [wheat]", screens[0]);
            Assert.Contains(Dialogs + "StorageDialog/container/StorageItem(Clone)/amountText \"2\"", screens[0]);
            Assert.Contains(Dialogs + "StorageDialog/buyRemoveAdsGroup/Btn_BuyRemoveAds/priceText \"$1.99\"", screens[0]);
            // The no-ads purchase is not paid, so the failure notice opens.
            Assert.Contains(Failed + "/title \"Purchase Failed\"", screens[1]);
            // The closed storage no longer answers the shop's purchase: one notice, not two.
            Assert.Contains(Failed + "/title", screens[2]);
            Assert.DoesNotContain(Failed + "[1]", screens[2]);
        }

        [Fact]
        public void DoubleHarvestIsBoughtWithGemsAfterAnUnpaidPurchase()
        {
            string dialog = Dialogs + "UpdateAllHarvestDialog/";
            // Try again fails once more without a second notice; Later closes the notice and
            // leaves the dialog; 10 gems then start double harvest and close it.
            string[] screens = Screens(Farm(), $"{Tap(Screen + "BottomGroup/doubleHarvestGroup/doubleHarvestBtn")}; look; "
                + $"{Tap(dialog + "buyAllSeedsGroup/Btn_BuyDoubleHarvest")}; {Tap(Failed + "/Btn_TryAgain")}; wait 1; look; {Tap(Failed + "/Btn_Later")}; look; "
                + $"{Tap(dialog + "Btn_Gem")}; look");

            Assert.Contains(dialog + "title \"Double Harvest\"", screens[0]);
            Assert.Contains(dialog + "buyAllSeedsGroup/Btn_BuyDoubleHarvest/price \"$2.99\"", screens[0]);
            Assert.Contains(dialog + "Btn_Gem/gemCost \"x10\"", screens[0]);
            Assert.Contains(Failed + "/info", screens[1]);
            Assert.DoesNotContain(Failed + "[1]", screens[1]);
            Assert.DoesNotContain(Failed, screens[2]);
            Assert.Contains(dialog + "title", screens[2]);
            Assert.DoesNotContain(dialog, screens[3]);
            Assert.Contains(Screen + "BottomGroup/doubleHarvestGroup/doubleHarvestTime \"0", screens[3]);
            Assert.Contains(Screen + "BottomGroup/Basket [gold_hand]", screens[3]);
            // 20 gems less the 10 paid leaves 10.
            Assert.Contains(Gems + " \"10\"", screens[3]);
        }

        [Fact]
        public void DoubleSeedsComeWithAVideoAfterAnUnpaidPurchase()
        {
            string dialog = Dialogs + "UpdateAllSeedsDialog/";
            // The harvest dialog is opened and closed first; the seeds purchase fails, and the
            // video then starts double seeds without spending gems.
            string[] screens = Screens(Farm(), $"{Tap(Screen + "BottomGroup/doubleHarvestGroup/doubleHarvestBtn")}; {Tap(Dialogs + "UpdateAllHarvestDialog/Btn_Close")}; "
                + $"{Tap(Screen + "BottomGroup/doubleSeedsGroup/doubleSeedsBtnWithBg/doubleSeedsBtn")}; {Tap(dialog + "buyAllSeedsGroup/Btn_BuyDoubleSeeds")}; look; "
                + $"{Tap(Failed + "/Btn_Later")}; {Tap(dialog + "Btn_Watch")}; look");

            Assert.Contains(dialog + "title \"Super Seeds\"", screens[0]);
            Assert.Contains(Failed + "/title", screens[0]);
            Assert.DoesNotContain(Failed + "[1]", screens[0]);
            Assert.DoesNotContain(dialog, screens[1]);
            Assert.Contains(Screen + "BottomGroup/doubleSeedsGroup/doubleSeedsTimeGo/doubleSeedsTime \"0", screens[1]);
            Assert.Contains(Gems + " \"20\"", screens[1]);
        }

        [Fact]
        public void TheShopsPacksAndBoostsAreUnpaidAndItsRestoreFindsNothing()
        {
            // The buy-building and super seeds dialogs, once closed, no longer answer the shop's purchases.
            string visits = $"{Tap(Screen + "BottomGroup/buyBuildingBtn")}; {Tap(Dialogs + "BuyBuildingDialog/Btn_Close")}; "
                + $"{Tap(Screen + "BottomGroup/doubleSeedsGroup/doubleSeedsBtnWithBg/doubleSeedsBtn")}; {Tap(Dialogs + "UpdateAllSeedsDialog/Btn_Close")}";
            // The shop's gem pack and hand boost purchases each fail once without paying gems;
            // Restore finds nothing and shows an information dialog.
            string[] screens = Screens(Farm(), $"{visits}; {OpenShop}; look; {Tap(Shop + "DiamondingContainer/gempack2/Btn_Buy")}; look; {Tap(Failed + "/Btn_Later")}; "
                + $"{Tap(Shop + "Btn_TwoStageHand")}; look; {Tap(Failed + "/Btn_Later")}; {Tap(Shop + "Btn_Restore")}; look");

            Assert.Contains(Shop + "DiamondingContainer/gempack1/gemCount \"50\"", screens[0]);
            Assert.Contains(Shop + "DiamondingContainer/gempack4/Btn_Buy/priceText \"$9.99\"", screens[0]);
            Assert.Contains(Shop + "Btn_TwoStageSeed/upgradeSeedsCost \"$2.99\"", screens[0]);
            Assert.Contains(Shop + "Btn_NoAds/removeAdsCost \"$1.99\"", screens[0]);
            Assert.Contains(Failed + "/title \"Purchase Failed\"", screens[1]);
            Assert.DoesNotContain(Failed + "[1]", screens[1]);
            Assert.Contains(Gems + " \"20\"", screens[1]);
            Assert.Contains(Failed + "/title", screens[2]);
            Assert.Contains(Shop + "Btn_TwoStageHand", screens[2]);
            Assert.DoesNotContain(Failed, screens[3]);
            Assert.Contains(Dialogs + "InfomationDialog/title \"Restore Failed\"", screens[3]);
        }

        [Fact]
        public void TheStarterPackCountsDownAndItsPurchaseIsUnpaid()
        {
            // An end time one hour ahead, so the starter pack opens on its own and counts down
            // from 00:59.
            string endTime = DateTime.Now.AddHours(1).ToString();
            string[] screens = Screens(Farm(edit: data => data["starterpackEndTime"] = endTime), "wait 1; look; wait 1; look; "
                + $"{Tap(Dialogs + "StarterPackDialog/Btn_SetPrice")}; look; {Tap(Failed + "/Btn_Later")}; look");

            string countDown = Dialogs + "StarterPackDialog/countDownText \"00:59:";
            Assert.Contains(countDown, screens[0]);
            Assert.Contains(Dialogs + "StarterPackDialog/Btn_SetPrice/priceText \"$0.99\"", screens[0]);
            Assert.Contains(countDown, screens[1]);
            // The two characters after "00:59:" are the seconds, and they must differ between the
            // two looks one second apart.
            Assert.NotEqual(screens[0].Split(countDown)[1].Substring(0, 2), screens[1].Split(countDown)[1].Substring(0, 2));
            Assert.Contains(Failed + "/title", screens[2]);
            Assert.DoesNotContain(Failed, screens[3]);
            Assert.Contains(Dialogs + "StarterPackDialog/Btn_SetPrice", screens[3]);
        }

        [Fact]
        public void SettingsToggleSoundAndMusicAndRateShareContactAndRestore()
        {
            string dialog = Dialogs + "SettingDialog/";
            Player player = Farm();
            // Sound and music are toggled, then rate, share, contact and restore are tapped.
            string[] screens = Screens(player, $"{Tap(Screen + "MenuBar/settingsBtn")}; look; {Tap(dialog + "SoundToggle")}; {Tap(dialog + "BGMToggle")}; look; "
                + $"{Tap(dialog + "Btn_Rate")}; {Tap(dialog + "Btn_Share")}; {Tap(dialog + "Btn_Contact")}; {Tap(dialog + "Btn_Restore")}; look");

            Assert.Contains(dialog + "SoundToggle/SoundText \"SOUND ON\"", screens[0]);
            Assert.Contains(dialog + "SoundToggle/SoundText \"SOUND OFF\"", screens[1]);
            // Share is checked by the Facebook share call showing in the player's error output.
            Assert.Contains("FB.ShareLink(", player.Errors);
            Assert.Contains(dialog + "Btn_Restore", screens[2]);
            Assert.DoesNotContain(Dialogs + "InfomationDialog", screens[2]);
            // The settings file must keep music muted and the rate tap.
            string settings = File.ReadAllText(Path.Combine(player.DataPath, "ay_data.jsn"));
            Assert.Contains("\"music_mute\":\"1\"", settings);
            Assert.Contains("\"HaveClickRate\":\"True\"", settings);
        }

        [Fact]
        public void TheCheatDialogOpensBehindThirtyTapsAndItsCodeGateRefusesAnEmptyCode()
        {
            string dialog = Dialogs + "SettingDialog/";
            // Thirty taps, 0.25 s apart, on the hidden cheat button are what reveal the cheat
            // dialog button.
            string taps = string.Concat(Enumerable.Repeat($"tap {dialog}Btn_Cheat; wait 0.25; ", 30));
            string[] screens = Screens(Farm(), $"{Tap(Screen + "MenuBar/settingsBtn")}; look; {taps}look; "
                + $"{Tap(dialog + "Btn_CheatDialog")}; look; {Tap(Dialogs + "CheatDialog/Btn_DoCheat")}; look");

            Assert.DoesNotContain(dialog + "Btn_CheatDialog", screens[0]);
            Assert.Contains(dialog + "Btn_CheatDialog", screens[1]);
            Assert.Contains(Dialogs + "CheatDialog/CheatInputField", screens[2]);
            // Running an empty code closes the cheat dialog and leaves the settings dialog open.
            Assert.DoesNotContain(Dialogs + "CheatDialog", screens[3]);
            Assert.Contains(dialog + "Btn_CheatDialog", screens[3]);
        }
    }
}
