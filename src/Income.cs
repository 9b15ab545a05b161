/*
 * Defines a module asset that makes a tower generate energy over time. CalculateEffects adds the
 * rate of extra Income modules and builds the description. It then returns a closure that fixes a
 * per-second amount from the tower's level-up cost and adds it on every tower update. Func is a
 * separate quartic polynomial helper scaled by a total cost.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "Income_1",
        menuName = "Mode/BaseBonus/Income",
        order = 3)]
public class Income : BaseBonusModule
{

    [Tooltip("Коэффициент инкама = 1/IncomeTime")]
	[ReadOnly]
    public float IncomeVal;
    [Tooltip("Коэффициент инкама (приблизительно равен процентному увеличению стоимости вышки)")]
    public float IncomeTime;
    const float A = 0.0013f;
    const float B = -0.0394f;
    const float C = 0.4254f;
    const float D = -1.8020f;
    const float E = 3.2157f;
    const short LT = 150;

    internal override System.Action<TowerBase> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<System.Type, System.Type, bool>>(); //связи других модулей с этим

        bool isLastModuleReached = false; //если мы не нашли себя, нам ненужно тепать дальше

        desc = new List<string>();
        desc.Add("Income\n");
        desc[0] += GetBasicStatsString(modules);
        string incomeDesc = "IncomeVal:" + IncomeVal; //описание, не проверяем не бонусы к мод-бонусу начесленные от других модулей
        float actualIncome = IncomeVal;
        string descModifiers = String.Empty;
        string levelupDesc = String.Empty;
        int levelsToLevelUp = 0;

        for (int i = 0; i < modules.Length; i++)
        {
            // Only the first Income is skipped as this module; later copies add their rate scaled
            // by SelfStackPercent. No relationships are recorded, so the list stays empty.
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
            if(tempMod is Income)
            {
                incomeDesc += ":" + (tempMod as Income).IncomeVal * SelfStackPercent + "|" + modules[i].GetType();
                actualIncome += (tempMod as Income).IncomeVal * SelfStackPercent;
            }
            LevelUp.MakeDescStringForMe(tempMod, ref levelsToLevelUp, ref levelupDesc);
        }
        if (levelsToLevelUp > 1) levelupDesc += ":x" + levelsToLevelUp;
        desc[0] += incomeDesc + "\n" + levelupDesc + "\n" + descModifiers + "\n" + GetCostString(modules);

        return (tB => {

            // Computed once when the closure is applied; multiplying by Time.deltaTime on each
            // update makes it a per-second rate, e.g. 10 per second gives 0.2 on a 0.02 s frame.
            float income = tB.BaseLevelUpCost * AddOnCost * actualIncome;
            tB.OnUpdateTower += (tB2) => {
                tB2.Energy += income * Time.deltaTime;
			};
        });
    }

    void OnValidate()
    {
        // Example: IncomeTime 20 gives an IncomeVal of 0.05.
        IncomeVal = 1/IncomeTime;
    }

    public float Func(float TotalCost, float fL)
    {// Коэффициенты в градусном порядке
        // Evaluates A·fL⁴ + B·fL³ + C·fL² + D·fL + E and multiplies the result by TotalCost; at fL
        // 0 it returns TotalCost times E.
        return TotalCost * (Mathf.Pow(fL, 4) * A + Mathf.Pow(fL, 3) * B + fL * fL * C + fL * D + E);
    }

}
