using UnityEngine;

/// <summary>
/// Stats of one enemy kind: wave lists hold these assets, UnitBase.Init reads them, and
/// InfinitySpawnManager fills a runtime instance through SetStats.
/// </summary>
[CreateAssetMenu(fileName = "NewUnit", menuName = "UnitStats")]
public class UnitStats : ScriptableObject
{
    public float MoveSpeed;
    public float MaxHp;
    /// <summary>
    /// Energy the player gets for killing the unit.
    /// </summary>
    public int Energy;
    public ModelEnum model;
    public Element MyElement;
    public ArmorType UnitArmorType;
    public float MaxShield;

    // Сеттер для статов
    public void SetStats(float MoveSpeed, float MaxHp, int Energy, ModelEnum model, Element MyElement, ArmorType UnitArmorType, float MaxShield)
    {
        this.MoveSpeed = MoveSpeed;
        this.MaxHp = MaxHp;
        this.Energy = Energy;
        this.model = model;
        this.MyElement = MyElement;
        this.UnitArmorType = UnitArmorType;
        this.MaxShield = MaxShield;
    }
}
