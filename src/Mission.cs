/*
 * Per-mission settings asset: level, gold and crystal rewards, starting energy, soul count,
 * difficulty and gold factors, plus separate challenge-mode energy and souls.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "Mission_", menuName = "Create Mission", order = 4)]
public class Mission : ScriptableObject {

    public bool HaveChalange;
    
    public string LevelName = string.Empty;
    public int Level = 1;
    public int Gold = 100;
    public int CrystalPerStar = 10;
    public int StartEnergy = 90;
    public int CountSoul = 10;
    public float DifficultyFactor = 2.0f;
    public float GoldFactor = 2.0f;

    public int StartEnergyChallenge = 100;
    public int CountSoulChallenge = 10;

}
