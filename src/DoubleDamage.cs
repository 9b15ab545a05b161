/*
 * Runs the player's active skill from SkillStaticData when its button is used. Start reads the
 * skill type, duration and factor, and picks the matching button sprites. Activate drains the
 * button fill over the duration and then applies one of three effects: extra damage on every tower
 * under "UnitsMap", a timed energy factor, or a stun with damage over time on each unit's target.
 * The tower and target effects are tied to a Buff and undone in its OnEnd handler. Last, the
 * background slides right by its own width.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Collections;
using DamageNumbersPro;
using DG.Tweening;

public class DoubleDamage : MonoBehaviour {

    public GameObject UnitsMap;
    float Duration;
    float Factor;

    [SerializeField]
    UITexture bg;
    [SerializeField]
    UISprite button;
    [SerializeField]
    UISprite buttonBack;

    SkillType type;

    void Start () {
        // UnitsMap is looked up by name once. A skill type not in the switch leaves the sprites
        // unchanged.
        UnitsMap = GameObject.Find("UnitsMap");
        type = SkillStaticData.GetActivSkill();
        Duration = SkillStaticData.Duration(type);
        Factor = SkillStaticData.Factor(type);
        switch (type) {
            case SkillType.DubleDame: button.spriteName = "gs_double_damage_button"; buttonBack.spriteName = "gs_double_damage_button_gray"; break;
            case SkillType.Energy: button.spriteName = "gs_double_energy_button"; buttonBack.spriteName = "gs_double_energy_button_gray"; break;
            case SkillType.Stun: button.spriteName = "gs_stun_button"; buttonBack.spriteName = "gs_stun_button_gray"; break;
            default:break;
        }
    }

    public void Activate()
    {
        Sequence mySequence = DOTween.Sequence();
        // The fill tweens from its current value to 0 over Duration. Appending queues the
        // background slide after the fill.
        mySequence.Append(DOTween.To(() => button.fillAmount, x => button.fillAmount = x, 0, Duration));

        switch(type)
        {
            case SkillType.DubleDame:
                var towers = UnitsMap.GetComponentsInChildren<TowerBase>();
                foreach (var tb in towers)
                {
                    // A tower gets the bonus only when AddBuff returns a buff; otherwise it is
                    // skipped.
                    Buff mBuff = Buff.AddBuff(tb, tb, GetType(), Duration, 1, BuffTag.None, false, false);
                    if (mBuff != null)
                    {
                        // The bonus is fixed from base damage at activation. For example, base 20
                        // with factor 1 gives +20 on the first attacker, and the level-up handler
                        // adds that same amount again on each level-up while the buff lasts.
                        float DamageBonus = tb.BaseDamage * Factor;
                        tb.MyAttackers[0].Damage += DamageBonus;

                        Action<TowerBase> del = (TowerBase _) =>
                        {
                            tb.MyAttackers[0].Damage += DamageBonus;
                        };

                        tb.OnLevelUpEvent += del;

                        mBuff.OnEnd += () =>
                        {
                            tb.MyAttackers[0].Damage -= DamageBonus;
                            tb.OnLevelUpEvent -= del;
                        };
                    }

                }
                break;
            case SkillType.Energy:
                StartCoroutine(EnergyCoroutine(Duration));
                break;
            case SkillType.Stun:
                var units = UnitsMap.GetComponentsInChildren<UnitBase>();
                foreach (var ub in units)
                {
                    // The buff goes on each unit's myTarget with no source object, and the visuals
                    // are attached to that same target.
                    Buff mBuff = Buff.AddBuff(ub.myTarget, null, GetType(), Duration, 1, BuffTag.None, false, false);
                    if (mBuff !=null)
                    {

                        EffectsVisualManager.Link.AddBurn(ub.myTarget);
                        EffectsVisualManager.Link.AddStunVisual(ub.myTarget);

                        mBuff.OnFixedTimeUpdate += () => {
                            // Damage per fixed step is MaxHP × Factor × fixedDeltaTime, so per
                            // second it is MaxHP × Factor. For example, MaxHP 200 and factor 0.05
                            // give 10 per second.
                            mBuff.MyBase.TakeDamage(ub.MaxHP * Factor*Time.fixedDeltaTime, DamageType.FIX_DAMAGE);
                        };
                        
                        // Speed is multiplied here and divided back in OnEnd, so the restore
                        // assumes SlowPercentage is nonzero.
                        mBuff.MyMovement.MoveSpeed *= StunOnHit.SlowPercentage;
                        mBuff.OnEnd += () => {
                            mBuff.MyMovement.MoveSpeed /= StunOnHit.SlowPercentage;

                            EffectsVisualManager.Link.RemoveBurn(ub.myTarget);
                            EffectsVisualManager.Link.RemoveStunVisual(ub.myTarget);
                        };
                    }
                   

                }
                break;
            default:break;
        }

        // The slide target is taken from the background's position at the moment Activate runs.
        mySequence.Append(DOTween.To(() => bg.transform.localPosition, x => bg.transform.localPosition = x, new Vector3(bg.transform.localPosition.x + bg.width, bg.transform.localPosition.y, bg.transform.localPosition.z), 1));
    }

    IEnumerator EnergyCoroutine(float Duration)
    {
        // EnergyGenerator applies this factor to energy that arrives through its factor-scaled
        // AddEnergy path. The reset to 1 restores plain amounts after Duration seconds.
        Messenger<float>.Broadcast("SetEnergyFactor", Factor);
       yield return new WaitForSeconds(Duration);
       Messenger<float>.Broadcast("SetEnergyFactor", 1);
    }
}
