/*
 * Asset holding flat damage, attack speed and range bonus values; it has no logic.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "DropAreaBonus", menuName = "DropAreaBonus")]
public class DropAreaBonus : ScriptableObject {

    public float DamageBonus;
    public float AtkSpeedBonus;
    public float RangeBonus;
}
