/*
 * A Base for objects that do not move. Awake collects target, movement, spawner and AI from this
 * object and attackers from its children, then hands them to the AI. Start spawns it at its own
 * position with no path, and height snapping is turned off. SpawnEnd enables the AI, notifies
 * target and attackers, schedules death after TimeMax when positive, and turns the object to stone
 * when there is no movement component.
 */
using UnityEngine;

public class StaticBase : Base
{
    public override void Start()
    {
        base.Start();
        SpawnItselfStart(Side, transform.position, null);
    }

    public override void Awake()
    {
        myTarget = GetComponent<ITarget>();
        myMovement = GetComponent<IMovement>();
        myAttackers = GetComponentsInChildren<IAttacker>();
        mySpawner = GetComponent<ISpawner>();
        myAI = GetComponent<IUnitAI>();
        if (myAI != null)
        {
            myAI.SetComponent(myTarget, myMovement, myAttackers, mySpawner, rangeOfView);
        }
    }

    protected override void MoveToNavmeshHeight(Vector3 v3)
    {

    }

    public override void SpawnEnd()
    {
        startTime = Time.time;
        if (myAI != null)
        {
            myAI.OnSpawnEnd();
            myAI.SetTurnedOn(true);
        }
        if (myTarget != null)
        {
            myTarget.OnSpawnEnd(false);
        }
        if (TimeMax > 0)
        {
            StartCoroutine(DieAfterTimeToLifeLeft(TimeMax));
        }
        foreach (IAttacker attacker in myAttackers)
        {
            attacker.OnSpawnEnd();
        }
        OnSpawnEnd();
        if (myMovement == null)
        {
            StartCoroutine(TurnIntoStone());
        }
    }
}
