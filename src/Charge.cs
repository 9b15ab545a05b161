/*
 * Defines a module asset that builds up a tower's damage between attacks. CalculateEffects scans
 * the module list once, adding to the damage cap from DamageHeatUp, DamageUp and extra Charge
 * modules, and composes the description. It then returns a closure that, when applied to a tower,
 * adds a permanent buff: the buff's fixed updates add damage stacks, and the tower's attack
 * handler drops them. The bonus per stack is fixed from the tower's damage at the moment the
 * closure runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "Charge_1",
        menuName = "Mode/BaseBonus/Charge",
        order = 2)]
public class Charge : BaseBonusModule
{
    [Tooltip("Максимальный урон")]
    public float MaxDamage;
    [Tooltip("Максимальное количество стаков")]
    public int MaxStacks;
	[ReadOnly]
	[Tooltip("Доп урон за каждый выстрел как процент от урона вышки")]
	public float DamagePercentBonusPerStack;
	/// <summary>
	/// Indexed by the contributing module's level minus one, so a level 1 module reads element 0;
	/// each array needs an entry for every level used.
	/// </summary>
	[Tooltip("Бонус к MaxDamage от DamageUp ")]
	public float[] DamageUpBonus;
	[Tooltip("Бонус к MaxDamage от DamageHeatUp ")]
	public float[] DamageHeatUpBonus;




    internal override System.Action<TowerBase> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<System.Type, System.Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<System.Type, System.Type, bool>>(); //связи других модулей с этим

        bool isLastModuleReached = false; //если мы не нашли себя, нам ненужно тепать дальше

        desc = new List<string>();
        desc.Add("Charge\n");
        desc[0] += GetBasicStatsString(modules);
        string stackDesc = "MaxStacks:" + MaxStacks; //описание, не проверяем не бонусы к мод-бонусу начесленные от других модулей
        string maxDamageDesc = "MaxDamage:" + MaxDamage; //эффективное значение, проверяет все бонусы начесленные от других модулей
        float actualMaxDamage = MaxDamage;//эффективное значение, проверяет все бонусы начесленные от других модулей

        string descModifiers = String.Empty;
        string levelupDesc = String.Empty;
        int levelsToLevelUp = 0;

        for (int i = 0; i < modules.Length; i++)
        {
            // Only the first module of this exact type is skipped, taken as this module itself;
            // any later Charge in the list counts as a stacking bonus.
            if (!isLastModuleReached && (modules[i].GetType() == this.GetType()))
            {
                  isLastModuleReached = true;
                  continue;
            }
            // A Mirror stands for the module at the index GetMirrorValue returns; on -1 the Mirror
            // itself is checked and matches none of the bonus types.
            ModulePrototype tempMod = modules[i]; //узнаем настоящий модуль
            if (modules[i] is Mirror)
            {
                 int index = (modules[i] as Mirror).GetMirrorValue(modules, i);
                if (index != -1)
				    tempMod = modules[index];
            }

            //values bonuses
            if(tempMod.GetType() == typeof(DamageHeatUp))
            {
                // Pieces take the form ':value|Type' with the slot's own type, so a mirrored bonus
                // is labelled Mirror.
                maxDamageDesc += ":" + DamageHeatUpBonus[tempMod.level - 1] + "|" + modules[i].GetType();
                actualMaxDamage += DamageHeatUpBonus[tempMod.level - 1];
                modRelationships.Add(new MTrine<System.Type, System.Type, bool>(this.GetType(), typeof(DamageHeatUp), true));
            }
            if (tempMod.GetType() == typeof(Charge))
            {
                maxDamageDesc += ":" + (tempMod as Charge).MaxDamage * SelfStackPercent + "|" + modules[i].GetType();
                actualMaxDamage += (tempMod as Charge).MaxDamage * SelfStackPercent;
                modRelationships.Add(new MTrine<System.Type, System.Type, bool>(this.GetType(), typeof(Charge), false));
            }
            if (tempMod.GetType() == typeof(DamageUp))
            {
                maxDamageDesc += ":" + DamageUpBonus[tempMod.level - 1] + "|" + modules[i].GetType();
                actualMaxDamage += DamageUpBonus[tempMod.level - 1];
                modRelationships.Add(new MTrine<System.Type, System.Type, bool>(this.GetType(), typeof(DamageUp), true));
            }

            LevelUp.MakeDescStringForMe(tempMod, ref levelsToLevelUp, ref levelupDesc);
		}
        // The level-up count is appended as ':xN' only when LevelUp reported more than one.
        if (levelsToLevelUp > 1) levelupDesc += ":x" + levelsToLevelUp;

        desc[0] += stackDesc + "\n" + maxDamageDesc + "\n" + levelupDesc + "\n" + descModifiers + "\n" + GetCostString(modules);

        return (tB =>
        {
            // Infinite-duration buff; if AddBuff returns null, no handlers are attached.
            Buff myBuff = Buff.AddBuff(tB, tB, GetType(), float.PositiveInfinity, 0, BuffTag.None, true, true);

            if (myBuff != null)
            {
                EffectsVisualManager.Link.AddCharge(tB);

                // Example: tower damage 100, actualMaxDamage 0.5 and 5 stacks give 10 per stack,
                // so up to +50 when full.
                float bonusDamage = tB.MyAttackers[0].Damage * actualMaxDamage / MaxStacks; //на сколько будем увеличивать урон
                float summDamage = 0; //урон, на который сейчас увеличен наш модуль
                int count = MaxStacks; //количество стаков до максимума
                float delay = tB.MyAttackers[0].AttackDelay; //время задержки атаки
                float nextStackTime = 0;
                // At most one stack per attack delay; the meter shows the filled share, e.g. 2 of
                // 5 stacks leaves count 3 and shows 40.
                myBuff.OnFixedTimeUpdate += () => {
                    if (count > 0 && nextStackTime < Time.time)
                    {
                        summDamage += bonusDamage;
                        tB.MyAttackers[0].Damage += bonusDamage;
                        count--;
                        EffectsVisualManager.Link.SetChargeValue(tB, 100f - 100f * ((float)count / MaxStacks));
                        nextStackTime = Time.time + delay;
                    }
                };

                // Any attack removes exactly the accumulated bonus and restarts the count;
                // nextStackTime is not reset, so a stack can follow on the next fixed update if
                // its delay has already passed.
                tB.OnAttackTower += (x, y) => {
                    tB.MyAttackers[0].Damage -= summDamage;
                    summDamage = 0;
                    count = MaxStacks;
                    EffectsVisualManager.Link.SetChargeValue(tB, 0);
                };

                myBuff.OnEnd += () =>
                {
                    EffectsVisualManager.Link.RemoveCharge(tB);
                };
            }
        });

    }

    /// <summary>
    /// Editor-time refresh of the read-only display field when inspector values change.
    /// </summary>
    void OnValidate()
    {
        DamagePercentBonusPerStack = MaxDamage / MaxStacks;
    }
}
