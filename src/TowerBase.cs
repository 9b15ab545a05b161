/*
 * Runs a tower placed on a drop area: level, costs, area bonus, energy output, selling, and the
 * stats of its first attacker. SetStats writes level stats plus the area bonus into that attacker,
 * cast to ModuleAttacker, and records base values. GetNextTowerStats uses those base values to
 * carry current buffs into a preview. LevelUp spends energy and applies the next level. SellTower
 * disables the tower and frees its drop area after a delay. Start applies level 1 before the base
 * spawn runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class TowerBase : StaticBase
{
    public override event Action<IBaseControl> DieStartEvent;
    public void SellTower(float timeToDie)
    {
        // The drop area is released only when KillEnumerator finishes, not here.
        DisableAll();
        Destroy(GetComponent<TowerClick>());
        if (sellAction != null)
        {
            sellAction(timeToDie);
        }
        StartCoroutine(KillEnumerator(timeToDie));
        if (col != null)
        {
            col.enabled = false;
        }
        isSpawned = false;
        if (DieStartEvent != null)
        {
            DieStartEvent(this);
        }
    }

    public TowerStats GetNextTowerStats()
    {
        // Preview only: the tower's own stats are not changed.
        TowerStats nextStats = MyPrototype.GetLevel(MyLevel + 1);
        ApplyBonus(ref nextStats);
        ApplyBuff(ref nextStats);
        return nextStats;
    }

    float baseRange;

    /// <summary>
    /// Scales stats by how far the attacker currently differs from the base values SetStats
    /// recorded. Example: Damage 12 over BaseDamage 10 gives 1.2, so a next-level damage of 20
    /// shows as 24.
    /// </summary>
    void ApplyBuff(ref TowerStats stats)
    {
        float attackMod = MyAttackers[0].Damage / BaseDamage;
        float attackSpeedMod = MyAttackers[0].AttackSpeed / BaseAttackSpeed;
        float attackRangeMod = MyAttackers[0].MaxRange / baseRange;
        stats.Range *= attackRangeMod;
        stats.Damage *= attackMod;
        stats.AtkSpeed *= attackSpeedMod;
    }


    /// <summary>
    /// Share of spent energy refunded on sale. CheckRecycleMod only raises it.
    /// </summary>
    private float sellPersent = 0.7f;

    #region TowerSelectEvent
    public System.Action<float> sellAction;
    public System.Action<float> AddEnergy;
    public System.Action<bool> SelectTowerAction;

    public bool isSpawned = false;
    #region from code
    public Collider col;

    public ModulePrototype[] MyModes;

    public DropArea DropAreaPosition;

    #endregion

    public void SelectTower(bool showSelect)
    {
        if (SelectTowerAction == null)
            return;
        SelectTowerAction(showSelect);
    }

    IEnumerator KillEnumerator(float timeToDie)
    {
        yield return new WaitForSeconds(timeToDie);
        // The area is marked available and its obstacle cleared before the tower object is
        // destroyed.
        DropAreaPosition.Availiable = true;
        DropAreaPosition.SetObstacle(false, true);
        DropAreaPosition = null;
        Destroy(gameObject);
    }

    #endregion
    /// <summary>
    /// Событие обновления этой башни
    /// </summary>
    public event Action<TowerBase> OnUpdateTower;

    public event Action<TowerBase, ITarget> OnAttackTower;

    public ElementType MyElement;


    #region Level And Build
    /// <summary>
    /// Цена постройки
    /// </summary>
    public int BuildCost;
    /// <summary>
    /// Цена повышения уровня
    /// </summary>
    public int LevelUpCost;
    /// <summary>
    /// Цена улучшения уровня
    /// </summary>
    public int BaseLevelUpCost;
    /// <summary>
    /// Общая базовая стоимость
    /// </summary>
    public int BaseTotalCost;
    /// <summary>
    /// Базовый урон
    /// </summary>
    public float BaseDamage;
    /// <summary>
    /// Базовая скорость атаки
    /// </summary>
    public float BaseAttackSpeed;
    #endregion
    #region energySetting
    private float _energy;
    [ExposePropertyAttribute]
    public float Energy
    {
        get
        {
            return _energy;
        }
        set
        {
            _energy = value;
            // The whole part is sent out and only the fraction kept: 2.75 sends 2 and leaves 0.75.
            // A value of exactly 1 is not sent.
            if (_energy > 1)
            {
                AddEnergyTogenerator();
            }
        }
    }

    void AddEnergyTogenerator()
    {
        Messenger<float>.Broadcast("add_energy", (int)_energy, MessengerMode.DONT_REQUIRE_LISTENER);
        if (AddEnergy != null)
        {
            AddEnergy((int)_energy);
        }
        _energy = _energy - (int)_energy;
    }
    #endregion
    public CurrentDropAreaBonus MyBonus;
    public Prototype MyPrototype;
    int _spendEnergy;

    public void Init(Prototype prot, CurrentDropAreaBonus bonus)
    {
        MyBonus = bonus;
        MyPrototype = prot;
        // A prototype without an element yields element 0.
        MyElement = (ElementType)(MyPrototype.MyElement == null ? 0 : (int)MyPrototype.MyElement.EType);
        // Build cost, total cost and spent energy all start from the first level-cost entry.
        _spendEnergy = prot.MyBasis.BaseLevelUpCost[0];
        BaseTotalCost = prot.MyBasis.BaseLevelUpCost[0];
        BuildCost = prot.MyBasis.BaseLevelUpCost[0];
        Messenger<TowerBase>.Broadcast("TowerBuild", this, MessengerMode.DONT_REQUIRE_LISTENER);
    }
    /// <summary>
    /// Текущий уровень башни
    /// </summary>
    public int MyLevel;
    public event Action<TowerBase> OnLevelUpEvent;

    public void LevelUp()
    {
        // Nothing changes unless the generator accepts the cost. BaseTotalCost uses the current
        // level's BaseLevelUpCost before SetLevel replaces it.
        if (EnergyGenerator.Link.SpendEnergy(LevelUpCost))
        {
            MyLevel++;
            BaseTotalCost += BaseLevelUpCost;
            _spendEnergy += LevelUpCost;
            SetLevel(MyLevel);
            CheckRecycleMod();
        }
    }

    void CheckRecycleMod()
    {
        // Scans the modules of the first MyLevel slots and keeps the highest Recycle refund.
        for (int i = 0; i < MyLevel; i++)
        {
            if (MyModes.Length > i && MyModes[i] != null)
            {
                if (MyModes[i].GetType() == typeof(Recycle))
                {
                    if (sellPersent < (MyModes[i] as Recycle).sellPersent)
                    {
                        sellPersent = (MyModes[i] as Recycle).sellPersent;
                    }
                }
            }
        }
    }

    public int GetSpendEnergy
    {
        get
        {
            // Truncated to an int, e.g. 150 spent at 0.7 gives 105.
            return (int)(_spendEnergy * sellPersent);
        }
    }

    public bool IsMaxLevel
    {
        get
        {
            // Maximum when the level equals the number of level-cost entries.
            return MyPrototype.MyBasis.BaseLevelUpCost.Length == MyLevel;
        }
    }

    public void SetLevel(int level)
    {
        SetStats(MyPrototype.GetLevel(level));
        MyLevel = level;
        if (OnLevelUpEvent != null)
        {
            OnLevelUpEvent(this);
        }
    }

    /// <summary>
    /// Устанавливаем статы для башни
    /// </summary>
    /// <param name="stats">статы</param>
    public void SetStats(TowerStats stats)
    {
        ApplyBonus(ref stats);
        // Every stats change drops all subscribers of both events; BaseBonus runs later and may
        // subscribe again.
        OnUpdateTower = null;
        OnAttackTower = null;
        (MyAttackers[0] as ModuleAttacker).Damage = stats.Damage;
        // These base values are what ApplyBuff divides by.
        BaseDamage = stats.Damage;
        (MyAttackers[0] as ModuleAttacker).AttackSpeed = stats.AtkSpeed;
        BaseAttackSpeed = stats.AtkSpeed;
        (MyAttackers[0] as ModuleAttacker).MaxRange = stats.Range;
        baseRange = stats.Range;
        (MyAttackers[0] as ModuleAttacker).AOERange = stats.AOE;
        (MyAttackers[0] as ModuleAttacker).CritChance = stats.CriticalChance;
        (MyAttackers[0] as ModuleAttacker).CritMultiplier = stats.CriticalMultiler;
        (MyAttackers[0] as ModuleAttacker).MyElementType = stats.MyElementType;
        MyAI.RangeOfView = stats.Range;
        RangeOfView = stats.Range;
        // Each hook is replaced only when the new stats supply one; otherwise the earlier hook
        // stays.
        if (stats.OnHit != null)
            (MyAttackers[0] as ModuleAttacker).OnHit = (ITarget t, float dmg, float mod) => { stats.OnHit(this, t, dmg, mod); };
        if (stats.OnHitBuff != null)
            (MyAttackers[0] as ModuleAttacker).OnHitBuff = (ITarget t, float mod) => { stats.OnHitBuff(this, t, mod); };
        if (stats.OnKill != null)
            (MyAttackers[0] as ModuleAttacker).OnKill = (ITarget t, float mod) => { stats.OnKill(this, t, mod); };
        if (stats.AOEOnKill != null)
            (MyAttackers[0] as ModuleAttacker).AOEOnKill = (ITarget t, float mod1, float mod2) => { stats.AOEOnKill(this, t, mod1, mod2); };
        if (stats.AddAttacks != null)
            (MyAttackers[0] as ModuleAttacker).AddAttacks = (ITarget t, float damage, float delay, float mod) => { stats.AddAttacks(this, t, damage, delay, mod); };
        if (stats.BaseBonus != null)
            stats.BaseBonus(this);
        LevelUpCost = stats.Cost;
        BaseLevelUpCost = stats.BaseCost;
        MyModes = stats.modules;
    }

    void ApplyBonus(ref TowerStats stats)
    {
        switch (MyBonus)
        {
            case CurrentDropAreaBonus.Damage:
                // The bonus is a fraction added on top, e.g. Damage 10 with a bonus of 0.2 becomes
                // 12.
                stats.Damage += stats.Damage * ScriptableObjectDatabase.BonusData.DamageBonus;
                break;
            case CurrentDropAreaBonus.Range:
                stats.Range += stats.Range * ScriptableObjectDatabase.BonusData.RangeBonus;
                break;
            case CurrentDropAreaBonus.Speed:
                stats.AtkSpeed += stats.AtkSpeed * ScriptableObjectDatabase.BonusData.AtkSpeedBonus;
                break;
            default:
                break;
        }
    }

    private void Update()
    {
        if (DropAreaPosition != null && DropAreaPosition.gameObject.transform.position != transform.position)
        {
            // Keeps the tower snapped to its drop area when the area moves.
            transform.position = DropAreaPosition.gameObject.transform.position;
        }
    }

    private void FixedUpdate()
    {
        if (OnUpdateTower != null)
        {
            OnUpdateTower(this);
        }
    }

    protected override void OnAttackStartEvent(IAttacker attacker, Vector3 point, ITarget target, Action<float, float, Vector3> OnAttackConnected)
    {
        base.OnAttackStartEvent(attacker, point, target, OnAttackConnected);
        if (OnAttackTower != null)
        {
            // Raised after the base handling, once per attack start.
            OnAttackTower(this, target);
        }
    }

    public override void Start()
    {
        
        // Stats must exist before base.Start, because StaticBase.Start spawns the tower.
        SetLevel(1);
        base.Start();
    }

    public override void SpawnEnd()
    {
        base.SpawnEnd();
        // The collider and isSpawned switch on only after the base spawn sequence has run.
        if(col != null)
            col.enabled = true;
        isSpawned = true;
    }

    /// <summary>
    /// Overridden empty, so no base death handling runs for towers.
    /// </summary>
    public override void DieEnd()
    {
    }
}
