/*
 * Defines a module asset that raises a tower's damage while the shared energy generator can pay
 * for it. CalculateEffects sums the percentage bonus from DamageHeatUp, DamageUp and extra
 * DamageFromEnergy modules and builds the description. It then returns a closure that adds a
 * permanent buff and subscribes two handlers: the update handler grants or withdraws the bonus as
 * affordability changes, and the attack handler pays the energy cost of a shot that carried the
 * bonus. Cost and bonus are fixed from the tower's damage when the closure runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "DamageFromEnergy_1",
        menuName = "Mode/BaseBonusModule/DamageFromEnergy",
        order = 1)]
public class DamageFromEnergy : BaseBonusModule
{

    [Tooltip("Увеличение урона в процентах")]
    public float DamageFromEnergyPercentage;
    [Tooltip("стоимость одного урона за энергию")]
    public float DamageCost;
    [Tooltip("бонус к DPS от DamageHeatUp")]
    public float[] DamageHeatUpBonus;
    [Tooltip("бонус к DPS от DamageUp")]
    public float[] DamageUpBonus;

    internal override System.Action<TowerBase> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<System.Type, System.Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<System.Type, System.Type, bool>>();
        bool isLastModuleReached = false; //если мы не нашли себя, нам ненужно тепать дальше

        desc = new List<string>();
        desc.Add("DamageFromEnergy\n");
        desc[0] += GetBasicStatsString(modules);


        string percentageDesc = "DamageFromEnergyPercentage:" + DamageFromEnergyPercentage; //описание, не проверяем не бонусы к мод-бонусу начесленные от других модулей
        string costDesc = "DamageCost:" + DamageCost;

        // A null descModifiers concatenates as an empty string in the description.
        string descModifiers = null;
        string levelupDesc = string.Empty;
        int levelsToLevelUp = 0;



        float actualDPSPercentage = DamageFromEnergyPercentage;
        float costDamage = DamageCost;
        var onKillEffects = OnKillModule.SumEffects(modules);



        for (int i = 0; i < modules.Length; i++)
        {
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

            //values bonuses
            if (tempMod is DamageHeatUp)
            {
                percentageDesc += ":" + DamageHeatUpBonus[tempMod.level - 1] + "|" + modules[i].GetType();
                actualDPSPercentage += DamageHeatUpBonus[tempMod.level - 1];
                modRelationships.Add(new MTrine<System.Type, System.Type, bool>(GetType(), typeof(DamageHeatUp), true));
            }
            if (tempMod is DamageUp)
            {
                percentageDesc += ":" + DamageUpBonus[tempMod.level - 1] + "|" + modules[i].GetType();
                actualDPSPercentage += DamageUpBonus[tempMod.level - 1];
                modRelationships.Add(new MTrine<System.Type, System.Type, bool>(GetType(), typeof(DamageUp), true));
            }
            // Extra copies after the first add their percentage scaled by SelfStackPercent; the
            // first copy of this type was skipped as this module.
            if (tempMod is DamageFromEnergy) // в случае, если бонусы могут быть и положительными и отрицательными
            {
                percentageDesc += ":" + (tempMod as DamageFromEnergy).DamageFromEnergyPercentage * SelfStackPercent + "|" + modules[i].GetType();
                actualDPSPercentage += (tempMod as DamageFromEnergy).DamageFromEnergyPercentage * SelfStackPercent;
                modRelationships.Add(new MTrine<System.Type, System.Type, bool>(tempMod.GetType(), typeof(DamageFromEnergy), false));
            }
            LevelUp.MakeDescStringForMe(tempMod, ref levelsToLevelUp, ref levelupDesc);
        }
        if (levelsToLevelUp > 1) levelupDesc += ":x" + levelsToLevelUp;

        desc[0] += percentageDesc + "\n" + costDesc + "\n" + levelupDesc + "\n" + descModifiers + "\n" + GetCostString(modules);

        return (tB => {
            Buff myBuff = Buff.AddBuff(tB, tB, GetType(), float.PositiveInfinity, 0, BuffTag.None, true, true);

			if (myBuff != null)
            {
                // Example: damage 50, percentage 0.2 and DamageCost 0.5 give a cost of 5 energy
                // for a +10 bonus; damage 5 would give 0.5, raised to the minimum of 1.
                float costs = tB.MyAttackers[0].Damage * actualDPSPercentage * costDamage;
                if (costs < 1) costs = 1;

                bool isTake = false;
                float damageBonus = tB.MyAttackers[0].Damage * actualDPSPercentage;

                // Runs on each tower update; the isTake flag keeps the bonus from being added or
                // removed twice.
                Action<TowerBase> up = (_) => {
                    if (EnergyGenerator.Link.CanBuy(costs) && !isTake) {
                        tB.MyAttackers[0].Damage += damageBonus;
                        isTake = true;
                    } else if (!EnergyGenerator.Link.CanBuy(costs) && isTake) {
                        tB.MyAttackers[0].Damage -= damageBonus;
                        isTake = false;
                    }
                };

                // Pays only when the bonus was held and is still affordable; the tower's energy
                // callback gets the cost truncated to int, so 5.7 reports -5. Removing the bonus
                // and then calling up re-grants it at once if energy remains.
                Action<TowerBase, ITarget> atack = (x, y) =>
                {
                    if (EnergyGenerator.Link.CanBuy(costs) && isTake)
                    {
                        EnergyGenerator.Link.SpendEnergy(costs);
                        tB.AddEnergy?.Invoke(-(int)(costs));
                        tB.MyAttackers[0].Damage -= damageBonus;
                        isTake = false;
                        up(tB);
                    }
                };

                // Grants the bonus at once when affordable, without waiting for the first update.
                if (EnergyGenerator.Link.CanBuy(costs))
                {
                    tB.MyAttackers[0].Damage += damageBonus;
                    isTake = true;
                }

                tB.OnUpdateTower += up;
                tB.OnAttackTower += atack;

                // Ending the buff unsubscribes both handlers and clears the flag.
                myBuff.OnEnd += () => {
                    tB.OnUpdateTower -= up;
					tB.OnAttackTower -= atack;
					isTake = false;
				};
            }

            
        });
    }
}
