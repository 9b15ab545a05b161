// The balance tool (job T1): BattleEmulation's estimate, through the example's own calls.
using System.Linq;
using Xunit;

public class BalanceToolTests
{
    [Fact]
    public void StrongerTowersMakeTheSameWaveEasier()
    {
        WaveDiffcultyAppriser.LevelDiffcultyData level = BalanceTool.LevelData(1);
        var wave = BattleScene.Waves(1).Take(1).ToList();
        string[] towers = { "Arrows", "Laser", "Rocket" };

        // The same level, first wave and towers are estimated with the last argument at 50 and
        // then at 200. Index 0 is the value for that one wave.
        float weak = BalanceTool.Estimate(level, wave, towers, 50)[0];
        float strong = BalanceTool.Estimate(level, wave, towers, 200)[0];

        // A lower estimate stands for an easier wave, so the run at 200 must come out below the
        // run at 50.
        Assert.True(strong < weak, "stronger towers: " + strong + ", weaker: " + weak);
    }
}
