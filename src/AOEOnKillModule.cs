/*
 * Base for modules that act in an area around a killed target. SumEffects combines the tower's
 * modules into one delegate. It adds each distinct AOEOnKillModule type's effect once, plus
 * per-unit hooks from other modules, and sets one shared radius. When invoked with the killed
 * target, the delegate shows a visual, finds colliders in that radius and runs every collected
 * effect on each living target found.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class AOEOnKillModule : ModulePrototype
{        
    [SerializeField]
    public const float PercentDamageModifier = 1;
    [SerializeField]
    public const float InfestModifier = 1;
    [SerializeField]
    public const float FearModifier = 1;
    [SerializeField]
    public const float SlowOnHitModifier = 1;
    [SerializeField]
    public const float StunOnModifier = 1;
    [SerializeField]
    public const float KnockBackOnHitModifier = 1;
    /// <summary>
    /// Base radius. SumEffects uses the largest AOE among these modules, not a sum.
    /// </summary>
    [Tooltip("Область действия модуля")]
    public float AOE;

    public abstract Action<TowerBase, ITarget, ITarget, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships);
    /// <summary>
    /// Indexed by AOEUp level - 1, so AOEUp levels 1 to 9 are covered.
    /// </summary>
    public static readonly float[] AOEUpBonus = new float[] { 1.6f, 1.8f, 2, 2.2f, 2.4f, 2.6f, 2.8f, 3, 3.2f };

    //SUMM FUNСTION

    public static System.Action<TowerBase, ITarget, float, float> SumEffects(ModulePrototype[] modules)
    {
        // Tracks whether any area module exists. Without one, the hooks gathered below are
        // discarded and null is returned.
        bool onKill = false;
        // Starts at -1 so Mathf.Max takes the first real AOE. Example: modules with AOE 3 and 5
        // give 5.
        float finalAOE = -1;
        System.Action<TowerBase, ITarget, ITarget, float> OnKill = null;
        System.Collections.Generic.List<Type> OnKillslist = new System.Collections.Generic.List<Type>();
        List<MTrine<Type, Type, bool>> temp1;
        foreach (ModulePrototype module in modules)
        {
            if (module is AOEOnKillModule)
            {
                onKill = true;
                // Duplicate types are skipped here because each type's CalculateEffects already
                // folds its own extra copies in.
                if (OnKillslist.Contains(module.GetType()))
                    continue;
                finalAOE = Mathf.Max(finalAOE, (module as AOEOnKillModule).AOE);
                OnKill += (module as AOEOnKillModule).CalculateEffects(modules, out var temp, out temp1);
                OnKillslist.Add(module.GetType());
            }
            // These hooks are added once per module instance, not per type. Each call rebuilds the
            // module's effect through CalculateEffects and then applies it to the unit in range.
            if (module is PercentDamage)
                OnKill += (myTB, myKilledT, myT, myModifier) => (module as PercentDamage).CalculateEffects(modules, out var temp, out temp1)(myTB, myT, 0, myModifier * PercentDamageModifier);
            if (module is Infest)
                OnKill += (myTB, myKilledT, myT, myModifier) => (module as Infest).CalculateEffects(modules, out var temp, out var tempDop)(myTB, myT, myModifier * InfestModifier);
            if (module is Fear)
                OnKill += (myTB, myKilledT, myT, myModifier) => (module as Fear).CalculateEffects(modules, out var temp, out var tempDop)(myTB, myT, myModifier * FearModifier);
        }
        // This second pass runs after OnKillslist is complete. An on-hit module is attached only
        // when its AOE counterpart type is absent, since that counterpart already takes the on-hit
        // module as a bonus.
        foreach (ModulePrototype module in modules)
        {
            if (module is SlowOnHit && !OnKillslist.Contains(typeof(AOESlowOnKill)))
                OnKill += (myTB, myKilledT, myT, myModifier) => (module as SlowOnHit).CalculateEffects(modules, out var temp, out var tempDop)(myTB, myT, myModifier * SlowOnHitModifier);
            if (module is StunOnHit && !OnKillslist.Contains(typeof(AOEStunOnKill)))
                OnKill += (myTB, myKilledT, myT, myModifier) => (module as StunOnHit).CalculateEffects(modules, out var temp, out var tempDop)(myTB, myT, myModifier * StunOnModifier);
            if (module is KnockBackOnHit && !OnKillslist.Contains(typeof(AOEKnockBackOnKill)))
                OnKill += (myTB, myKilledT, myT, myModifier) => (module as KnockBackOnHit).CalculateEffects(modules, out var temp, out temp1)(myTB, myT, 0, myModifier * KnockBackOnHitModifier);
            // Each AOEUp copy adds its bonus to the chosen radius. Example: 5 plus level 2's 1.8
            // gives 6.8.
            if (module is AOEUp)
                finalAOE += AOEUpBonus[module.level - 1];
        }
        // A tower with no area module yields null, so callers must check the result.
        if (OnKill == null || !onKill)
            return null;

        // modifier1 scales only the radius; modifier2 is the strength passed to every effect.
        // Example: radius 6.8 with modifier1 0.5 gives 3.4.
        return (tB, kT, modifier1, modifier2) =>
        {
            if (EffectsVisualManager.Link != null)
                EffectsVisualManager.Link.ShowEffect(kT.GlobalPosition, EffectType.AOEOnKill, tB.MyElement, tB.MyModes, finalAOE * modifier1);

            // Trigger colliders are ignored, so only solid colliders on the given layer mask are
            // gathered.
            Collider[] myColliders = Physics.OverlapSphere(kT.GlobalPosition, finalAOE * modifier1, 512, QueryTriggerInteraction.Ignore);
            foreach (var collider in myColliders)
            {
                var target = collider.GetComponent<ITarget>();
                // Colliders without an ITarget, and targets already at zero HP or below, are
                // skipped.
                if (target != null && target.HP > 0)
                    OnKill(tB, kT, target, modifier2);
            }
        };
    }
}
