// The rules of the tower modules' own effects: how one module's bonus adds to another's.
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public sealed partial class BattleTests
{
    // A stun on hit (0.5 s) is longer by AOEStunOnKill's bonus, a share of its duration (0.2):
    // 0.6 s, not 0.5 s plus 0.2 s.
    [Fact]
    public void AStunOnHitWithAStunOnKillLastsAShareLonger()
    {
        Level1("StunOnHit");
        DataHolder.Link.prototypes[0].MyModes[1] = Module("AOEStunOnKill");
        TowerBase tower = Build();
        world.Click("ForceButtonClick");
        Assert.True(Until(() => Units.Length > 0, 2));
        NavMeshAgent agent = Units[0].GetComponent<NavMeshAgent>();
        float speed = agent.speed;
        DataHolder.Link.prototypes[0].GetLevel(4).OnHitBuff(tower, Units[0].myTarget, 1);
        world.Wait(0.55f);
        Assert.True(agent.speed < 0.01f);
        world.Wait(0.1f);
        Assert.Equal(speed, agent.speed, 3);
    }
}
