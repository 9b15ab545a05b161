using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A weapon of a tower or unit. After its owner has spawned it looks every physics step for the
/// enemies within MaxRange, reports those that come into and go out of range, and reloads for
/// AttackDelay after each shot. A shot only starts the owner's attack animation: the damage is
/// dealt when the visual reports that the shot has connected.
/// </summary>
public class Attacker : MonoBehaviour, IAttacker
{
    public float Damage { get; set; }
    /// <summary>
    /// Shots per 100 seconds, as in AttackStats.
    /// </summary>
    public float AttackSpeed { get; set; }
    public float MaxRange { get; set; }
    public float AOERange { get; set; }
    /// <summary>
    /// Chance of a critical hit in percent.
    /// </summary>
    public float CritChance { get; set; }
    public float CritMultiplier { get; set; }
    public DamageType MyDamageType { get; private set; }
    public int Side { get; private set; }
    public bool ReadyToFire { get; private set; }
    public List<ITarget> TargetsInRangeThatCouldBeAttacked { get; private set; } = new List<ITarget>();

    public float AttackDelay { get { return 100f / AttackSpeed; } }
    public float DPS { get { return Damage / AttackDelay; } }

    private string[] effects;
    private bool turnedOn;
    private float reloadLeft;

    public event Action<IAttacker, Vector3, ITarget, Action<float, float, Vector3>> AttackStartEvent;
    public event Action<int> IJustHaveMadenCrit;
    public event Action<IAttacker> ReadyToFireEvent;
    public event Action<IAttacker, ITarget> TargetGoOutOfRange;
    public event Action<IAttacker, ITarget> TargetInRange;

    public void Init(AttackStats stats)
    {
        Damage = stats.Damage;
        AttackSpeed = stats.AttackSpeed;
        MaxRange = stats.Range;
        AOERange = stats.AOERange;
        CritChance = stats.CritChance;
        CritMultiplier = stats.CritMultiplier;
        MyDamageType = stats.MyDamageType;
        effects = stats.Effects;
    }

    public void SetSide(int side)
    {
        Side = side;
    }

    public void OnSpawnEnd()
    {
        turnedOn = true;
        ReadyToFire = true;
    }

    public void Die_Uninit()
    {
        turnedOn = false;
        TargetsInRangeThatCouldBeAttacked = new List<ITarget>();
    }

    private void Start()
    {
        SubscribeToEvents();
    }

    protected virtual void SubscribeToEvents()
    {
    }

    public bool CanPossiblyAttack(ITarget target)
    {
        return target != null && target.HP > 0 && target.Side != Side && target.EnabledToAttack;
    }

    /// <summary>
    /// Ranges are measured on the ground plane, so a flyer is in range above the ground it covers.
    /// </summary>
    public float SqrRangeToTarget(ITarget target)
    {
        Vector3 offset = target.GlobalPosition - transform.position;
        offset.y = 0;
        return offset.sqrMagnitude;
    }

    public bool IsInRange(ITarget target)
    {
        return target != null && SqrRangeToTarget(target) <= MaxRange * MaxRange;
    }

    /// <summary>
    /// The targets in range that can still be attacked (one may have died since the last step),
    /// as an array the caller may sort, or null when there is none (TowerAI relies on it).
    /// </summary>
    public ITarget[] TargetsInRange()
    {
        List<ITarget> targets = TargetsInRangeThatCouldBeAttacked.FindAll(CanPossiblyAttack);
        if (targets.Count == 0)
        {
            return null;
        }
        return targets.ToArray();
    }

    /// <summary>
    /// Fires at the target if the weapon is loaded and the target can be hit from here; returns
    /// whether it fired.
    /// </summary>
    public virtual bool Attack(ITarget target)
    {
        if (!turnedOn || !ReadyToFire || !CanPossiblyAttack(target) || !IsInRange(target))
        {
            return false;
        }
        Fire(target.GlobalPosition, target);
        return true;
    }

    /// <summary>
    /// Fires at a point; only an area attack hurts anything there.
    /// </summary>
    public void Attack(Vector3 point, ITarget target)
    {
        if (turnedOn && ReadyToFire)
        {
            Fire(point, target);
        }
    }

    private void Fire(Vector3 point, ITarget target)
    {
        ReadyToFire = false;
        reloadLeft = AttackDelay;
        float damage = Damage;
        if (UnityEngine.Random.Range(0f, 100f) < CritChance)
        {
            damage *= CritMultiplier;
            if (IJustHaveMadenCrit != null)
            {
                IJustHaveMadenCrit((int)damage);
            }
        }
        // The visual calls back with the share of the damage that hit and the impact point
        // (zero: at the target).
        if (AttackStartEvent != null)
        {
            AttackStartEvent(this, point, target, (unused, percentage, hitPoint) => Hit(damage, target, point, percentage, hitPoint));
        }
    }

    /// <summary>
    /// A single-target shot hits its target wherever it is by now; an area shot hits every enemy
    /// within AOERange of the impact point.
    /// </summary>
    private void Hit(float damage, ITarget target, Vector3 point, float percentage, Vector3 hitPoint)
    {
        if (AOERange <= 0)
        {
            if (target != null)
            {
                RawAttack(damage, target, percentage);
            }
            return;
        }
        Vector3 center = hitPoint != Vector3.zero ? hitPoint : (target != null ? target.GlobalPosition : point);
        foreach (UnitTarget unit in UnitTarget.OnField.ToArray())
        {
            Vector3 offset = unit.GlobalPosition - center;
            offset.y = 0;
            if (CanPossiblyAttack(unit) && offset.sqrMagnitude <= AOERange * AOERange)
            {
                RawAttack(damage, unit, percentage);
            }
        }
    }

    protected virtual void RawAttack(float damage, ITarget target, float percentage)
    {
        if (target.HP <= 0) return;
        if (target.Side != Side && target.EnabledToAttack)
        {
            SetEffects(target);
            target.TakeDamage(damage * percentage, MyDamageType);
        }
    }

    /// <summary>
    /// Puts the attack's effects (component names from AttackStats.Effects) on the target, once
    /// each.
    /// </summary>
    public void SetEffects(ITarget target)
    {
        if (effects == null)
        {
            return;
        }
        GameObject targetObject = (target as Component).gameObject;
        foreach (string effect in effects)
        {
            Type effectType = Type.GetType(effect.Trim());
            if (targetObject.GetComponent(effectType) == null)
            {
                targetObject.AddComponent(effectType);
            }
        }
    }

    private void FixedUpdate()
    {
        if (!turnedOn)
        {
            return;
        }
        List<ITarget> before = TargetsInRangeThatCouldBeAttacked;
        List<ITarget> now = new List<ITarget>();
        foreach (UnitTarget unit in UnitTarget.OnField)
        {
            if (CanPossiblyAttack(unit) && IsInRange(unit))
            {
                now.Add(unit);
            }
        }
        // The list is current before anyone hears of the change.
        TargetsInRangeThatCouldBeAttacked = now;
        foreach (ITarget target in before)
        {
            if (!now.Contains(target) && TargetGoOutOfRange != null)
            {
                TargetGoOutOfRange(this, target);
            }
        }
        foreach (ITarget target in now)
        {
            if (!before.Contains(target) && TargetInRange != null)
            {
                TargetInRange(this, target);
            }
        }
        if (!ReadyToFire)
        {
            reloadLeft -= Time.fixedDeltaTime;
            if (reloadLeft <= 0)
            {
                ReadyToFire = true;
                if (ReadyToFireEvent != null)
                {
                    ReadyToFireEvent(this);
                }
            }
        }
    }
}
