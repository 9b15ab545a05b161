using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// The part of a unit that towers hit: holds its HP, shield, armour and element, takes damage by
/// type and element, remembers the attacker that hit it last, and dies when its HP runs out.
/// </summary>
public class UnitTarget : MonoBehaviour, ITarget
{
    /// <summary>
    /// Units that have finished spawning and are still on the field; attackers look for their
    /// targets here.
    /// </summary>
    public static readonly List<UnitTarget> OnField = new List<UnitTarget>();

    [SerializeField]
    private float maxHP;
    [SerializeField]
    private float hp;
    [SerializeField]
    private float shield;
    [SerializeField]
    private float armor;
    [SerializeField]
    private int evasionChance;
    [SerializeField]
    private Element myElement;
    [SerializeField]
    private bool enabledToAttack = true;
    private Transform attackPoint;
    private bool dying;

    public event Action<ITarget> DieStartEvent;
    /// <summary>
    /// Raised when the unit starts dying or can no longer, or again, be attacked.
    /// </summary>
    public event Action<ITarget> StateChangedEvent;
    public event Action<int, DamageType> TakeDamageEvent;
    public event Action IJustHaveEvaded;

    public float HP { get { return hp; } }
    public float MaxHP { get { return maxHP; } }

    /// <summary>
    /// Armour in percent: 20 takes a fifth off normal damage, a negative value adds to it.
    /// </summary>
    public float Armor { get { return armor; } set { armor = value; } }

    public int Side { get; private set; }
    public bool HasFly { get; set; }
    public IUnitVisual MyUnitVisual { get; set; }
    public Attacker LastAttacker { get; private set; }

    /// <summary>
    /// The point shots aim at; the unit's own origin until its visual sets one.
    /// </summary>
    public Transform AttackPoint
    {
        get { return attackPoint != null ? attackPoint : transform; }
        set { attackPoint = value; }
    }

    public bool EnabledToAttack
    {
        get { return enabledToAttack; }
        set
        {
            if (enabledToAttack != value)
            {
                enabledToAttack = value;
                if (StateChangedEvent != null)
                {
                    StateChangedEvent(this);
                }
            }
        }
    }

    public Vector3 GlobalPosition { get { return transform.position; } }
    public Vector3 LocalPosition { get { return transform.localPosition; } }

    // The soul and the way to the exit are kept by the unit's UnitBase.
    public bool HasSoul { get { return GetComponent<UnitBase>().HaveSoul; } }
    public bool IsMovingToExit { get { return GetComponent<UnitBase>().IsExitMove; } }
    public float RemainingDistance { get { return GetComponent<NavMeshAgent>().remainingDistance; } }

    public void Init(TargetStats stats, ObjectType type, string objectId)
    {
        armor = stats.Armor;
        maxHP = stats.HP;
        hp = maxHP;
        evasionChance = stats.EvasionChance;
        dying = false;
    }

    /// <summary>
    /// Readies a pooled unit for a new life: full HP and shield, both scaled by hpFactor.
    /// </summary>
    public void Init(UnitStats stats, float hpFactor)
    {
        maxHP = stats.MaxHp * hpFactor;
        hp = maxHP;
        shield = stats.MaxShield * hpFactor;
        myElement = stats.MyElement;
        LastAttacker = null;
        dying = false;
    }

    public void SetSide(int side)
    {
        Side = side;
    }

    /// <summary>
    /// value is true for units (Base) and false for static objects (StaticBase); only units are
    /// put on the field where attackers look for targets.
    /// </summary>
    public void OnSpawnEnd(bool value)
    {
        if (value && !OnField.Contains(this))
        {
            OnField.Add(this);
        }
    }

    /// <summary>
    /// Element damage is first scaled by the unit's element (Element.DamageK).
    /// </summary>
    public void TakeDamage(float damage, DamageType type, ElementType element, Attacker attacker = null)
    {
        if (attacker != null)
        {
            LastAttacker = attacker;
        }
        if (myElement != null)
        {
            damage = myElement.CalculateIncomingDamage(damage, element);
        }
        TakeDamage(damage, type);
    }

    /// <summary>
    /// Only NORMAL damage can be evaded and is reduced by armour; FIX_DAMAGE and TIME always land
    /// in full. The shield takes the damage first, the HP the rest.
    /// </summary>
    public void TakeDamage(float damage, DamageType type)
    {
        if (hp <= 0)
        {
            return;
        }
        if (type == DamageType.NORMAL)
        {
            if (UnityEngine.Random.Range(0, 100) < evasionChance)
            {
                if (IJustHaveEvaded != null)
                {
                    IJustHaveEvaded();
                }
                return;
            }
            damage *= 1f - armor / 100f;
        }
        float absorbed = Mathf.Min(shield, damage);
        shield -= absorbed;
        hp -= damage - absorbed;
        if (TakeDamageEvent != null)
        {
            TakeDamageEvent((int)damage, type);
        }
        if (hp <= 0)
        {
            DieMotherFuckerDie();
        }
    }

    /// <summary>
    /// Kills the unit at once, whatever its HP; a unit dies only once per life. HP a killing hit
    /// took below zero stays there: the overkill and the on-kill checks read it.
    /// </summary>
    public void DieMotherFuckerDie()
    {
        if (dying)
        {
            return;
        }
        dying = true;
        hp = Mathf.Min(hp, 0);
        OnField.Remove(this);
        if (DieStartEvent != null)
        {
            DieStartEvent(this);
        }
        if (StateChangedEvent != null)
        {
            StateChangedEvent(this);
        }
    }

    public void Die_Uninit()
    {
        enabledToAttack = false;
        OnField.Remove(this);
    }

    private void OnDisable()
    {
        OnField.Remove(this);
    }

    private void OnDestroy()
    {
        OnField.Remove(this);
    }
}
