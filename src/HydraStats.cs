using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "NewUnit Hydra", menuName = "HydraStats")]
public class HydraStats : UnitStats
{
    /// <summary>
    /// Units listed here are spawned when this unit dies.
    /// </summary>
    public List<UnitStats> childs = new List<UnitStats>();  // дочерние UnitStats, мы получаем их более примитивную модель как спавн при смерти

    public HydraStats()
    {
    }

    // Сеттер для статов
    public void SetStats(float MoveSpeed, float MaxHp, int Energy, ModelEnum model, Element MyElement, ArmorType UnitArmorType, float MaxShield, List<UnitStats> childs)
    {
        SetStats(MoveSpeed, MaxHp, Energy, model, MyElement, UnitArmorType, MaxShield);
        // Copies the list so later edits to the caller's list do not change this asset's child
        // spawns.
        this.childs = new List<UnitStats>(childs);
    }
}
