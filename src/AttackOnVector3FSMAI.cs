/*
 * Runs an attack state in which the unit's best gun is fired with the unit's own position and no
 * target object. Switching to the attack state enters one AttackingState shared by every instance.
 * Because that state keeps no per-unit data, each handler reads the target and gun from the FSMAI
 * passed in and returns the next state.
 */
using UnityEngine;


public class AttackOnVector3FSMAI : FSMAI {

    private static AttackingState attackingState = new AttackingState();

    

    public override void SwitchState(AIStatesEnum aiState) {
        switch (aiState) {
            case AIStatesEnum.AttackState:
                CurrentState = attackingState;
                break;
            default:
                base.SwitchState(aiState);
                break;
        }
    }

    /// <summary>
    /// Hides the base property, so this setter runs only when accessed through this type, as in
    /// SwitchState above. A null or unchanged value is ignored. Otherwise the old state's OnExit
    /// receives the new state's enum, and OnEnter's result goes straight back into SwitchState, so
    /// transitions can chain.
    /// </summary>
    public new AIState CurrentState {
        get { return _currentState; }
        protected set {
            if (value != null && _currentState != value) {
                AIStatesEnum fromState = GetAiState(_currentState);
                if (_currentState != null) {
                    _currentState.OnExit(GetAiState(value), this);
                }
                _currentState = value;
                SwitchState(_currentState.OnEnter(fromState, this));
            }
        }
    }

    public virtual new AIStatesEnum GetAiState(AIState state) {
        return base.GetAiState(state);
    }

    public class AttackingState : AIState {
        public override AIStatesEnum
            Update(FSMAI fSMAI) {
            return AIStatesEnum.None;
        }

        /// <summary>
        /// No target sends the unit to path movement. A target within the best gun's range is fired
        /// on when the gun is ready, and the unit stays in this state. Otherwise the unit homes in
        /// on the target.
        /// </summary>
        protected virtual AIStatesEnum rethinkTargetAndAttacker(FSMAI fSMAI) {
            if (fSMAI.CurrentTarget == null) {
                return AIStatesEnum.PathMoveState;
            }
            if (fSMAI.bestGun.IsInRange(fSMAI.CurrentTarget)) {
                if (fSMAI.bestGun.ReadyToFire) {
                    fSMAI.bestGun.Attack(fSMAI.transform.position, null);
                }
                return AIStatesEnum.None;
            }
            return AIStatesEnum.HomeTargetState;
        }

        public override AIStatesEnum OnEnter(AIStatesEnum fromState, FSMAI fSMAI) {
            // The target is searched for again only when coming from the turned-off state.
            if (fromState == AIStatesEnum.TurnedOffState) {
                fSMAI.FindBestTarget();
            }
            return rethinkTargetAndAttacker(fSMAI);
        }

        public override AIStatesEnum CurrTargetNoLongerAvailable(FSMAI fSMAI) {
            fSMAI.FindBestTarget();
            return rethinkTargetAndAttacker(fSMAI);
        }

        public override AIStatesEnum OnTriggerEnter(Collider other, FSMAI fSMAI) {
            return AIStatesEnum.None;
        }

        public override AIStatesEnum SomeoneLeaveAttackRange(IAttacker attacker, ITarget target, FSMAI fSMAI) {
            if(target == fSMAI.CurrentTarget)
            {
                fSMAI.FindBestTarget();
                return rethinkTargetAndAttacker(fSMAI);
            }
            
            return AIStatesEnum.None;
        }

        public override AIStatesEnum TargetInRange(IAttacker attacker, ITarget target, FSMAI fSMAI) {
            fSMAI.FindBestTarget();
            return rethinkTargetAndAttacker(fSMAI);
        }

        public override AIStatesEnum WhenMyAttackerReadyToAttack(IAttacker attacker, FSMAI fSMAI) {
            // Only the best gun fires when it reports that it is ready.
            if (attacker == fSMAI.bestGun) {
                attacker.Attack(fSMAI.transform.position, null);
            }
            return AIStatesEnum.None;
        }
    }

}
