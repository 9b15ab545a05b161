using System.Collections;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// An enemy unit that UnitPoolSpawner hands out: it takes its stats from a UnitStats, walks to the
/// core, takes a soul there and carries it to the exit, and at the exit goes back to the pool to
/// be used again. A killed unit is not reused: it dies and is destroyed as any Base.
/// </summary>
public class UnitBase : Base
{
    private UnitStats myStats;
    private float myHpFactor;
    private bool isExitMove;

    public bool HaveSoul { get; set; }

    private System.Action<IBaseControl> soulsFollowing;

    /// <summary>
    /// Heard as on any Base; the souls that follow the unit (SoulAI) also hear it when the unit
    /// leaves at the exit, where a lost soul goes with it.
    /// </summary>
    public override event System.Action<IBaseControl> DieStartEvent
    {
        add { base.DieStartEvent += value; if (value.Target is SoulAI) soulsFollowing += value; }
        remove { base.DieStartEvent -= value; soulsFollowing -= value; }
    }

    /// <summary>
    /// Energy the player gets for killing the unit.
    /// </summary>
    public float EnergyCollect { get; private set; }

    /// <summary>
    /// Set once the unit has a soul, or found none at the core: it then heads for the exit, at
    /// once if it is walking its path.
    /// </summary>
    public bool IsExitMove
    {
        get { return isExitMove; }
        set
        {
            isExitMove = value;
            Movement movement = GetComponent<Movement>();
            movement.MoveToExit = value;
            if (value && movement.IsFollowPath)
            {
                movement.ContinuePath();
            }
        }
    }

    /// <summary>
    /// Readies the unit for a new life. Runs before the unit is activated, so it reaches its
    /// components directly.
    /// </summary>
    public void Init(UnitStats stats, float hpFactor)
    {
        myStats = stats;
        myHpFactor = hpFactor;
        _myObjectType = ObjectType.UNIT;
        EnergyCollect = stats.Energy;
        HaveSoul = false;
        IsExitMove = false;
        GetComponent<UnitTarget>().Init(stats, hpFactor);
        GetComponent<NavMeshAgent>().speed = stats.MoveSpeed;
    }

    /// <summary>
    /// A unit can't be attacked until it enters a SpawnerUnitActivator zone, unless autoActivation
    /// is set. model is the look of the unit kind; the pool's units share one model.
    /// </summary>
    public void SpawnItselfStart(int side, Vector3 v3, Path path, ModelEnum model, bool autoActivation)
    {
        GetComponent<UnitTarget>().EnabledToAttack = autoActivation;
        StartCoroutine(SpawnOnceStarted(side, v3, path));
    }

    /// <summary>
    /// A unit fresh from the prefab runs Start, where it and its visual hook up their events, only
    /// on the next frame, so its spawn waits for that.
    /// </summary>
    private IEnumerator SpawnOnceStarted(int side, Vector3 v3, Path path)
    {
        yield return null;
        SpawnItselfStart(side, v3, path);
    }

    public void MoveToExit()
    {
        IsExitMove = true;
    }

    /// <summary>
    /// The unit leaves the field without dying: it stops, its buffs end, it goes back to the pool
    /// and reports UnspawnEnd in place of Object_Die_End.
    /// </summary>
    public void DieOnReachedTheExit()
    {
        Messenger<GameResultEnum, int>.RemoveListener("Game_Result", OnGameResult);
        Messenger<int>.RemoveListener("Game_End", OnGameEnd);
        myTarget.EnabledToAttack = false;
        // At once and before the unit stops, so the buffs' OnEnd has run before the unit can be
        // handed out again; a stun's or fear's OnEnd adds a buff, and a fear's sends the unit on.
        for (Buff buff = GetComponent<Buff>(); buff != null; buff = GetComponent<Buff>())
        {
            DestroyImmediate(buff);
        }
        if (myAI != null)
        {
            myAI.SetTurnedOn(false);
        }
        myMovement.Die_Uninit();
        soulsFollowing?.Invoke(this);
        UnitPoolSpawner.Link.CollectUnit(this);
        Messenger<UnitBase>.Broadcast("UnspawnEnd", this, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    /// <summary>
    /// A dying hydra leaves its child units where it fell, scattered, attackable at once, and
    /// heading for the exit if it was.
    /// </summary>
    protected override void DieStart(ITarget target)
    {
        base.DieStart(target);
        HydraStats hydra = myStats as HydraStats;
        if (hydra != null)
        {
            foreach (UnitStats child in hydra.childs)
            {
                UnitPoolSpawner.Link.SpawnUnitInPosition(child, null, 0, transform.position, IsExitMove, myHpFactor, true, true);
            }
        }
    }

    /// <summary>
    /// Puts the unit on the NavMesh where the pool placed it (scattered or not) before its agent is
    /// switched on.
    /// </summary>
    protected override void MoveToNavmeshHeight(Vector3 v3)
    {
        NavMeshHit hit;
        if (NavMesh.SamplePosition(transform.position, out hit, 100, NavMesh.AllAreas))
        {
            transform.position = hit.position;
        }
    }
}
