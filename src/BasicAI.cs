/*
 * Drives a unit through five states by reacting to physics trigger and attacker events rather than
 * polling. SetComponent stores the unit's components, subscribes to each attacker's events and
 * adds a trigger capsule sized by the view range; the AI then waits in DISABLE until
 * SetTurnedOn(true). A target is taken when a unit enters the trigger or an attacker reports one
 * in range, and it is attacked when an attacker is ready. When the target dies or leaves range,
 * CurrTargetDie replaces it.
 */
using UnityEngine;
using System;

public class BasicAI : MonoBehaviour, IUnitAI {

    public event Action DieStartEvent;

    private enum StateOfAI { SIMPLE_MOVEMENT, TARGET_MOVEMENT, ATTACKING, STAY, DISABLE }
    [SerializeField]
    private StateOfAI _state;
    private StateOfAI state {
        get { return _state; }
        set {
                
            _state = value;
            }

    }
    public int Side { get; private set; }

    /// <summary>
    /// Whenever this is non-null, CurrTargetDie is subscribed to its DieStartEvent, and each place
    /// that sets or clears it keeps that pairing.
    /// </summary>
    private ITarget currTarget;

    private ITarget myTarget; //моя сила =)
    private IMovement myMovement;
    private IAttacker[] myAttackers;
    private ISpawner mySpawner;
    private float rangeOfView;

    public bool Enabled {
        get {
            return enabled;
        }
    }

    public bool IsWaitingForAnimationEnd { get; set; }
    public float RangeOfView { get { return rangeOfView; }set {
            rangeOfView = value;
        } }

    /// <summary>
    /// Each call adds another capsule collider and another set of attacker handlers, so calling it
    /// again duplicates both.
    /// </summary>
    public void SetComponent(ITarget myTarget, IMovement myMovement, IAttacker[] myAttackers, ISpawner mySpawner, float rangeOfView) {
        this.myTarget = myTarget;
        this.myMovement = myMovement;
        this.myAttackers = myAttackers;
        this.mySpawner = mySpawner;
        this.rangeOfView = rangeOfView;
        if (myAttackers != null && myAttackers.Length != 0) {
            for (int i = 0; i < myAttackers.Length; i++) {
                myAttackers[i].TargetInRange += WhenICanAttackTarget;
                myAttackers[i].ReadyToFireEvent += WhenMyAttackerReadyToAttack;
                myAttackers[i].TargetGoOutOfRange += SomeoneLeaveAttackRange;
            }
            
        }
        // With a view range of zero, no view trigger is added.
        if (rangeOfView != 0) {

            
            CapsuleCollider collider = gameObject.AddComponent<CapsuleCollider>();
            collider.isTrigger = true;
            collider.center = Vector3.zero;
            collider.radius = rangeOfView;
            // The capsule is at least 400 tall: a range of 50 gives height 400, and a range of 150
            // gives 600.
            if (rangeOfView * 4 > 400) {
                collider.height = rangeOfView * 4;
            }
            else {
                collider.height = 400;
            }
        }
        state = StateOfAI.DISABLE;
    }


    /// <summary>
    /// Losing the current target from an attacker's range is handled like its death, by picking a
    /// new target.
    /// </summary>
    private void SomeoneLeaveAttackRange(IAttacker attacker, ITarget target) {
        if(currTarget == target) {
            CurrTargetDie(currTarget);
        }
    }

    private void WhenMyAttackerReadyToAttack(IAttacker attacker) {
        // Ready attackers fire only while ATTACKING, and only if the current target is in their
        // range.
        switch (state) {
            case StateOfAI.ATTACKING:
                if (attacker.IsInRange(currTarget)) {
                    attacker.Attack(currTarget);
                }
                break;
        }
    }

    private void OnDestroy() {
        if(myAttackers != null && myAttackers.Length != 0) {
            for (int i = 0; i < myAttackers.Length; i++) {
                myAttackers[i].TargetInRange -= WhenICanAttackTarget;
                myAttackers[i].ReadyToFireEvent -= WhenMyAttackerReadyToAttack;
                myAttackers[i].TargetGoOutOfRange -= SomeoneLeaveAttackRange;

            }
        }
    }
    
    private void OnTriggerExit(Collider other) {
    }

    /// <summary>
    /// Only a unit moving freely or standing without a target looks at newcomers, and trigger
    /// colliders, such as other units' view capsules, are skipped. The newcomer becomes the target
    /// if any attacker could possibly attack it. Without movement the state stays put, and the
    /// attack waits for TargetInRange.
    /// </summary>
    private void OnTriggerEnter(Collider other) {
        switch (state) {
            case StateOfAI.SIMPLE_MOVEMENT:
            case StateOfAI.STAY:
                if (currTarget == null && !other.isTrigger) {
                    ITarget target = other.GetComponent<ITarget>();
                    IAttacker attackerWhichCanAttackTheTarget = null;
                    if (myAttackers != null && myAttackers.Length != 0) {
                        foreach(IAttacker attacker in myAttackers) {
                            if (attacker.CanPossiblyAttack(target)) {
                                attackerWhichCanAttackTheTarget = attacker;
                                break;
                            }
                        }
                    }
                    if (attackerWhichCanAttackTheTarget != null) {
                        currTarget = target;
                        currTarget.DieStartEvent += CurrTargetDie;
                        if (myMovement != null) {
                            state = StateOfAI.TARGET_MOVEMENT;
                            myMovement.MoveToTarget(currTarget);
                        }
                    }
                }
            
                break;
        }
    }



    /// <summary>
    /// Ignored while ATTACKING or DISABLE. A reported target is adopted only when there is none,
    /// and only the current target triggers an attack, so another unit entering range does not pull
    /// focus. Attacking stops movement first.
    /// </summary>
    private void WhenICanAttackTarget(IAttacker attacker, ITarget target) {
        switch(state) {
            case StateOfAI.SIMPLE_MOVEMENT:
            case StateOfAI.TARGET_MOVEMENT:
            case StateOfAI.STAY:
                if (currTarget == null) {
                    currTarget = target;
                    currTarget.DieStartEvent += CurrTargetDie;
                }
                if (currTarget == target) {
                    state = StateOfAI.ATTACKING;
                    if (myMovement != null) {
                        myMovement.StopMovement();
                    }
                    attacker.Attack(currTarget);
                }
                break;
        }
    }

    /// <summary>
    /// Handles both death and leaving range. After the target is dropped, a disabled AI stops
    /// there. Otherwise the first attacker with anything in range attacks that attacker's first
    /// target. Failing that, the nearest enemy within rangeOfView is chased, or the unit goes back
    /// to moving or standing.
    /// </summary>
    private void CurrTargetDie(ITarget target) {
        if (currTarget != null) {
            currTarget.DieStartEvent -=CurrTargetDie;
        }
        
        currTarget = null;
        if (state == StateOfAI.DISABLE) {
            return;
        }

        ITarget[] targets = null;
        IAttacker wantingForAttackAttacker = null;
        foreach(IAttacker attacker in myAttackers) {
            targets = attacker.TargetsInRange();
            if (targets != null && targets.Length!= 0) {
                wantingForAttackAttacker = attacker;
                break;
            }
        }
        if (targets != null && targets.Length != 0) {
            state = StateOfAI.ATTACKING;
            currTarget = targets[0];
            currTarget.DieStartEvent += CurrTargetDie;

            wantingForAttackAttacker.Attack(currTarget);
        }
        else {

            currTarget  = GetNearestEnemyInRange(rangeOfView);

            if (currTarget == null) {
                if (myMovement != null) {
                    state = StateOfAI.SIMPLE_MOVEMENT; //просто мувиться Хз куда
                }
                else {
                    state = StateOfAI.STAY;
                }
            }
            else {
                currTarget.DieStartEvent += CurrTargetDie;
                if (myMovement != null) {
                    state = StateOfAI.TARGET_MOVEMENT;
                    myMovement.MoveToTarget(currTarget);
                }
                else {
                    state = StateOfAI.STAY;
                }
            }
        }
    }

    /// <summary>
    /// Keeps colliders that have an ITarget on another side, with HP above zero, and that are not
    /// triggers. Each accepted one shrinks minDistance to its own distance, so later ones must be
    /// strictly closer.
    /// </summary>
    private ITarget GetNearestEnemyInRange(float range) {
        ITarget currentTarget = null;
        Collider[] targets = Physics.OverlapSphere(transform.position, range*transform.lossyScale.x,512, QueryTriggerInteraction.Ignore); //512 = 1<<LayerMask.NameToLayer("Unit")
        if (targets != null) {
            // Starting just above the range means the first valid enemy is always taken.
            float minDistance = range + 1;
            for (int i = 0; i < targets.Length; i++) {
                ITarget target = targets[i].GetComponent<ITarget>();
                if (target != null && target.Side != Side && target.HP > 0 && !targets[i].isTrigger) {
                    if(minDistance * minDistance  > (target.LocalPosition-transform.localPosition).sqrMagnitude) {
                        minDistance = (target.LocalPosition-transform.localPosition).magnitude;
                        currentTarget = target;
                    }
                }
            }
        }
        return currentTarget;
    }

    /// <summary>
    /// Dying only turns the AI off.
    /// </summary>
    public void Die_Uninit() {
        SetTurnedOn(false);
    }

    public void SetSide(int side) {
        Side = side;
    }

    /// <summary>
    /// Turning off also drops the current target with its death subscription and stops movement and
    /// spawning, so a unit turned on again takes a new target.
    /// </summary>
    public void SetTurnedOn(bool turned) {
        enabled = turned;
        // Turning on chooses a movement or standing state and resumes spawning, but does not
        // search for a target; one comes from the next trigger or attacker event.
        if (enabled) {
            if (myMovement != null) {
                state = StateOfAI.SIMPLE_MOVEMENT;
            }
            else {
                state = StateOfAI.STAY;
            }
            if(mySpawner != null) {
                mySpawner.IsSpawning = true;
            }
        }
        else {
            state = StateOfAI.DISABLE;
            if (currTarget != null) {
                currTarget.DieStartEvent -= CurrTargetDie;
            }
            currTarget = null;
            if (myMovement != null) {
                myMovement.StopMovement();
            }
            if(mySpawner != null) {
                mySpawner.IsSpawning = false;
            }
        }
    }

    
    public void OnSpawnEnd() {
    }

	public event Action<AIStatesEnum, AIStatesEnum> StateChangedEvent;
}
