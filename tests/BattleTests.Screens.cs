// The battle screens' cases: the tower panel and the tower cards reopened while they fade out.
using Xunit;

public sealed partial class BattleTests
{
    [Fact]
    public void ATowerPanelReopenedWhileFadingOutStays()
    {
        Level1();
        Build();
        world.Click("GatlingTower(Clone)", "DropArea3", "GatlingTower(Clone)");
        world.Wait(1);
        Assert.Contains("TowerManagerView/levellabel", world.Screen);
    }

    [Fact]
    public void TowerCardsReopenedWhileFadingOutStay()
    {
        Level1();
        world.Click("DropArea1", "DropArea1", "DropArea1");
        world.Wait(1);
        Assert.Contains("TowerCard1", world.Screen);
    }
}
