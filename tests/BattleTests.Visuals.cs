// The battle's visuals: the lines that lasers and chain lightning draw (EffectsVisualManager), and
// the core's souls.
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public sealed partial class BattleTests
{
    // Two units of the first wave, come onto the field.
    ITarget[] TwoUnits()
    {
        Level1();
        world.Click("ForceButtonClick");
        Assert.True(Until(() => Units.Length >= 2, 5));
        return Object.FindObjectsOfType<UnitTarget>().Take(2).ToArray<ITarget>();
    }

    // An added attack (ChainAttack's) of a tower of that basis, drawn from the first target to each.
    static void Draw(string basis, ElementType element, params ITarget[] targets)
    {
        Basis b = ScriptableObject.CreateInstance<Basis>();
        b.Name = basis;
        EffectsVisualManager.Link.DrawAdditionalAttack(element, b, () => { }, targets[0], 0, targets);
    }

    static LineRenderer[] Lines(bool all = false)
    {
        return EffectsVisualManager.Link.GetComponentsInChildren<LineRenderer>(true).Where(l => all || l.gameObject.activeInHierarchy).ToArray();
    }

    [Fact]
    public void ALaserOnTwoUnitsHidesItsLinesAfterItsTime()
    {
        Draw("Laser", ElementType.Fire, TwoUnits());
        world.Wait(0.1f);
        Assert.Equal(2, Lines().Length);
        world.Wait(0.5f);
        Assert.Empty(Lines());
    }

    [Fact]
    public void APooledLaserLineAndEndAreReusedOnlyForTheirElement()
    {
        ITarget[] units = TwoUnits();
        Draw("Laser", ElementType.Fire, units[0]);
        world.Wait(0.5f);
        Draw("Laser", ElementType.Water, units[0]);
        world.Wait(0.1f);
        Assert.Equal("LaserWater(Clone)", Lines().Single().name);
        Assert.Contains(EffectsVisualManager.Link.GetComponentsInChildren<Transform>(true), t => t.name == "LaserEndWater(Clone)");
    }

    [Fact]
    public void ChainLightningOnTwoUnitsHidesItsLinesAfterItsTime()
    {
        Draw("Disruptor", ElementType.Fire, TwoUnits());
        world.Wait(0.1f);
        Assert.NotEmpty(Lines());
        world.Wait(0.5f);
        Assert.Empty(Lines());
    }

    // Each target has a beam of its own; a beam freed is taken again, with the new element's texture.
    [Fact]
    public void ChainLightningTakesABeamForEachTargetAndReusesFreedOnes()
    {
        ITarget[] units = TwoUnits();
        Draw("Disruptor", ElementType.Fire, units);
        world.Wait(0.1f);
        Assert.Equal(2, Lines().Length);
        world.Wait(0.5f);
        Draw("Disruptor", ElementType.Water, units);
        world.Wait(0.1f);
        Assert.Equal(2, Lines(true).Length);
        Assert.All(Lines(), l => Assert.Equal("Water", l.material.mainTexture.name));
    }

    // A mission of 41 souls (as BattlePresenter sends it) shows 40 orbs; 41 units at the core each
    // take one, the last included.
    [Fact]
    public void ACoreOfMoreSoulsThanOrbsGivesEachOfThemAway()
    {
        Level1();
        Messenger<int>.Broadcast("set_max_soul", 41);
        world.Click("ForceButtonClick");
        world.Wait(0.5f);
        for (int n = 0; n < 41; n++)
            UnitPoolSpawner.Link.SpawnUnitInPosition(SceneTools.Load<UnitStats>("Units/Scout"), null, 0, Vector3.zero, false, 1);
        world.Wait(1);
        Assert.Equal(41, Units.Count(u => u.HaveSoul));
        Assert.Equal(0, Souls);
    }

    // The stun skill burns and stuns every unit, one that a tower's Burn or StunOnHit module burns
    // or stuns already too.
    [Theory]
    [InlineData("Burn", typeof(Burn))]
    [InlineData("StunOnHit", typeof(StunOnHit))]
    public void TheStunSkillReachesEveryUnitThoughOneIsBurntOrStunnedAlready(string module, Type buff)
    {
        SkillStaticData.SetActivSkill(SkillType.Stun);
        ModuleTower(module);
        world.Click("ForceButtonClick");
        Assert.True(Until(() => Object.FindObjectsOfType<Buff>().Any(b => b.BuffType == buff), 10));
        world.Click("Activate");
        Assert.All(Units, u => Assert.Contains(u.GetComponents<Buff>(), b => b.BuffType == typeof(DoubleDamage)));
    }
}
