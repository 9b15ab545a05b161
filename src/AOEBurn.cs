/*
 * Builds a tower on-hit effect that, by chance, creates a burning pool at the hit target's
 * position. CalculateEffects walks the tower's module list once. From it, it sums the pool's
 * damage share and radius, takes nested actions from EnergyOnHit, PercentDamage and the buff and
 * kill module sums, and builds a tooltip. The returned closure captures those totals. It passes
 * the visual manager a buff action: a target given that buff takes damage each fixed step and
 * fires the nested actions, and the on-kill sums run when it dies.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[CreateAssetMenu(fileName = "AOEBurn_1", menuName = "Mode/OnHit/AOEBurn", order = 3)]
public class AOEBurn : OnHitModule
{
    /// <summary>
    /// Compared against UnityEngine.Random.value, so it works as a 0..1 fraction: 0.25 creates a
    /// pool on roughly one hit in four, and 0 never does.
    /// </summary>
    [Tooltip("Шанс создания лужи")]
    // % шанс на наложение эффекта на юнита 
    public float CreationChance;

    /// <summary>
    /// Seconds; the hit's modifier multiplies it before it reaches the pool setup.
    /// </summary>
    [Tooltip("Время существования лужи в секундах")]
    //Продолжительность эффекта
    public int Duration;
    
    /// <summary>
    /// Fraction of the first attacker's Damage dealt per second, e.g. 0.1 with Damage 50 gives 5
    /// per second, applied in fixedDeltaTime slices.
    /// </summary>
    [Tooltip("Процент урона вышки уоторый будет наносить лужа")]
    //Урон в секунду в процентах от урона вышки
    public float DamagePercentage;
    
    [Tooltip("Радиус лужи")]
    //Радиус действия
    public float PoolAOE;

    /// <summary>
    /// Indexed by an AOEUp module's level minus one: level 1 reads element 0, so the array needs an
    /// entry for every AOEUp level that can be slotted.
    /// </summary>
    [Tooltip("Увелечение радиуса лужи от AOEUp")]
    public float[] AOEUpBonus;
    
    /// <summary>
    /// Added straight to the damage share per DamageHeatUp module, indexed by its level minus one.
    /// </summary>
    [Tooltip("Увелечение урона лужи в процентах от изначального урона")]
    // DPS в процентах от урона вышки
    public float[] DamageHeatUpBonus;
    
    /// <summary>
    /// Added to the damage share per DamageUp module, indexed by its level minus one.
    /// </summary>
    [Tooltip("Увелечение урона лужи в процентах от изначального урона")]
    // DPS в процентах от урона вышки
    public float[] DamageUpBonus;

    public AOEBurn()
    {
    }

    internal override Action<TowerBase, ITarget, float, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        // The first module of this exact type is the one being evaluated, so only it is skipped;
        // later copies count as stacking at SelfStackPercent.
        bool firstOccurrence = false;

        desc = new List<string>() { "AOEBurn\n" };
        desc[0] += GetBasicStatsString(modules);
        string chanceDesc = "CreationChance:" + CreationChance;
        string durationDesc = "Duration:" + Duration;
        string damageDesc = "DamagePercentage:" + DamagePercentage;
        string aoeDesc = "PoolAOE:" + PoolAOE;

        string descModifiers = null;
        string levelupDesc = string.Empty;
        int levelsToLevelUp = 0;
        modRelationships = new List<MTrine<Type, Type, bool>>();
        
        // Working totals start at this asset's values, grow with each matching module, and are
        // captured by the returned closure.
        float actualCreationChance = CreationChance;
        float actualDuration = Duration;
        float actualDPSPercentage = DamagePercentage;
        float actualPoolAOE = PoolAOE;
        
        Action<TowerBase, ITarget, float, float> EnergyOnHitAction = null;
        Action<TowerBase, ITarget, float, float> PercentAction = null;

        // Combined actions of all buff and kill modules in the list; any of them may be null when
        // none are slotted, hence the ?. calls in the closure.
        Action<TowerBase, ITarget, float> OnHitBuffAction = OnHitBuffModule.SumEffects(modules);
        Action<TowerBase, ITarget, float> OnKillAction = OnKillModule.SumEffects(modules);
        Action<TowerBase, ITarget, float, float> AoeOnKillAction = AOEOnKillModule.SumEffects(modules);

        for(int i = 0; i < modules.Length;i++)
        {
            if(firstOccurrence == false && modules[i].GetType() == GetType())
            {
                firstOccurrence = true;
                continue;
            }
            
            // A Mirror slot stands for the module at the index GetMirrorValue returns; on -1 the
            // Mirror itself stays and matches none of the checks below, while tooltip labels still
            // use the slot's own type.
            var module = modules[i];
            if (modules[i] is Mirror)
            {
                int index = (modules[i] as Mirror).GetMirrorValue(modules, i);
                if (index != -1)
                {
                    module = modules[index];
                }
            }
            
            //Увелечения урона DPS и радиуса взрыва у AOEBurn
            if (module is AOEBurn)
            {
                // Each extra AOEBurn, mirrored ones included, adds its share scaled by
                // SelfStackPercent, e.g. 0.1 × 0.5 adds 0.05.
                damageDesc += SEP + (module as AOEBurn).DamagePercentage * SelfStackPercent + MOD + modules[i].GetType();
                actualDPSPercentage += (module as AOEBurn).DamagePercentage * SelfStackPercent;
            }
            if (module is AOEUp)
            {
                aoeDesc += SEP + AOEUpBonus[module.level - 1] + MOD + modules[i].GetType();
                actualPoolAOE += AOEUpBonus[module.level - 1];
                modRelationships.Add(new MTrine<Type, Type, bool>(GetType(), typeof(AOEUp), true));
            }
            if(module is DamageHeatUp)
            {
                damageDesc += SEP + DamageHeatUpBonus[module.level - 1] + MOD + modules[i].GetType();
                actualDPSPercentage += DamageHeatUpBonus[module.level - 1];
                modRelationships.Add(new MTrine<Type, Type, bool>(GetType(), typeof(DamageHeatUp), true));
            }
            if(module is DamageUp)
            {
                damageDesc += SEP + DamageUpBonus[module.level - 1] + MOD + modules[i].GetType();
                actualDPSPercentage += DamageUpBonus[module.level - 1];
                modRelationships.Add(new MTrine<Type, Type, bool>(GetType(), typeof(DamageUp), true));
            }
            if(module is EnergyOnHit)
            {
                // Only the first EnergyOnHit builds a nested action, since that action already
                // folds in its own copies; its description and relationships are discarded.
                if (EnergyOnHitAction == null)
                {
                    descModifiers += (!string.IsNullOrEmpty(descModifiers) ? NL : string.Empty) + MOD + nameof(AOEBurn) + MOD + nameof(EnergyOnHit);
                    EnergyOnHitAction = (module as EnergyOnHit).CalculateEffects(modules, out List<string> desc1, out List<MTrine<Type, Type, bool>> modRels);
                    modRelationships.Add(new MTrine<Type, Type, bool>(GetType(), typeof(EnergyOnHit), true));
                }
            }  
            // Same single-build rule for PercentDamage; its action is later called with damage 0
            // and modifier 1 on each tick.
            if (module is PercentDamage)
            {
                if (PercentAction == null)
                {
                    descModifiers += (!string.IsNullOrEmpty(descModifiers) ? NL : string.Empty) + MOD + nameof(AOEBurn) + MOD + nameof(PercentDamage);
                    PercentAction = (module as PercentDamage).CalculateEffects(modules, out List<string> desc1, out List<MTrine<Type, Type, bool>> modRels);
                    modRelationships.Add(new MTrine<Type, Type, bool>(GetType(), typeof(PercentDamage), true));
                }
            }
            // These only get a tooltip line here, because their actions already come from the
            // SumEffects calls above.
            if (module is OnHitBuffModule || module is OnKillModule || module is AOEOnKillModule)
            {
                descModifiers += (!string.IsNullOrEmpty(descModifiers) ? NL : string.Empty) + MOD + nameof(AOEBurn) + MOD + module.GetType().ToString();
            }
            // LevelUp tallies level-up modules into levelsToLevelUp and levelupDesc; a count above
            // one gets an "x" multiplier suffix.
            LevelUp.MakeDescStringForMe(module, ref levelsToLevelUp, ref levelupDesc);
        }
        if (levelsToLevelUp > 1)
            levelupDesc += SEP + "x" + levelsToLevelUp;
        // Tooltip order is chance, duration, damage, radius, level-ups, modifiers, cost; a null
        // descModifiers concatenates as empty.
        desc[0] += chanceDesc + NL + durationDesc + NL + damageDesc + NL + aoeDesc + NL + levelupDesc + NL + descModifiers + NL + GetCostString(modules);

        // действие для вышки
        return (TowerBase tB, ITarget t, float dmg, float modifier) =>
        {
            // One roll per hit; a failed roll does nothing at all.
            if(UnityEngine.Random.value < actualCreationChance)
            {
                Action<ITarget> buffAction = (t2) =>
                {
                    // The buff lasts 1.2 fixed steps, just over one physics tick, so the damage
                    // stops soon after the buff is no longer added.
                    Buff mBuff = Buff.AddBuff(t2, tB, this.GetType(), Time.fixedDeltaTime * 1.2f, 1);
                    if (mBuff != null)
                    {
                        mBuff.OnFixedTimeUpdate += () =>
                        {
                            // Per tick, damage = first attacker Damage × share × fixedDeltaTime,
                            // e.g. 50 × 0.1 × 0.02 = 0.1, and EnergyOnHit receives that same
                            // amount; the target must be a UnitTarget and the tower needs at least
                            // one attacker.
                            PercentAction?.Invoke(tB, t2, 0, 1);
                            (t2 as UnitTarget).TakeDamage(tB.MyAttackers[0].Damage * actualDPSPercentage * Time.fixedDeltaTime, DamageType.NORMAL, tB.MyElement);
                            EnergyOnHitAction?.Invoke(tB, t2, (tB.MyAttackers[0].Damage * actualDPSPercentage) * Time.fixedDeltaTime, 1);
                            OnHitBuffAction?.Invoke(tB, t2, 1);
                        };
                        mBuff.OnDie += (bc) =>
                        {
                            OnKillAction?.Invoke(tB, t2, 1);
                            AoeOnKillAction?.Invoke(tB, t2, 1, 1);
                        };
                    }
                };

                // The pool is placed at the originally hit target's position with the summed
                // radius, the modifier-scaled duration and the tower's element.
                EffectsVisualManager.Link.SetUpAoeBurn(actualPoolAOE, actualDuration * modifier, buffAction, tB.MyElement, t.GlobalPosition);
            }

        };
    }

    private void OnValidate()
    {
    }
}
