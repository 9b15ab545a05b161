/*
 * Per-element asset with stat bonuses and an incoming-damage multiplier table, plus static helpers
 * that find the asset for an element type and pair opposing elements.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[CreateAssetMenu(fileName = "NewElement",
    menuName = "Create Element",
    order = 3)]
public class Element : ScriptableObject {

    private static Dictionary<ElementType, Element> _allElements;

    public ElementType EType;
    public float DamageBonus;
    public float AtkSpeedBonus;
    public float[] DamageK;
    public float RangeBonus;
    public float AOEBonus;
    public float CostBonus;

    public static Element GetElement(ElementType type)
    {
        // The cache is built once, on first use, from all loaded Element assets, keeping the first
        // asset found for each enum value; a type with no asset throws on lookup.
        if (_allElements == null)
        {
            var tmp = Resources.FindObjectsOfTypeAll<Element>();
            _allElements = new Dictionary<ElementType, Element>();
            foreach (ElementType et in System.Enum.GetValues(typeof(ElementType)))
                foreach (Element e in tmp)
                    if (e.EType == et)
                    {
                        _allElements.Add(et, e); break;
                    }
        }
        return _allElements[type];
    }

    public float CalculateIncomingDamage(float damage, ElementType atkElement)
    {
        // DamageK is indexed by the attacker's element as an int, e.g. a multiplier of 1.5 turns
        // 100 into 150.
        return damage * DamageK[(int)atkElement];
    }

    public static ElementType GetOppositeElement(ElementType et)
    {
        // Air pairs with Earth and Fire with Water; None and unlisted values map to None.
        switch (et)
        {
            case ElementType.Air: return ElementType.Earth;
            case ElementType.Earth: return ElementType.Air;
            case ElementType.Fire: return ElementType.Water;
            case ElementType.Water: return ElementType.Fire;
            case ElementType.None: return ElementType.None;
            default: return ElementType.None;
        }
    }
}
