/*
 * Deals extra damage as a share of the target's current HP, or of its max HP once a second
 * PercentDamage is slotted. CalculateEffects sums DamageUp bonuses into the share, notes the
 * second copy, optionally builds a nested EnergyOnHit action and assembles the tooltip. The
 * closure adds a buff, then applies the damage and passes it on to energy gain.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "PercentDamage_1", menuName = "Mode/OnHit/PercentDamage", order = 2)]
public class PercentDamage : OnHitModule
{
    /// <summary>
    /// Fraction of HP dealt per hit, further scaled by the hit's modifier.
    /// </summary>
    [Tooltip("Процент от Хп каторый нанесется доп уроном за каждую единицу базового урона")]
    // DPS в процентах
    public float BasePercent;
    
    [Tooltip("Бонус к BasePercent от DamageUp в процентах")]
    //увелечение урона в процентах от текущей  доли DPS (с учетом нескольких модов DamageUp). 
    public float[] DamageUpBonus;

    /// <summary>
    /// Passed as the modifier argument when the nested EnergyOnHit action is called.
    /// </summary>
    [Tooltip("модификатор эффекта EnergyOnHit")]
    // абстрактный множитель к доходу енергии за єтот эффект
    public float EnergyOnHitModifier;

    public PercentDamage()
    {
    }

    internal override Action<TowerBase, ITarget, float, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        bool firstOccurrence = false;

        desc = new List<string>() { "PercentDamage\n" };
        desc[0] += GetBasicStatsString(modules);
        string percentDesc = "BasePercent:" + BasePercent;
        string descModifiers = null;
        string levelupDesc = string.Empty;
        int levelsToLevelUp = 0;
        modRelationships = new List<MTrine<Type, Type, bool>>();

        float actualPercent = BasePercent;
        bool FromMaxHp = false;
        Action<TowerBase, ITarget, float, float> EnAction = null;
        // extraCopies counts the extra PercentDamage copies; only the first switches damage to max HP.
        for (int i = 0, extraCopies = 0; i < modules.Length; i++)
        {
            // The first PercentDamage is the one being evaluated and is skipped.
            if (firstOccurrence == false && modules[i].GetType() == GetType())
            {
                firstOccurrence = true;
                continue;
            }

            var module = modules[i];
            if (modules[i] is Mirror)
            {
                int index = (modules[i] as Mirror).GetMirrorValue(modules, i);
                if (index != -1)
                {
                    module = modules[index];
                }
            }

            // Exact type checks are used here, unlike the is tests in sibling modules, so
            // subclasses of these types do not match.
            if (module.GetType() == typeof(DamageUp))
            {
                percentDesc += SEP + DamageUpBonus[module.level - 1] + MOD + modules[i].GetType();
                actualPercent += DamageUpBonus[module.level - 1];
                modRelationships.Add(new MTrine<Type, Type, bool>(GetType(), typeof(DamageUp), true));
            }
            if (module.GetType() == typeof(PercentDamage))
            {
                // Copies after the first extra one are recorded only with a false flag, so the
                // share does not grow.
                if(extraCopies < 1)
                {
                    descModifiers += (!string.IsNullOrEmpty(descModifiers) ? NL : string.Empty) + MOD + nameof(PercentDamage) + MOD + nameof(PercentDamage);
                    FromMaxHp = true;
                    modRelationships.Add(new MTrine<Type, Type, bool>(module.GetType(), typeof(PercentDamage), true));
                }
                else
                {
                    modRelationships.Add(new MTrine<Type, Type, bool>(module.GetType(), typeof(PercentDamage), false));
                }
                extraCopies++;
            }
            if (module.GetType() == typeof(EnergyOnHit))
            {
                // Only the first EnergyOnHit builds the nested action.
                if(EnAction == null)
                {
                    descModifiers += (!string.IsNullOrEmpty(descModifiers) ? NL : string.Empty) + MOD + nameof(PercentDamage) + MOD + nameof(EnergyOnHit);
                    EnAction = (module as EnergyOnHit).CalculateEffects(modules, out List<string> desc1, out List<MTrine<Type, Type, bool>> modRels);
                }
            }
            LevelUp.MakeDescStringForMe(module, ref levelsToLevelUp, ref levelupDesc);
        }
        if (levelsToLevelUp > 1) levelupDesc += SEP + "x" + levelsToLevelUp;
        desc[0] += percentDesc + NL + levelupDesc + NL + descModifiers + NL + GetCostString(modules);

        return (TowerBase tB, ITarget t, float dmg, float modifier) =>
        {
            // The buff duration is float.MaxValue; when AddBuff returns null, no damage is dealt.
            Buff mBuff = Buff.AddBuff(t, tB, GetType(), float.MaxValue, 1);
            if (mBuff != null)
            {
                float _dmg;
                // Example: with MaxHP 500, HP 200, share 0.02 and modifier 1, this deals 10 from
                // max HP versus 4 from current HP.
                if (FromMaxHp)
                {
                    _dmg = t.MaxHP * actualPercent * modifier;
                }
                else
                {
                    _dmg = t.HP * actualPercent * modifier;
                }
                (t as UnitTarget).TakeDamage(_dmg, DamageType.NORMAL, tB.MyElement);
                // Energy gain gets the damage just dealt, with EnergyOnHitModifier as its
                // modifier.
                EnAction?.Invoke(tB, t, _dmg, EnergyOnHitModifier);
            }
        };
    }
}
