/*
 * After SampleScene loads on fresh prefs, five seconds of frames must add at least four seconds of
 * the current income to the coins, with no exception lines logged.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void CoinsGrowFromTheFirstRoomsProduction()
    {
        using (TestScene scene = new TestScene())
        {
            double before = VangManager.GetInstance().TotalVang;
            double perSecond = GameManager.instance.GetCurrentIncome();
            scene.Run(5);
            Assert.True(perSecond > 0);
            Assert.True(VangManager.GetInstance().TotalVang >= before + 4 * perSecond);
            Assert.Empty(scene.Errors());
        }
    }
}
