using Xunit;

namespace RalbeVex.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsTheViewRoot()
        {
            string screen = new Player().Run("wait 1; look");
            Assert.Contains("Canvas/ViewRoot/MainPanel", screen);
        }
    }
}
