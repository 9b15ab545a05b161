/*
 * Defines a module asset that, on each attack, has a chance to shut a tower down for a time tied
 * to its attack delay. CalculateEffects folds extra SelfDestruct, EnergyOnKill and LivesUpOnKill
 * modules into the damage bonus, the disable duration factor, the energy refund and the extra-soul
 * count, and builds the description. The returned closure hooks the tower's attack event. On a
 * successful roll it grants energy and souls, then adds a control buff that keeps the tower's AI
 * off until the buff ends or the tower levels up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "SelfDestruct_1",
        menuName = "Mode/BaseBonus/SelfDestruct",
        order = 5)]
public class SelfDestruct : BaseBonusModule
{
	[Tooltip("Время на которое отключается вышка как процент от времени перезарядки")]
	public float DisableDurationK;
	[Tooltip("Шанс, что вышка откючится при атаке")]
	public float DisableChance;
	[Tooltip("Рекомендуемый шанс для нулевой эффективности мода")]
	[ReadOnly]
	public float RecomendedChance;
    [Tooltip("Модификатор бонусного эффета от EnergyOnKill")]
    public float[] EnergyOnKillBonus;


    internal override System.Action<TowerBase> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<System.Type, System.Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<System.Type, System.Type, bool>>();
        bool isLastModuleReached = false; //если мы не нашли себя, нам ненужно тепать дальше


        desc = new List<string>();
        // Unlike the other bonus modules here, no basic stats string is added.
        desc.Add("SelfDestruct\n");


        string damageBonusDesc = "TowerDamageBonus:" + TowerDamageBonus;
		string durationDesc = "DisableDurationK:" + DisableDurationK;
		string chanceDesc = "DisableChance:" + DisableChance;
		string energyOnKillDesc = string.Empty;
		string descModifiers = null;
        string levelupDesc = string.Empty;
        int levelsToLevelUp = 0;
        float actualTowerDamageBonus = TowerDamageBonus;
        float actualDisableDurationK = DisableDurationK;




        float ActualEnergyOnKillBonus = 0;
        int LivesUpOnKillCount = 0;

        for (int i = 0; i < modules.Length; i++)
        {
            if (!isLastModuleReached && (modules[i].GetType() == this.GetType()))
            {
                isLastModuleReached = true;
                continue;
            }
            ModulePrototype tempMod = modules[i];
            if (modules[i] is Mirror)
            {
                int index = (modules[i] as Mirror).GetMirrorValue(modules, i);
                if (index != -1)
                    tempMod = modules[index];
            }
            if (tempMod is SelfDestruct)
            {
                damageBonusDesc += ":" + (tempMod as SelfDestruct).TowerDamageBonus + "|" + modules[i].GetType();
                actualTowerDamageBonus += (tempMod as SelfDestruct).TowerDamageBonus;
                // Recomputes the whole disable factor from the summed damage bonus and sets
                // actualDisableDurationK to it. Example: base bonus 0.2, chance 0.5, factor 0.4
                // and a second SelfDestruct of 0.2 give (0.2 + 0.5·0.4·1.4) / (0.5·1.2) = 0.8, an
                // added 0.4.
                float tempDisableDurationBonus = (actualTowerDamageBonus - TowerDamageBonus + DisableChance * DisableDurationK * (1 + actualTowerDamageBonus)) / (DisableChance * (1 + TowerDamageBonus)) - actualDisableDurationK;
                actualDisableDurationK += tempDisableDurationBonus;
                durationDesc += ":" + tempDisableDurationBonus + "|SelfDestruct";
            }
            if (tempMod is EnergyOnKill)
            {
                ActualEnergyOnKillBonus += EnergyOnKillBonus[tempMod.level-1];
                // The label is written only before the first EnergyOnKill value; later ones append
                // ':value|EnergyOnKill'.
                energyOnKillDesc += string.IsNullOrEmpty(energyOnKillDesc) ? "EnergyOnKillBonus:" + EnergyOnKillBonus[tempMod.level - 1] + "|EnergyOnKill" : ":" + EnergyOnKillBonus[tempMod.level - 1] + "|EnergyOnKill";
            }
            if (tempMod is LivesUpOnKill)
            {
                // Each LivesUpOnKill adds one extra-soul broadcast per triggered disable.
                LivesUpOnKillCount++;
                descModifiers += (string.IsNullOrEmpty(descModifiers) ? string.Empty : "\n") + "|SelfDestruct|LivesUpOnKillCount";
            }
            LevelUp.MakeDescStringForMe(tempMod, ref levelsToLevelUp, ref levelupDesc);
        }
        if (levelsToLevelUp > 1) levelupDesc += ":x" + levelsToLevelUp;
        desc[0] += damageBonusDesc + "\n" + durationDesc + "\n" + chanceDesc + "\n" + energyOnKillDesc + "\n" + levelupDesc + "\n" + descModifiers + "\n" + GetCostString(modules);
        return (tB => {

            tB.OnAttackTower += delegate (TowerBase myTB, ITarget myT) {
                // Random.value lies in [0, 1], so a chance of 1 always triggers.
                if (Random.value <= DisableChance)
				{

					#region EnergyOnKill cycle

					// Energy and souls are granted on a successful roll even if AddBuff below
					// returns null.
					if (ActualEnergyOnKillBonus > 0) {
						myTB.Energy += myTB.GetSpendEnergy * ActualEnergyOnKillBonus;
					}

					#endregion

					#region LivesUpOnKill cycle

					for (int i = 0; i < LivesUpOnKillCount; i++) {
						Messenger.Broadcast("add_extra_soul", MessengerMode.DONT_REQUIRE_LISTENER);
					}

                    #endregion

                    // Duration scales with attack delay, e.g. factor 0.8 and delay 1.5 give 1.2
                    // seconds; at most one stack, tagged Control.
                    Buff myBuff = Buff.AddBuff(tB, tB, GetType(), actualDisableDurationK * myTB.MyAttackers[0].AttackDelay, 1, BuffTag.Control, true, false);

                    if (myBuff != null)
                    {
						// The disable effect is drawn from 100 units above the tower, along its up
						// axis, down to its position.
						EffectsVisualManager.Link.ShowShortDisable(tB.GlobalPosition + tB.transform.up * 100f, tB.GlobalPosition);

						tB.MyAI.SetTurnedOn(false);

                        myBuff.OnFixedTimeUpdate += delegate {
                            tB.MyAI.SetTurnedOn(false);
                        };//делаем так, чтобы не успел включится

                        System.Action<TowerBase> levelUp = delegate
                        {
                            Destroy(myBuff);
                        };//делаем так, чтобы не успел включится после левелапа
                        tB.OnLevelUpEvent += levelUp;

                        myBuff.OnEnd += delegate {
                            tB.OnLevelUpEvent -= levelUp;
                            tB.MyAI.SetTurnedOn(true);
                        };
                    }
                    


                }
            };
        });
    }


    IEnumerator DisableForTime(TowerBase tB, float t)
    {
        tB.MyAI.SetTurnedOn(false);
        yield return new WaitForSeconds(t);
        tB.MyAI.SetTurnedOn(true);
    }



    void OnValidate()
	{
		// Skipped at zero to avoid dividing by zero; e.g. bonus 0.2 and factor 0.4 give 0.5.
		if (DisableDurationK != 0)
			RecomendedChance = TowerDamageBonus / DisableDurationK;
	}
}
