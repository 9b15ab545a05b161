/*
 * Defines a module asset that stacks a timed damage buff on a tower each time it attacks.
 * CalculateEffects raises the stack cap from extra DamageHeatUp modules and the per-buff
 * percentage from DamageUp modules, then builds the description. It returns a closure that
 * subscribes to the tower's attack event. Each successful AddBuff adds a bonus taken from the
 * tower's base damage and removes it when that buff ends.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "DamageHeatUp_1",
    menuName = "Mode/BaseBonus/DamageHeatUp",
    order = 2)]
public class DamageHeatUp : BaseBonusModule
{
    [Tooltip("Время бафа")]
    public float Duration;
    [Tooltip("максимальное количество стаков этого бафа")]
    public int MaxStacks;
    [Tooltip("Доп урон за каждый выстрел как процент от урона вышки")]
    public float DamagePercentBonusPerBuff;
    [Tooltip("Бонус к DamagePercentBonusPerBuff от DamageUp  в процентах")]
    public float[] DamageUpBonus;

    internal override System.Action<TowerBase> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<System.Type, System.Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<System.Type, System.Type, bool>>(); //связи других модулей с этим

        bool isLastModuleReached = false; //если мы не нашли себя, нам ненужно тепать дальше

        desc = new List<string>();
        desc.Add("DamageHeatUp\n");
        desc[0] += GetBasicStatsString(modules);
        string durationDesc = "Duration:" + Duration; //описание, не проверяем не бонусы к мод-бонусу начесленные от других модулей
        string stackDesc = "MaxStacks:" + MaxStacks;
        string damageBonusDesc = "DamagePercentBonusPerBuff:" + DamagePercentBonusPerBuff;
        float actualDamagePercentBonusPerBuff = DamagePercentBonusPerBuff;
        int actualMaxStacks = MaxStacks;

        string descModifiers = String.Empty;
        string levelupDesc = String.Empty;
        int levelsToLevelUp = 0;

        for (int i = 0; i < modules.Length; i++)
        {

            // The first module of this exact type is skipped as this module; later copies raise
            // the stack cap.
            if (!isLastModuleReached && (modules[i].GetType() == this.GetType()))
            {
                isLastModuleReached = true;
                continue;
            }
            ModulePrototype tempMod = modules[i]; //узнаем настоящий модуль
            if (modules[i] is Mirror)
            {
                int index = (modules[i] as Mirror).GetMirrorValue(modules, i);
                if (index != -1)
                    tempMod = modules[index];
            }
            if (tempMod.GetType() == typeof(DamageHeatUp))
            {
                // The stack bonus is truncated to int: with 5 stacks and a factor of 0.5 it adds
                // 2, not 2.5.
                stackDesc += ":" + (int)((tempMod as DamageHeatUp).MaxStacks * SelfStackPercent) + "|" + modules[i].GetType();
                actualMaxStacks += (int)((tempMod as DamageHeatUp).MaxStacks * SelfStackPercent);
            }
            if (tempMod.GetType() == typeof(DamageUp))
            {
                // Indexed by level minus one: a level 1 DamageUp reads element 0 of DamageUpBonus.
                damageBonusDesc += ":" + DamageUpBonus[tempMod.level - 1] + "|" + modules[i].GetType();
                actualDamagePercentBonusPerBuff += DamageUpBonus[tempMod.level - 1];
                modRelationships.Add(new MTrine<System.Type, System.Type, bool>(this.GetType(), typeof(DamageUp), true));
            }
            LevelUp.MakeDescStringForMe(tempMod, ref levelsToLevelUp, ref levelupDesc);
        }
        if (levelsToLevelUp > 1) levelupDesc += ":x" + levelsToLevelUp;
        desc[0] += stackDesc + "\n" + durationDesc + "\n" + damageBonusDesc + "\n" + levelupDesc + "\n" + descModifiers + "\n" + GetCostString(modules);


        return (tB => {

            // One new buff per attack, limited by actualMaxStacks; when AddBuff returns null, no
            // damage is added.
            tB.OnAttackTower += (tB2, t2) => {

                Buff myBuff = Buff.AddBuff(tB2, tB2, this.GetType(), Duration, actualMaxStacks, BuffTag.None, false, false);

                if (myBuff != null)
                {
                    // Based on BaseDamage rather than current damage, so stacks do not compound:
                    // base 40 at 0.05 gives +2 per stack.
                    float damageBonus = tB2.BaseDamage * actualDamagePercentBonusPerBuff;
                    tB2.MyAttackers[0].Damage += damageBonus;

                    // While the buff lasts, each level-up event adds the same bonus again; the end
                    // handler unsubscribes this and subtracts the bonus once.
                    Action<TowerBase> del = _ => { tB2.MyAttackers[0].Damage += damageBonus; };
                    tB2.OnLevelUpEvent += del;

                    myBuff.OnEnd += delegate
                    {
                        tB2.OnLevelUpEvent -= del;
                        tB2.MyAttackers[0].Damage -= damageBonus;
                    };
                }
            };
        });
    }
}
