// The rules of the units, their AI and the waves: health and levels of the infinity waves, the end of
// a battle, the core's watch of each side, a tower's target that leaves range during an attack.
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public sealed partial class BattleTests
{
    // An infinity run from the map, the best level reached before being that.
    void Infinity(int best = 0)
    {
        world.Launch();
        world.SkipGifts();
        PlayerPrefs.SetInt(PlayGamesScript.INFINITY_TAG, best);
        world.Click("StartInfinityWave", "OnStartButtonClick");
        world.Wait(2);
    }

    // Units of one kind in one wave get the same health, the first as well (its speed counts, not
    // the one before it).
    [Fact]
    public void InfinityUnitsOfAKindGetTheSameHealth()
    {
        Infinity();
        world.Click("ForceButtonClick");
        Assert.True(Until(() => Units.Length == 2, 5));
        Assert.Single(Object.FindObjectsOfType<UnitTarget>().Select(u => u.MaxHP).Distinct());
    }

    // The last layout ended by its time, the layouts start again one level on, not two.
    [Fact]
    public void InfinityLayoutsStartAgainOneLevelOn()
    {
        Infinity(5);
        world.Click("ForceButtonClick");
        Assert.Contains("GAMESCENE/GS_WAVE\n6", world.Screen);
        Time.timeScale = 4;
        Assert.True(Until(() => world.Screen.Contains("ForceButtonClick"), 30));
        world.Click("ForceButtonClick");
        Assert.Contains("GAMESCENE/GS_WAVE\n7", world.Screen);
    }

    // A battle lost by its souls ends once, though more carriers reach the exit with it.
    [Fact]
    public void ALostBattleEndsOnce()
    {
        Level1();
        int ends = 0;
        Messenger<int, int>.AddListener("end_game_event", (max, souls) => ends++);
        Time.timeScale = 4;
        Assert.True(Until(() => Ended, 30));
        world.Wait(1);
        Assert.Equal(1, ends);
    }

    // The core's watcher knows the side of the units in it: they are the towers' (side 0) enemies.
    [Fact]
    public void TheCoresWatcherCountsTheUnitsAsTheTowersEnemies()
    {
        Level1();
        Watcher core = GameObject.Find("Core").GetComponent<Watcher>();
        world.Click("ForceButtonClick");
        Assert.True(Until(() => core.GetEnemies(0).Length > 0, 15));
        Assert.Equal(core.GetEnemies(0), core.GetAllies(1));
    }
}
