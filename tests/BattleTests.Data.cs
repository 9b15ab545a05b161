// The rules of the prototypes a challenge hands back, and of units assembled from their assembly info.
using System.Linq;
using UnityEngine;
using Xunit;

public sealed partial class BattleTests
{
    // The first launch's session: level 1 won, level 2's challenge, then back to the menu.
    [Fact]
    public void B20_AfterAChallengeTheFirstSessionHasItsOwnPrototypes()
    {
        Level1();
        // Ends level 1's battle; the two arguments are the maximum and the souls kept, here all
        // 10.
        Messenger<int, int>.Broadcast("end_game_event", 10, 10);
        world.Click("MainMenuButtonClick");
        // Scene loads start only at the next frame, so the waits let them finish before the next
        // click.
        world.Wait(3);
        world.SkipGifts();
        world.Click("Mission2", "StartChallengeLevel");
        world.Wait(2);
        world.Click("ShowMenuButtonClick", "MainMenuButtonClick");
        world.Wait(3);
        // Each of the first two prototypes is named by its basis and element, so both must be
        // towers with no element.
        Assert.Equal(new[] { "Arrows/None", "Laser/None" }, DataHolder.Link.prototypes.Take(2).Select(p => p.MyBasis.Name + "/" + p.MyElement.EType));
    }

    /// <summary>
    /// Also makes a scene object named GlassCase, so one exists before Assemble runs; the info's
    /// ObjectId is always "unit".
    /// </summary>
    static ObjectAssemblyInfo Info(GameObject prefab)
    {
        new GameObject("GlassCase");
        return new ObjectAssemblyInfo { ObjectId = "unit", MyPrefab = prefab };
    }

    [Fact]
    public void AnAssembledPrefabIsAClone()
    {
        GameObject prefab = new GameObject("Prefab");
        Assert.NotSame(prefab, Assembler.Assemble(Info(prefab)));
        // Assembling must leave the prefab itself active.
        Assert.True(prefab.activeSelf);
    }

    [Fact]
    public void AClonedAssemblyInfoAssemblesFromItsPrefab()
    {
        // The "(Clone)" suffix shows the result was copied from the prefab that the cloned info
        // kept.
        var clone = (ObjectAssemblyInfo)Info(new GameObject("Prefab")).Clone();
        Assert.Equal("Prefab(Clone)", Assembler.Assemble(clone).name);
    }

    [Fact]
    public void AUnitVisualWithoutStatsGetsThePlaceholder()
    {
        // With no prefab and a UnitVisual that has no stats set, the one child expected is the
        // placeholder.
        ObjectAssemblyInfo info = Info(null);
        info.MyUnitVisual = new UnitVisualScriptInfo { UnitVisualScript = typeof(UnitVisual) };
        Assert.Equal(1, Assembler.Assemble(info).transform.childCount);
    }
}
