/*
 * Builds a passive tower bonus that raises attack speed with each attack. CalculateEffects sums
 * the stack cap from extra copies of this module and the per-stack bonus from AttackSpeedUp, and
 * also builds the description text. The returned delegate subscribes to the tower's attack event.
 * Each attack adds a timed buff that adds attack speed to the first attacker, and ending the buff
 * removes it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Увеличивает скорость атаки на N при выстреле до N раз, после чего сбрасывает бонус
/// </summary>
[CreateAssetMenu(fileName = "AttackSpeedHeatUp_1", menuName = "Mode/BaseBonus/AttackSpeedHeatUp", order = 1)]
public class AttackSpeedHeatUp : BaseBonusModule
{
    [Tooltip("Время бафа")]
    public float Duration;
    [Tooltip("максимальное количество стаков этого бафа")]
    public int MaxStacks;
    [Tooltip("Доп скорость атаки за каждый выстрел как процент от оригинальной скорости атаки ")]
    public float AttackSpeedPercentBonusPerBuff;
                    
    [Tooltip("Бонус к AttackSpeedPercentBonusPerBuff от AttackSpeedUp в процентах")]
    public float[] AttackSpeedUpBonus;

    /// <summary>
    /// Called once per distinct type by BaseBonusModule.SumEffects. Extra copies in the array are
    /// handled inside the loop.
    /// </summary>
    internal override Action<TowerBase> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<Type, Type, bool>>();

        bool first = false;
        desc = new List<string> { "AttackSpeedHeatUp\n" };
        desc[0] += GetBasicStatsString(modules);
        string durationDesc = "Duration:" + Duration;
        string stackDesc = "MaxStacks:" + MaxStacks;

        string numMergesStringMod = string.Empty;
        int numMergesMod = 0;

        string AttackSpeedPercentBonusPerBuffDesc = "AttackSpeedPercentBonusPerBuff:" + AttackSpeedPercentBonusPerBuff;

        float actualAttackSpeedPercentBonusPerBuff = AttackSpeedPercentBonusPerBuff;
        int actualMaxStacks = MaxStacks;
        string descModifiers = string.Empty;
        for (int i = 0; i < modules.Length; i++)
        {
            if (!first && modules[i].GetType() == GetType())
            {
                first = true;
                continue;
            }
            ModulePrototype module = modules[i];
            if (modules[i] is Mirror)
            {
                int ans = (modules[i] as Mirror).GetMirrorValue(modules, i);
                if (ans != -1)
                    module = modules[ans];
            }

            // The cast truncates each copy's share. Example: MaxStacks 5 with a SelfStackPercent
            // of 0.5 gives (int)2.5, which is 2.
            if (module.GetType() == typeof(AttackSpeedHeatUp))
            {
                stackDesc += ":" + (int)((module as AttackSpeedHeatUp).MaxStacks * SelfStackPercent) + "|" + modules[i].GetType();
                actualMaxStacks += (int)((module as AttackSpeedHeatUp).MaxStacks * SelfStackPercent);
            }
            // Each AttackSpeedUp adds its level's value to the per-stack fraction. Its level must
            // index inside AttackSpeedUpBonus.
            if (module.GetType() == typeof(AttackSpeedUp))
            {
                AttackSpeedPercentBonusPerBuffDesc += ":" + AttackSpeedUpBonus[module.level - 1] + "|" + modules[i].GetType();
                actualAttackSpeedPercentBonusPerBuff += AttackSpeedUpBonus[module.level - 1];
                modRelationships.Add(new MTrine<Type, Type, bool>(GetType(), typeof(AttackSpeedUp), true));
            }
            LevelUp.MakeDescStringForMe(module, ref numMergesMod, ref numMergesStringMod);
        }
        if (numMergesMod > 1)
            numMergesStringMod += ":x" + numMergesMod;
        desc[0] += durationDesc + "\n" + stackDesc + "\n" + AttackSpeedPercentBonusPerBuffDesc + "\n" + numMergesStringMod + "\n" + descModifiers + "\n" + GetCostString(modules);

        // Applying this to a tower only subscribes the handler. Attack speed changes later, on
        // each attack.
        return (tB) =>
        {
            tB.OnAttackTower += (tB2, t2) =>
            {
                // The buff is placed on the tower itself and uses the unsummed Duration, capped at
                // actualMaxStacks stacks.
                Buff posBuff = Buff.AddBuff(tB2, tB2, GetType(), Duration,
                    actualMaxStacks, BuffTag.None, false, false);
                if (posBuff != null)
                {
                    // The bonus is fixed when the stack is added. Example: BaseAttackSpeed 1.2 and
                    // a fraction of 0.1 give 0.12 per stack.
                    float attackSpeedBonus = tB2.BaseAttackSpeed * actualAttackSpeedPercentBonusPerBuff;
                    tB2.MyAttackers[0].AttackSpeed += attackSpeedBonus;
                    // Whenever OnLevelUpEvent fires while the stack is active, the same bonus is
                    // added again to MyAttackers[0].
                    System.Action<TowerBase> del = (_) =>
                    {
                        tB2.MyAttackers[0].AttackSpeed += attackSpeedBonus;
                    };
                    tB2.OnLevelUpEvent += del;
                    // On end, one bonus is subtracted and the level-up handler is detached so it
                    // stops firing for this stack.
                    posBuff.OnEnd += () =>
                    {
                        tB2.MyAttackers[0].AttackSpeed -= attackSpeedBonus;
                        tB2.OnLevelUpEvent -= del;
                    };
                }
            };
        };
    }
}
