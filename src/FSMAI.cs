/*
 * Drives a unit's behaviour by handing each incoming event to the current state object and
 * switching to whatever state that object returns. Events arrive from the view relay's trigger
 * callbacks, from each attacker's range and ready-to-fire events, and from the current target's
 * state changes. SwitchState records the previous state and swaps states, which calls the old
 * state's OnExit. OnAiStateChanged then raises StateChangedEvent and calls the new state's
 * OnEnter, whose return value can chain into further switches. While IsWaitingForAnimationEnd is
 * true, event handlers queue themselves in UnlockSequence and replay once the flag is cleared.
 * SetComponent has to run before Start, because Start subscribes to the attackers and the relay it
 * sets up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Finite state machine style AI to manage units behaviour
/// </summary>
public class FSMAI : MonoBehaviour, IUnitAI
{
    #region Fields

    /// <summary>
    /// The four state objects are static, so every FSMAI instance shares them. They have no fields
    /// and read all per-unit data from the FSMAI passed into each call.
    /// </summary>
    private static AttackingState attackingState = new AttackingState();
    private static HomingTargetState homingTargetState = new HomingTargetState();
    private static PathMovementState pathMovementState = new PathMovementState();
    private static TurnedOFFState turnedOFFState = new TurnedOFFState();
    protected AIState _currentState;
    /// <summary>
    /// Starts as TurnedOffState to match the initial turned-off state, so the first
    /// SetTurnedOn(true) is seen as a real change and raises StateChangedEvent.
    /// </summary>
    protected AIStatesEnum lastActivState = AIStatesEnum.TurnedOffState;
    protected ITarget myTarget;
    public IMovement myMovement;
    public IAttacker[] myAttackers;
    public ISpawner mySpawner;
    [SerializeField]
    protected ViewRelay myViewRelay;
    public List<ITarget> SeenTargets;

    /// <summary>
    /// Deferred event handlers collected while an animation is playing, replayed in insertion order
    /// when IsWaitingForAnimationEnd goes back to false.
    /// </summary>
    protected List<Action> UnlockSequence = new List<Action>();
    protected ITarget currTarget;
    public IAttacker bestGun;

    [SerializeField]
    private bool _isWaitingForAnimationEnd;
    private readonly float ViewK = 1.2f;

    #endregion Fields

    #region Properties

    public event Action<AIStatesEnum, AIStatesEnum> StateChangedEvent;

    /// <summary>
    /// The setter ignores null and reassigning the same state, and only calls OnExit on the old
    /// state. OnEnter of the new state is called later by OnAiStateChanged.
    /// </summary>
    public AIState CurrentState
    {
        get
        {
            return _currentState;
        }
        protected set
        {
            if (value != null)
            {
                if (_currentState != value)
                {
                    if(_currentState != null) _currentState.OnExit(GetAiState(value), this);
                    _currentState = value;   
                }
            }
        }
    }
    /// <summary>
    /// Moving the StateChangedEvent subscription from the old target to the new one means only the
    /// current target can trigger CurrTargetStateChanged. The setter also clears bestGun, so
    /// callers must assign bestGun after the target, as FindBestTarget and
    /// HomingTargetState.TargetInRange do.
    /// </summary>
    public ITarget CurrentTarget
    {
        get
        {
            return currTarget;
        }
        set
        {
            if (currTarget!=null)
            {
                currTarget.StateChangedEvent -= CurrTargetStateChanged;
            }
            currTarget = value;
            if (currTarget != null)
            {
                currTarget.StateChangedEvent += CurrTargetStateChanged;
            }
            bestGun = null;
        }
    }
    public int Side { get; private set; }
    public bool Enabled
    {
        get
        {
            return this.enabled;
        }
    }
    /// <summary>
    /// Only the true-to-false and false-to-true transitions do anything; setting the same value
    /// again leaves the queue untouched.
    /// </summary>
    public bool IsWaitingForAnimationEnd
    {
        get { return _isWaitingForAnimationEnd; }
        set
        {
            if (value == false)
            {
                if (_isWaitingForAnimationEnd)
                {
                    _isWaitingForAnimationEnd = false;
                    // The flag is cleared before replaying, so the replayed handlers run normally
                    // instead of queueing themselves again.
                    for (int i = 0; i < UnlockSequence.Count; i++)
                    {
                        UnlockSequence[i].Invoke();
                    }
                    UnlockSequence.Clear();
                }
            }
            else
            {
                // Entering the waiting mode discards anything left in the queue, so only events
                // raised during this animation are replayed.
                if (_isWaitingForAnimationEnd == false)
                {
                    _isWaitingForAnimationEnd = value;
                    if (UnlockSequence != null)
                    {
                        UnlockSequence.Clear();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns 0 while no relay exists. Setting a positive value creates the relay on first use,
    /// while a value of 0 or less with no relay creates nothing.
    /// </summary>
    public float RangeOfView
    {
        get
        {
            if (myViewRelay != null)
            {
                return myViewRelay.Range;
            }
            return 0f;
        }
        set
        {
            if (myViewRelay == null && value > 0f)
            {
                // The relay is a child object at the unit's origin with identity scale and
                // rotation, so its range is measured from the unit itself.
                GameObject go = new GameObject("ViewRelay");
                go.layer = 2;
                go.transform.parent = transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                go.transform.localRotation = Quaternion.Euler(Vector3.zero);
                // Created inactive, so nothing is seen until OnSpawnEnd activates it.
                go.SetActive(false);
                myViewRelay = go.AddComponent<ViewRelay>();
            }
            if (myViewRelay != null)
            {
                myViewRelay.Range = value;
            }
        }
    }

    #endregion Properties

    #region Methods

    /// <summary>
    /// Matching uses `is`, so a subclass of a state maps to its base state's enum value. Null or an
    /// unknown type gives None.
    /// </summary>
    public virtual AIStatesEnum GetAiState(AIState state)
    {
        if (state == null)
        {
            return AIStatesEnum.None;
        }
        if (state is AttackingState)
        {
            return AIStatesEnum.AttackState;
        }
        if (state is HomingTargetState)
        {
            return AIStatesEnum.HomeTargetState;
        }
        if (state is PathMovementState)
        {
            return AIStatesEnum.PathMoveState;
        }
        if (state is TurnedOFFState)
        {
            return AIStatesEnum.TurnedOffState;
        }
        return AIStatesEnum.None;
    }

    public virtual AIStatesEnum GetAiState()
    {
        return GetAiState(CurrentState);
    }

    public void SetSide(int side)
    {
        Side = side;
    }

    /// <summary>
    /// Wires up the unit's parts and puts the machine in the turned-off state without running any
    /// state's OnEnter or OnExit.
    /// </summary>
    public virtual void SetComponent(ITarget myTarget,
                                                IMovement myMovement,
                                                IAttacker[] myAttackers, ISpawner mySpawner,
                                                float rangeOfView)
    {
        this.myTarget = myTarget;
        this.myMovement = myMovement;
        // AutoAttacker instances are left out, so this AI never drives them. FindAll returns a new
        // array, so the sort below does not reorder the caller's array.
        this.myAttackers = Array.FindAll(myAttackers, a => !(a is AutoAttacker));
        // Sorted by ascending MaxRange, so attackers with MaxRange 10, 3 and 6 become 3, 6, 10.
        // FindBestTarget checks them in this order, so shorter-range guns get first pick.
        SortAttackersAccordingToPriority(this.myAttackers);
        this.mySpawner = mySpawner;
        RangeOfView = rangeOfView;
        // Assigning the field directly bypasses the CurrentState setter, so TurnedOFFState.OnEnter
        // does not run here and the spawner's IsSpawning is left as it was.
        _currentState = turnedOFFState;
    }

    protected virtual void SubscribeToEvents()
    {
        if (myViewRelay != null)
        {
            myViewRelay.OnTriggerEnterRelayed += OnTriggerEnterCustom;
            myViewRelay.OnTriggerExitRelayed += OnTriggerExitCustom;
        }
        if (myAttackers != null && myAttackers.Length>0)
        {
            for (int i = 0; i < myAttackers.Length; i++)
            {
                myAttackers[i].TargetInRange += TargetInRange;
                myAttackers[i].ReadyToFireEvent += WhenMyAttackerReadyToAttack; 
                myAttackers[i].TargetGoOutOfRange += SomeoneLeaveAttackRange;
            }
        }
    }

    /// <summary>
    /// None returns without calling OnAiStateChanged, which is how state handlers say "stay where
    /// you are".
    /// </summary>
    public virtual void SwitchState(AIStatesEnum aiState)
    {
        switch (aiState)
        {
            case AIStatesEnum.None:
                return;
            case AIStatesEnum.AttackState:
                lastActivState = GetAiState(CurrentState);
                CurrentState = attackingState;
                break;
            case AIStatesEnum.HomeTargetState:
                lastActivState = GetAiState(CurrentState);
                CurrentState = homingTargetState;
                break;
            case AIStatesEnum.PathMoveState:
                lastActivState = GetAiState(CurrentState);
                CurrentState = pathMovementState;
                break;
            case AIStatesEnum.TurnedOffState:
                lastActivState = GetAiState(CurrentState);
                CurrentState = turnedOFFState;
                break;
        }
        // Runs after every non-None switch, including a switch to the state that is already
        // current; OnAiStateChanged then filters that case out.
        OnAiStateChanged();
    }
    protected virtual void OnAiStateChanged()
    {
        AIStatesEnum currAiState = GetAiState(CurrentState);
        // A switch to the state already active leaves currAiState equal to lastActivState, so no
        // event is raised and OnEnter is not run again. For example, SetTurnedOn(false) while
        // already off does nothing.
        if (currAiState != AIStatesEnum.None && currAiState != lastActivState)
        {
            if (StateChangedEvent != null)
            {
                StateChangedEvent(lastActivState, currAiState);
            }
            // OnEnter can chain into another switch. For example, entering PathMoveState with a
            // target already in range returns AttackState. That switch stops movement in
            // PathMovementState.OnExit and then runs AttackingState.OnEnter. The chain ends when
            // some OnEnter returns None.
            SwitchState(CurrentState.OnEnter(lastActivState, this));
        }
    }

    /// <summary>
    /// Creates the seen-target list and subscribes to the relay and attackers that SetComponent
    /// prepared.
    /// </summary>
    public void Start()
    {
        _isWaitingForAnimationEnd = false;
        // A non-null list here means SeenTargets was assigned before Start; an error is logged and
        // the list is replaced anyway.
        if (SeenTargets != null)
        {
            Debug.LogError(" ya ebal ves' karnaval");
        }
        SeenTargets = new List<ITarget>();
        SubscribeToEvents();
    }
    protected virtual void SortAttackersAccordingToPriority(IAttacker[] myAttackers) {
        Array.Sort(myAttackers, (IAttacker a1, IAttacker a2) => { return a1.MaxRange.CompareTo(a2.MaxRange);});
    }
    /// <summary>
    /// Undoes every subscription made in SubscribeToEvents and OnTriggerEnterCustom. Die_Uninit
    /// also calls this directly.
    /// </summary>
    protected virtual void OnDestroy()
    {
        if (myViewRelay != null)
        {
            myViewRelay.OnTriggerEnterRelayed -= OnTriggerEnterCustom;
            myViewRelay.OnTriggerExitRelayed -= OnTriggerExitCustom;
        }
        if (myAttackers != null && myAttackers.Length > 0)
        {
            for (int i = 0; i < myAttackers.Length; i++)
            {
                myAttackers[i].TargetInRange -= TargetInRange;
                myAttackers[i].ReadyToFireEvent -= WhenMyAttackerReadyToAttack;
                myAttackers[i].TargetGoOutOfRange -= SomeoneLeaveAttackRange;
            }
        }

        if (SeenTargets != null)
        {
            foreach (var target in SeenTargets)
            {
                target.DieStartEvent -= OnSeenTargetDieEvent;
            }
            SeenTargets = null;
        }
        // Going through the property unsubscribes from the last target's StateChangedEvent and
        // clears bestGun.
        CurrentTarget = null;
        UnlockSequence = null;
    }

    public virtual void DieStart(ITarget target)
    {
        myTarget.DieMotherFuckerDie();
    }
    /// <summary>
    /// Picks CurrentTarget and bestGun in two passes. The first pass asks each attacker, in
    /// MaxRange order, for its in-range targets and stops at the first non-null list: it keeps the
    /// current target if that list holds it, otherwise it takes a random entry. Only if no attacker
    /// returns a list does the second pass choose the seen enemy that is closest to some attacker's
    /// range.
    /// </summary>
    public virtual void FindBestTarget()
    {
        #region find a target in your inRange list
        ITarget[] inRange;
        ITarget closestTarget = null;
        IAttacker bestGun = null;

        foreach (var attacker in myAttackers)
        {
            inRange = attacker.TargetsInRange();
            if (inRange != null)
            {
                // Keeps the current target rather than retargeting and only records which gun can
                // reach it.
                if(inRange.Contains(CurrentTarget)) {
                    this.bestGun = attacker;
                    return;
                }
                    Array.Sort(inRange, (t1, t2) => { return attacker.SqrRangeToTarget(t1).CompareTo(attacker.SqrRangeToTarget(t2)); });
                CurrentTarget = inRange[UnityEngine.Random.Range(0, inRange.Length)];
                this.bestGun = attacker;
                return;
            }
        }
        #endregion

        #region elsewise find the closets Target in your seenTarget list 
        // Returning here leaves CurrentTarget and bestGun unchanged, whereas running the loop with
        // no valid candidate sets both to null.
        if (SeenTargets == null || SeenTargets.Count == 0)
        {
            return;
        }
        float minDist = float.MaxValue;
        float distDiff;
        IAttacker[] attackersThatCanAttack;
        foreach (var target in SeenTargets)
        {
            // Skips destroyed entries, units on this unit's own side, and targets that are not
            // currently attackable.
            if(target == null || target.Side == Side || !target.EnabledToAttack)
            {
                continue;
            }
            attackersThatCanAttack = AttackersWhoCanAttack(target, myAttackers);
            foreach (var attacker in attackersThatCanAttack)
            {
                // Squared distance minus squared range: a negative value means the target is
                // already inside that gun's range. For example, a target at squared distance 49
                // gives 49−25=24 for a range-5 gun and 49−49=0 for a range-7 gun, so the range-7
                // gun and that target win.
                distDiff = attacker.SqrRangeToTarget(target) - attacker.MaxRange * attacker.MaxRange;
                if (distDiff < minDist)
                {
                    minDist = distDiff;
                    closestTarget = target;
                    bestGun = attacker;
                }
            }
        }
        #endregion
        // Assigning the target first clears the field bestGun, so the local winner is stored
        // afterwards.
        CurrentTarget = closestTarget;
        this.bestGun = bestGun;
    }
    /// <summary>
    /// Turns the machine off, which stops movement and spawning, then drops every subscription.
    /// </summary>
    public virtual void Die_Uninit()
    {
        SetTurnedOn(false);
        OnDestroy();
    }
    /// <summary>
    /// Returns a new array of the attackers whose CanPossiblyAttack accepts the target; null or
    /// empty input gives an empty array.
    /// </summary>
    public IAttacker[] AttackersWhoCanAttack(ITarget target, IAttacker[] attackers)
    {
        List<IAttacker> result = new List<IAttacker>();
        if (attackers != null && attackers.Length > 0)
        {
            foreach (var attacker in attackers)
            {
                if (attacker.CanPossiblyAttack(target))
                {
                    result.Add(attacker);
                }
            }
        }

        return result.ToArray();
    }
    /// <summary>
    /// Same filter as AttackersWhoCanAttack, but using IsInRange.
    /// </summary>
    IAttacker[] AttackersInRange(ITarget target, IAttacker[] attackers)
    {
        List<IAttacker> result = new List<IAttacker>();
        if (attackers != null && attackers.Length > 0)
        {
            foreach (var attacker in attackers)
            {
                if (attacker.IsInRange(target))
                {
                    result.Add(attacker);
                }
            }
        }

        return result.ToArray();
    }
    /// <summary>
    /// Turning on always enters PathMoveState, whose OnEnter picks a target or resumes the path.
    /// </summary>
    public virtual void SetTurnedOn(bool turned)
    {
        if (turned == false)
        {
            // Queued events are discarded rather than replayed, since the unit is shutting down.
            _isWaitingForAnimationEnd = false;
            if (UnlockSequence != null)
            {
                UnlockSequence.Clear();
            }
            SwitchState(AIStatesEnum.TurnedOffState);
        }
        else
        {
            SwitchState(AIStatesEnum.PathMoveState);
        }
    }

    /// <summary>
    /// Method to deal with Event fired when target leave attack range
    /// </summary>
    /// <param name="target"> Target that left our attack range </param>
    protected void SomeoneLeaveAttackRange(IAttacker attacker, ITarget target)
    {

        // Each event handler follows the same pattern. While an animation is playing, it queues a
        // copy of itself with the same arguments. Otherwise it lets the current state decide the
        // next state.
        if (IsWaitingForAnimationEnd)
        {
            UnlockSequence.Add(() => SomeoneLeaveAttackRange(attacker, target));
            return;
        }
        SwitchState(CurrentState.SomeoneLeaveAttackRange(attacker, target, this));
    }

    /// <summary>
    /// Method to deal with event fired when unit attack animation has ended
    /// </summary>
    protected void WhenMyAttackerReadyToAttack(IAttacker attacker)
    {
        if (IsWaitingForAnimationEnd)
        {
            UnlockSequence.Add(() => WhenMyAttackerReadyToAttack(attacker));
            return;
        }
        SwitchState(CurrentState.WhenMyAttackerReadyToAttack(attacker, this));
    }

    /// <summary>
    /// Method to deal with Event fired when target get in range
    /// </summary>
    /// <param name="target"> Target that entered our attack range </param>
    protected void TargetInRange(IAttacker attacker, ITarget target)
    {
        if (IsWaitingForAnimationEnd)
        {
            UnlockSequence.Add(() => TargetInRange(attacker, target));
            return;
        }
        SwitchState(CurrentState.TargetInRange(attacker, target, this));
    }
    /// <summary>
    /// Call when trigger around unit to switch to Attacking  state
    /// </summary>
    private void OnTriggerEnterCustom(Collider other)
    {
        if (other == null)
        {
            return;
        }

        // Call if we enter to ViewTrigger
        ITarget target = other.GetComponent<ITarget>();
        if (target == null)
        {
            return;
        }
        // The seen list is updated before the animation check, so it stays current while events
        // are deferred. The Contains check stops the replayed call from adding the target or
        // subscribing twice.
        if (!SeenTargets.Contains(target))
        {
            SeenTargets.Add(target);
            target.DieStartEvent += OnSeenTargetDieEvent;
        }
        // Only the state reaction is deferred; the replay passes through the bookkeeping above
        // again without effect.
        if (IsWaitingForAnimationEnd)
        {
            UnlockSequence.Add(() => OnTriggerEnterCustom(other));
            return;
        }
        SwitchState(CurrentState.OnTriggerEnter(other, this));
    }
    void OnSeenTargetDieEvent(ITarget target)
    {
        if (SeenTargets != null)
        {
            SeenTargets.Remove(target);
        }
        target.DieStartEvent -= OnSeenTargetDieEvent;
    }
    /// <summary>
    /// Call when trigger around unit exits
    /// </summary>
    private void OnTriggerExitCustom(Collider other)
    {
        if (other == null)
        {
            return;
        }
        // Call if we exit from ViewTrigger
        ITarget target = other.GetComponent<ITarget>();
        if (target == null)
        {
            return;
        }
        // Unsubscribing here pairs with the subscription made on enter.
        if (SeenTargets.Contains(target))
        {
            SeenTargets.Remove(target);
            target.DieStartEvent -= OnSeenTargetDieEvent;
        }
        if (IsWaitingForAnimationEnd)
        {
            UnlockSequence.Add(() => OnTriggerExitCustom(other));
            return;
        }
        SwitchState(CurrentState.OnTriggerExit(other, this));
    }

    private void CurrTargetStateChanged(ITarget target = null)
    {
        if (IsWaitingForAnimationEnd)
        {
            // The replay passes whatever currTarget is at replay time, not the target that raised
            // the event.
            UnlockSequence.Add(() => { CurrTargetStateChanged(currTarget); });
            return;
        }
        // Ignores events from targets other than the current one, and events that arrive before a
        // gun has been chosen.
        if (target != currTarget || bestGun == null)
        {
            return;
        }
        // The target stays current until the chosen gun can no longer possibly attack it; then it
        // is dropped and the state picks a replacement.
        if(bestGun.CanPossiblyAttack(currTarget) == false)
        {
            CurrentTarget = null;
            SwitchState(CurrentState.CurrTargetNoLongerAvailable(this));
        }
    }
    public void Update()
    {
    }
    /// <summary>
    /// Activating the relay starts the trigger callbacks that fill SeenTargets.
    /// </summary>
    public void OnSpawnEnd() {
        if(myViewRelay != null)
        {
            myViewRelay.gameObject.SetActive(true);
        }
    }
    #endregion Methods

    #region States

    /// <summary>
    /// Fires the chosen gun at the current target while it stays in range, and falls back to homing
    /// or path movement otherwise.
    /// </summary>
    public class AttackingState : AIState
    {
        public override AIStatesEnum Update(FSMAI fsmAI)
        {
            return AIStatesEnum.None;
        }
        /// <summary>
        /// No target leads to PathMoveState. A target in bestGun's range stays in this state and
        /// fires if the gun is ready. A target out of range leads to HomeTargetState.
        /// </summary>
        protected virtual AIStatesEnum rethinkTargetAndAttacker(FSMAI fsmAI)
        {
            if (fsmAI.CurrentTarget == null)
            {
                return AIStatesEnum.PathMoveState;
            }
            if (fsmAI.bestGun.IsInRange(fsmAI.CurrentTarget))
            {
                if (fsmAI.bestGun.ReadyToFire)
                {
                    fsmAI.bestGun.Attack(fsmAI.CurrentTarget);
                }
                return AIStatesEnum.None;
            }
            return AIStatesEnum.HomeTargetState;
        }
        public override AIStatesEnum OnEnter(AIStatesEnum fromState, FSMAI fsmAI)
        {
            // Only entering from the off state re-picks a target; other states arrive here with a
            // target and gun already chosen.
            if (fromState == AIStatesEnum.TurnedOffState)
            {
                fsmAI.FindBestTarget();
            }
            return rethinkTargetAndAttacker(fsmAI);
        }
        public override AIStatesEnum CurrTargetNoLongerAvailable(FSMAI fsmAI)
        {
            fsmAI.FindBestTarget();
            return rethinkTargetAndAttacker(fsmAI);
        }
        public override AIStatesEnum OnTriggerEnter(Collider other, FSMAI fsmAI)
        {
            // Newly seen units do not change the target while attacking.
            return AIStatesEnum.None;
        }
        public override AIStatesEnum SomeoneLeaveAttackRange(IAttacker attacker, ITarget target, FSMAI fsmAI)
        {
            // Retargets only when the unit that left is the current target.
            if (target == fsmAI.CurrentTarget)
            {
                fsmAI.FindBestTarget();
                return rethinkTargetAndAttacker(fsmAI);
            }
            return AIStatesEnum.None;
        }
        public override AIStatesEnum TargetInRange(IAttacker attacker, ITarget target, FSMAI fsmAI)
        {
            fsmAI.FindBestTarget();
            return rethinkTargetAndAttacker(fsmAI);
        }
        public override AIStatesEnum WhenMyAttackerReadyToAttack(IAttacker attacker, FSMAI fsmAI)
        {
            // Only the chosen gun fires; ready events from other attackers are ignored.
            if (attacker == fsmAI.bestGun)
            {
                attacker.Attack(fsmAI.CurrentTarget);
            }
            return AIStatesEnum.None;
        }
    }

    /// <summary>
    /// Moves toward the current target until the chosen gun is in range, then hands over to
    /// AttackState.
    /// </summary>
    protected class HomingTargetState : AIState
    {
        protected virtual AIStatesEnum CheckForNewTarget(FSMAI fsmAI)
        {
            if (fsmAI.CurrentTarget == null)
            {
                return AIStatesEnum.PathMoveState;
            }
            // Checked before moving, so no move order is issued when the target is already in
            // range.
            if (fsmAI.bestGun.IsInRange(fsmAI.CurrentTarget))
            {
                return AIStatesEnum.AttackState;
            }
            if (fsmAI.myMovement != null)
            {
                fsmAI.myMovement.MoveToTarget(fsmAI.CurrentTarget);
            }
            return AIStatesEnum.None;
        }
        public override AIStatesEnum OnEnter(AIStatesEnum fromState, FSMAI fsmAI)
        {
            return CheckForNewTarget(fsmAI);
        }
        /// <summary>
        /// Stops movement on any exit so the unit does not keep chasing after leaving this state.
        /// </summary>
        public override void OnExit(AIStatesEnum toState, FSMAI fsmAI)
        {
            if (fsmAI.myMovement != null)
            {
                fsmAI.myMovement.StopMovement();
            }
        }
        public override AIStatesEnum CurrTargetNoLongerAvailable(FSMAI fsmAI)
        {
            fsmAI.FindBestTarget();
            return CheckForNewTarget(fsmAI);
        }
        public override AIStatesEnum OnTriggerEnter(Collider other, FSMAI fsmAI)
        {
            fsmAI.FindBestTarget();
            return CheckForNewTarget(fsmAI);
        }
        public override AIStatesEnum OnTriggerExit(Collider other, FSMAI fsmAI)
        {
            return AIStatesEnum.None;
        }
        public override AIStatesEnum TargetInRange(IAttacker attacker, ITarget target, FSMAI fsmAI)
        {
            if (attacker.CanPossiblyAttack(target))
            {
                // Adopts whatever target comes into range of a capable attacker, even if a
                // different target was being homed on.
                fsmAI.CurrentTarget = target;
                fsmAI.bestGun = attacker;
                return AIStatesEnum.AttackState;
            }
            return AIStatesEnum.None;
        }
    }

    /// <summary>
    /// Follows the movement path while no target is available, and leaves for AttackState or
    /// HomeTargetState as soon as FindBestTarget finds one.
    /// </summary>
    public class PathMovementState : AIState
    {
        public override AIStatesEnum OnEnter(AIStatesEnum fromState, FSMAI fsmAI)
        {
            // If no target is found, the unit resumes its path.
            fsmAI.FindBestTarget();
            if (fsmAI.CurrentTarget != null)
            {
                if (fsmAI.bestGun.IsInRange(fsmAI.CurrentTarget))
                {
                    return AIStatesEnum.AttackState;
                }
                return AIStatesEnum.HomeTargetState;
            }
            if (fsmAI.myMovement != null)
            {
                fsmAI.myMovement.ContinuePath();
            }
            return AIStatesEnum.None;
        }
        public override void OnExit(AIStatesEnum toState, FSMAI fsmAI)
        {
            if (fsmAI.myMovement != null)
            {
                fsmAI.myMovement.StopMovement();
            }
        }
        public override AIStatesEnum OnTriggerEnter(Collider other, FSMAI fsmAI)
        {
            // Only non-trigger colliders cause a retarget; trigger colliders entering the view are
            // ignored.
            if (!other.isTrigger)
            {
                fsmAI.FindBestTarget();
                if (fsmAI.CurrentTarget != null && fsmAI.bestGun != null)
                {
                    if (fsmAI.bestGun.IsInRange(fsmAI.CurrentTarget))
                    {
                        return AIStatesEnum.AttackState;
                    }
                    return AIStatesEnum.HomeTargetState;
                }
            }
            return AIStatesEnum.None;
        }
        public override AIStatesEnum TargetInRange(IAttacker attacker, ITarget target, FSMAI fsmAI)
        {
            fsmAI.FindBestTarget();
            if (fsmAI.CurrentTarget != null && fsmAI.bestGun != null)
            {
                if (fsmAI.bestGun.IsInRange(fsmAI.CurrentTarget))
                {
                    return AIStatesEnum.AttackState;
                }
                return AIStatesEnum.HomeTargetState;
            }
            return AIStatesEnum.None;
        }
    }

    /// <summary>
    /// Idle state: no movement and no spawning.
    /// </summary>
    public class TurnedOFFState : AIState
    {
        /// <summary>
        /// Returns None, so the machine stays here until SetTurnedOn(true) or another explicit
        /// switch.
        /// </summary>
        public override AIStatesEnum OnEnter(AIStatesEnum fromState, FSMAI fsmAI)
        {
            if (fsmAI.myMovement != null)
            {
                fsmAI.myMovement.StopMovement();
            }
            if (fsmAI.mySpawner != null)
            {
                fsmAI.mySpawner.IsSpawning = false;
            }
            return AIStatesEnum.None;
        }
        /// <summary>
        /// Leaving the off state turns spawning back on, whichever state comes next.
        /// </summary>
        public override void OnExit(AIStatesEnum toState, FSMAI fsmAI)
        {
            if (fsmAI.mySpawner != null)
            {
                fsmAI.mySpawner.IsSpawning = true;
            }
        }
    }

    #endregion States
}
