/*
 * Builds an on-hit armor-shred effect and its description text from a tower's module set.
 * CalculateEffects walks every module and skips the first one of its own type. It resolves each
 * Mirror to the module it points at. It then folds bonuses from DamageHeatUp, DamageUp and further
 * DesolatorOnHit copies into one percentage. The returned delegate captures that total and, on
 * each hit, lowers the target's armor while a buff lasts and gives it back when the buff ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "DesolatorOnHit_1", menuName = "Mode/OnHitBuff/DesolatorOnHit", order = 1)]
public class DesolatorOnHit : OnHitBuffModule
{
    [Tooltip("Увеличение урона в процентах")]
    public float DamagePercentage;
    [Tooltip("бонус к DPS от DamageHeatUp")]
    public float[] DamageHeatUpBonus;
    [Tooltip("бонус к DPS от DamageUp")]
    public float[] DamageUpBonus;

    public override Action<TowerBase, ITarget, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<Type, Type, bool>>();
        bool isSelfFound = false;
        desc = new List<string>();
        desc.Add("DesolatorOnHit\n");
        desc[0] += GetBasicStatsString(modules);
        string DamagePercentagestring = "DesolatorOnHit:" + DamagePercentage.ToString();
        string durationstring = "Duration:" + Duration.ToString();
        string levelupstring = null;
        string levelupDesc = string.Empty;
        int levelsToLevelUp = 0;
        float actualDPSPercentage = DamagePercentage;
        Action<TowerBase, ITarget, float> onKillEffects = OnKillModule.SumEffects(modules);
        for (int i = 0; i < modules.Length; i++)
        {
            // The first module of this type is the one being computed and is skipped; any later
            // copy falls through and stacks below at SelfStackPercent.
            if (!isSelfFound && modules[i].GetType() == this.GetType())
            {
                isSelfFound = true;
                continue;
            }
            ModulePrototype mode = modules[i];
            if (modules[i] is Mirror)
            {
                int mirrorValue = (modules[i] as Mirror).GetMirrorValue(modules, i);
                if (mirrorValue != -1)
                {
                    mode = modules[mirrorValue];
                }
            }
            if (mode is DamageHeatUp)
            {
                // The description names modules[i]'s type, so a Mirror shows as Mirror even though
                // the value comes from the module it mirrors.
                DamagePercentagestring += ":" + DamageHeatUpBonus[mode.level - 1].ToString() + "|" + modules[i].GetType();
                actualDPSPercentage += DamageHeatUpBonus[mode.level - 1];
                modRelationships.Add(new MTrine<Type, Type, bool>(GetType(), typeof(DamageHeatUp), true));
            }
            if (mode is DamageUp)
            {
                DamagePercentagestring += ":" + DamageUpBonus[mode.level - 1].ToString()+"|"+ modules[i].GetType();
                actualDPSPercentage += DamageUpBonus[mode.level - 1];
                modRelationships.Add(new MTrine<Type, Type, bool>(GetType(), typeof(DamageUp), true));
            }
            if (mode is DesolatorOnHit)
            {
                // Example: a second copy with DamagePercentage 0.1 and SelfStackPercent 0.5 adds
                // 0.05.
                DamagePercentagestring += ":" + ((mode as DesolatorOnHit).DamagePercentage * SelfStackPercent).ToString() + "|" + modules[i].GetType();
                actualDPSPercentage += (mode as DesolatorOnHit).DamagePercentage * SelfStackPercent;
                modRelationships.Add(new MTrine<Type, Type, bool>(mode.GetType(), typeof(DesolatorOnHit), false));
            }
            LevelUp.MakeDescStringForMe(mode, ref levelsToLevelUp, ref levelupDesc);
        }
        if (levelsToLevelUp > 1)
        {
            levelupDesc += ":x" + levelsToLevelUp;
        }
        desc[0] += DamagePercentagestring + "\n" + durationstring + "\n" + levelupDesc + "\n" + levelupstring + "\n" + GetCostString(modules);
        System.Action<TowerBase, ITarget, float> towerDMGBuff = delegate (TowerBase towerBase, ITarget target, float modifier)
        {
            // Duration is not raised by stacked copies; only the hit's modifier scales it. When
            // AddBuff returns null, nothing below runs.
            Buff buff = Buff.AddBuff(target, towerBase, this.GetType(), Duration * modifier, 0, BuffTag.None, false, false);
            if (buff != null)
            {
                // The percentage is applied as armor points times 100, so a total of 0.15 takes 15
                // armor. The end handler adds back exactly that captured amount.
                target.Armor -= 100f*actualDPSPercentage;
                EffectsVisualManager.Link.AddDesol(target);
                buff.OnEnd += delegate
                {
                    EffectsVisualManager.Link.RemoveDesol(target);
                    target.Armor += 100f * actualDPSPercentage;
                };
            }
        };
        return towerDMGBuff;
    }
}
