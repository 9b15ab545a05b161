/*
 * Defines a module asset that stacks a timed range buff on a tower each time it attacks.
 * CalculateEffects raises the stack cap from extra RangeHeatUp modules and the per-buff percentage
 * from RangeUp and AOEUp modules, then builds the description. It returns a closure hooked to the
 * tower's attack event. Each successful AddBuff widens the first attacker's MaxRange and narrows
 * it again when that buff ends.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "RangeHeatUp_1",
    menuName = "Mode/BaseBonus/RangeHeatUp",
    order = 5)]
public class RangeHeatUp : BaseBonusModule
{
    [Tooltip("Время бафа")]
    public float Duration;
    [Tooltip("Максимальное количество стаков этого бафа")]
    public int MaxStacks;
    [Tooltip("Доп ренджа за каждый выстрел как процент от оригинальной ренджи ")]
    public float RangePercentBonusPerBuff;
    [Tooltip("Бонус к RangePercentBonusPerBuff от RangeUp в процентах")]
    public float[] RangeUpBonus;

    internal override System.Action<TowerBase> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<System.Type, System.Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<System.Type, System.Type, bool>>();
        bool isLastModuleReached = false; //если мы не нашли себя, нам ненужно тепать дальше

        desc = new List<string>();
        desc.Add("RangeHeatUp\n");
        desc[0] += GetBasicStatsString(modules);
        string durationDesc = "Duration:" + Duration; //описание, не проверяем не бонусы к мод-бонусу начесленные от других модулей
        string stackDesc = "MaxStacks:" + MaxStacks;
        string levelupDesc = String.Empty;
        int levelsToLevelUp = 0;
        string rangeBonusDesc = "RangePercentBonusPerBuff:" + RangePercentBonusPerBuff;
        float actualRangePercentBonusPerBuff = RangePercentBonusPerBuff;
        int actualMaxStacks = MaxStacks;

        string descModifiers = String.Empty;

        for (int i = 0; i < modules.Length; i++)
        {

            // Only the first module of this exact type is skipped as this module; extra copies
            // raise the stack cap, truncated to int.
            if (!isLastModuleReached && (modules[i].GetType() == this.GetType()))
            {
                isLastModuleReached = true;
                continue;
            }
            ModulePrototype tempMod = modules[i];
            // A Mirror resolves to the module at the index it reports; on -1 the Mirror itself is
            // checked and matches no case.
            if (modules[i] is Mirror)
            {
                int index = (modules[i] as Mirror).GetMirrorValue(modules, i);
                if (index != -1)
                    tempMod = modules[index];
            }
            if (tempMod.GetType() == typeof(RangeHeatUp))
            {
                stackDesc += ":" + (int)((tempMod as RangeHeatUp).MaxStacks * SelfStackPercent) + "|" + modules[i].GetType();
                actualMaxStacks += (int)((tempMod as RangeHeatUp).MaxStacks * SelfStackPercent);
            }
            if (tempMod.GetType() == typeof(AOEUp))
            {
                // AOEUp reads the same RangeUpBonus table at half value: an entry of 0.2 adds 0.1.
                rangeBonusDesc += ":" + RangeUpBonus[tempMod.level - 1]/2 + "|" + modules[i].GetType();
                actualRangePercentBonusPerBuff += RangeUpBonus[tempMod.level - 1]/2;
                modRelationships.Add(new MTrine<System.Type, System.Type, bool>(this.GetType(), typeof(AOEUp), true));
            }
            if (tempMod.GetType() == typeof(RangeUp))
            {
                rangeBonusDesc += ":" + RangeUpBonus[tempMod.level - 1] + "|" + modules[i].GetType();
                actualRangePercentBonusPerBuff += RangeUpBonus[tempMod.level - 1];
                modRelationships.Add(new MTrine<System.Type, System.Type, bool>(this.GetType(), typeof(RangeUp), true));
            }
            LevelUp.MakeDescStringForMe(tempMod, ref levelsToLevelUp, ref levelupDesc);
        }
        if (levelsToLevelUp > 1) levelupDesc += ":x" + levelsToLevelUp;

        desc[0] += durationDesc + "\n" + stackDesc + "\n" + rangeBonusDesc + "\n" + levelupDesc + "\n" + descModifiers + "\n" + GetCostString(modules);


        return (tB => {

            tB.OnAttackTower += (tB2, t2) => {

                // One buff per attack, up to actualMaxStacks; when AddBuff returns null, range is
                // left unchanged.
                Buff myBuff = Buff.AddBuff(tB2, tB2, this.GetType(), Duration, actualMaxStacks, BuffTag.None, false, false);

                if (myBuff != null)
                {
                    // Taken from the current range, which already includes earlier stacks, so
                    // stacks compound: range 10 at 0.1 gives +1, then +1.1 for a second stack,
                    // reaching 12.1.
                    float RangeBonus = tB2.MyAttackers[0].MaxRange * actualRangePercentBonusPerBuff;
                    ((tB2.MyAttackers[0] as ModuleAttacker)).MaxRange += RangeBonus;

                    // While the buff lasts, each level-up event adds this stack's bonus again; the
                    // end handler subtracts it once and unsubscribes.
                    Action<TowerBase> del = _ => { ((tB2.MyAttackers[0] as ModuleAttacker)).MaxRange += RangeBonus; };
                    tB2.OnLevelUpEvent += del;

                    myBuff.OnEnd += delegate
                    {
                        ((tB2.MyAttackers[0] as ModuleAttacker)).MaxRange -= RangeBonus;
                        tB2.OnLevelUpEvent -= del;
                    };
                }
            };
        });
    }
}
