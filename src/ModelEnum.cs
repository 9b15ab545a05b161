/// <summary>
/// Enemy model; BattleEmulation picks the wave speciality from it.
/// </summary>
public enum ModelEnum
{
    LaserResist,
    Paladin,
    RocketDisabler,
    TowerOnKillDisabler
}
