/*
 * Starts the player process, waits a second and prints the screen with look, then checks the fresh
 * farm: tiles, the two starter wheat plants, tile and plant prices, the level the second plant
 * needs, the first order, level 1 and the 100 coins and 20 gems on the menu bar. Standard error
 * must show no exception.
 */
using Xunit;

namespace RalbeVex.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsTheFarm()
        {
            Player player = new Player();
            string screen = player.Run("wait 1; look");

            Assert.Contains(FarmTests.Tiles + "MapItem -1,0/mapSprite [tile]", screen);
            Assert.Contains(FarmTests.Tiles + "MapItem 0,0/buyItem/coinCost \"10\"", screen);
            Assert.Contains(FarmTests.Items + "GridItem -1,0/ItemImage [wheat_1]", screen);
            Assert.Contains(FarmTests.Items + "GridItem -1,-1/ItemImage [wheat_1]", screen);
            Assert.Contains(FarmTests.BuyBar + "BuyPlantItem(Clone)/goldGroup/goldCost \"5\"", screen);
            Assert.Contains(FarmTests.BuyBar + "BuyPlantItem(Clone)[1]/levelGroup/levelNeeded \"2\"", screen);
            Assert.Contains(FarmTests.Orders + "OrderItem(Clone)/Products/Product1/gerenalImg [wheat]", screen);
            Assert.Contains(FarmTests.Screen + "MenuBar/playerXpbar/levelText \"1\"", screen);
            Assert.Contains(FarmTests.Screen + "MenuBar/Goods/targetCoin/coinText \"100\"", screen);
            Assert.Contains(FarmTests.Screen + "MenuBar/Goods/targetEnergy/gemText \"20\"", screen);
            Assert.DoesNotContain("Exception", player.Errors);
        }
    }
}
