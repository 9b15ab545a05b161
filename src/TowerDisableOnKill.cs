/*
 * When the unit this object belongs to starts dying, disables the tower that last hit it for five
 * seconds through a Control buff. The tower's AI is turned off, and it is turned back on when the
 * buff ends.
 */
using UnityEngine;

public class TowerDisableOnKill : MonoBehaviour
{
    #region MonoBehaviour implementation
    void Start()
    {
        myTarget = GetComponentInParent<UnitTarget>();
        if (myTarget != null)
        {
            myTarget.DieStartEvent += AddDisableBuff;
        }
    }

    void OnEnable()
    {
        wasEnabled = true;
    }
    #endregion

    #region Disable TowerSpecial logic
    [SerializeField]
    Transform AttackPoint;
    UnitTarget myTarget;
    bool wasEnabled;
    const float disbaleDuration = 5f;

    void AddDisableBuff(ITarget target)
    {
        // One trigger per enable: the flag is cleared before the checks, so a death with no tower
        // attacker still uses it up until the next OnEnable.
        if (!wasEnabled)
        {
            return;
        }
        wasEnabled = false;


        if (myTarget == null || myTarget.LastAttacker == null)
        {
            return;
        }

        TowerBase tB = myTarget.LastAttacker.GetComponentInParent<TowerBase>();
        if (tB == null)
        {
            return;
        }

        // A null buff means none was applied, so the tower's AI is left running.
        Buff mBuff = Buff.AddBuff(tB, tB, GetType(), disbaleDuration, 1, BuffTag.Control, false, false);
        if (mBuff != null)
        {

            EffectsVisualManager.Link.ShowShortDisable(this.AttackPoint.position, tB.GlobalPosition);
            tB.MyAI.SetTurnedOn(false);
            // A level-up ends the disable early by destroying the buff, which should fire OnEnd
            // and turn the AI back on; OnEnd removes the level-up handler.
            System.Action<TowerBase> levelUp = (arg_) =>
            {
                Destroy(mBuff);
            };
            tB.OnLevelUpEvent += levelUp;
            mBuff.OnEnd += () =>
            {
                tB.OnLevelUpEvent -= levelUp;
                tB.MyAI.SetTurnedOn(true);
            };
        }
    }
    #endregion
}
