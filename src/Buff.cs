using System;
using UnityEngine;

/// <summary>
/// A timed effect that a module puts on a unit or a tower: a component on the target's object
/// that raises OnFixedTimeUpdate every physics step for its duration, and OnEnd once, when it runs
/// out, is replaced or destroyed, or its target dies. The module does the effect itself in
/// handlers of these events.
/// </summary>
public class Buff : MonoBehaviour
{
    public event Action OnFixedTimeUpdate;
    public event Action OnEnd;
    /// <summary>
    /// Raised when the target's HP runs out during this buff's own step.
    /// </summary>
    public event Action OnBuffKill;
    /// <summary>
    /// Raised when the target starts dying while the buff is on it.
    /// </summary>
    public event Action<IBaseControl> OnDie;

    /// <summary>
    /// The module type that added the buff; buffs of one type stack with each other.
    /// </summary>
    public Type BuffType { get; private set; }
    public Base MyBase { get; private set; }
    public Movement MyMovement { get; private set; }

    private BuffTag tag;
    private float timeLeft;
    private bool ended;

    /// <summary>
    /// Returns the new buff, or null when none was added; a dead target takes none.
    /// </summary>
    public static Buff AddBuff(ITarget target, TowerBase source, Type buffType, float duration, int maxStacks, BuffTag tag = BuffTag.None, bool force = false, bool replace = false)
    {
        if (target.HP <= 0)
        {
            return null;
        }
        return AddBuff((target as Component).gameObject, buffType, duration, maxStacks, tag, force, replace);
    }

    public static Buff AddBuff(TowerBase target, TowerBase source, Type buffType, float duration, int maxStacks, BuffTag tag = BuffTag.None, bool force = false, bool replace = false)
    {
        return AddBuff(target.gameObject, buffType, duration, maxStacks, tag, force, replace);
    }

    /// <summary>
    /// maxStacks caps the buffs of one type on one object (0: one at a time, another is refused
    /// while it lasts, so a desolation lowers the armour once); at the cap the stack that ends first
    /// is renewed to the new duration and null is returned. replace first ends the buffs
    /// of the same type. A Control buff is refused while the object holds another Control buff,
    /// unless force is set: the buff that follows a stun or a fear is added that way, and keeps
    /// the target from being controlled again while it lasts.
    /// </summary>
    private static Buff AddBuff(GameObject targetObject, Type buffType, float duration, int maxStacks, BuffTag tag, bool force, bool replace)
    {
        Buff endsFirst = null;
        int stacks = 0;
        bool controlled = false;
        foreach (Buff buff in targetObject.GetComponents<Buff>())
        {
            if (buff.ended)
            {
                continue;
            }
            if (replace && buff.BuffType == buffType)
            {
                buff.End();
                continue;
            }
            if (buff.tag == BuffTag.Control)
            {
                controlled = true;
            }
            if (buff.BuffType == buffType)
            {
                stacks++;
                if (endsFirst == null || buff.timeLeft < endsFirst.timeLeft)
                {
                    endsFirst = buff;
                }
            }
        }
        if (maxStacks == 0 && stacks > 0)
        {
            return null;
        }
        if (maxStacks > 0 && stacks >= maxStacks)
        {
            endsFirst.timeLeft = Mathf.Max(endsFirst.timeLeft, duration);
            return null;
        }
        if (tag == BuffTag.Control && controlled && !force)
        {
            return null;
        }
        Buff added = targetObject.AddComponent<Buff>();
        added.BuffType = buffType;
        added.tag = tag;
        added.timeLeft = duration;
        added.MyBase = targetObject.GetComponent<Base>();
        added.MyMovement = targetObject.GetComponent<Movement>();
        if (added.MyBase != null)
        {
            added.MyBase.DieStartEvent += added.Die;
        }
        UnitVisual visual = targetObject.GetComponentInChildren<UnitVisual>();
        if (visual != null)
        {
            visual.AddEffect(added);
        }
        return added;
    }

    private void FixedUpdate()
    {
        float hpBefore = MyBase.HP;
        if (OnFixedTimeUpdate != null)
        {
            OnFixedTimeUpdate();
        }
        if (hpBefore > 0 && MyBase.HP <= 0 && OnBuffKill != null)
        {
            OnBuffKill();
        }
        timeLeft -= Time.fixedDeltaTime;
        if (timeLeft <= 0)
        {
            End();
        }
    }

    private void Die(IBaseControl dying)
    {
        if (OnDie != null)
        {
            OnDie(dying);
        }
        End();
    }

    private void End()
    {
        if (!ended)
        {
            Finish();
            Destroy(this);
        }
    }

    /// <summary>
    /// Destroyed from outside (a tower's level-up does that) the buff ends too.
    /// </summary>
    private void OnDestroy()
    {
        if (!ended)
        {
            Finish();
        }
    }

    private void Finish()
    {
        ended = true;
        enabled = false;
        if (MyBase != null)
        {
            MyBase.DieStartEvent -= Die;
        }
        if (OnEnd != null)
        {
            OnEnd();
        }
    }
}
