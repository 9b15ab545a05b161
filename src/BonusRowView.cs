/*
 * Fills one row of a bonus table. The row shows an icon and an absolute/percent marker chosen by
 * the bonus key, a current value, and optionally the change to the next level. Both Set overloads
 * call SetIcon first, then lay out the labels. Sizes and positions are hard-coded per key, so each
 * icon fits the same row slot.
 */
using UnityEngine;

public class BonusRowView : MonoBehaviour {

    /// <summary>
    /// Holds the bonus-type sprite. SetIcon changes its sprite, size and local position together.
    /// </summary>
    public  UISprite Icon;
    /// <summary>
    /// The current value label. Its width and alignment change depending on which Set overload is
    /// used.
    /// </summary>
    public UILabel CurrentNum;
    /// <summary>
    /// Shows the signed difference to the next level, or is empty in the single-value layout.
    /// </summary>
    public UILabel NextLevelNum;
    /// <summary>
    /// Shows "absolut_ico" or "percent_ico", which tells whether the bonus is a flat amount or a
    /// percentage.
    /// </summary>
    [SerializeField]
    UISprite persent;

    /// <summary>
    /// Two-value layout: the current value is right-aligned in a 129-wide label, leaving room for
    /// the next-level column.
    /// </summary>
    public void Set(string key,float value1,float value2)
    {
        SetIcon(key);
        CurrentNum.width = 129;
        CurrentNum.alignment = NGUIText.Alignment.Right;
        CurrentNum.text = value1.ToString();

        // Shows the difference, not value2 itself. A non-negative difference gets an explicit "+":
        // 5 and 7.5 give "+2.5", 5 and 5 give "+0", and 8 and 6 give "-2", since ToString adds its
        // own minus sign.
        NextLevelNum.text = (value2 - value1) >= 0 ? "+" + (value2 - value1) : (value2 - value1).ToString();
    }
    /// <summary>
    /// Single-value layout: the label is widened to 258, twice the two-value width, and centred.
    /// The next-level text is cleared, so a reused row keeps no stale difference.
    /// </summary>
    public void Set(string key, float value)
    {
        SetIcon(key);
        CurrentNum.width = 258;
        CurrentNum.alignment = NGUIText.Alignment.Center;
        CurrentNum.text = value.ToString();
        NextLevelNum.text = string.Empty;
    }

    /// <summary>
    /// Keys come in pairs, a flat variant and a "Percent..." variant. Both members of a pair use
    /// the same icon sprite, size and position, and differ only in the marker sprite. Keys must
    /// match exactly, including "PersentMoveSpeedBonus". An unknown key falls to default and
    /// changes nothing, so the row keeps whatever icon an earlier call set.
    /// </summary>
    private void SetIcon(string key)
    {
        switch (key)
        {
            // Both coal-income keys use a 48×49 income icon at x -149, y 2.
            case "CoalPerSecondAbsoluteBonus":
                persent.spriteName = "absolut_ico";
                Icon.spriteName = "bonus_income_ico";
                Icon.width = 48;
                Icon.height = 49;
                Icon.gameObject.transform.localPosition = new Vector3(-149, 2, 0);

                break;
            case "CoalPerSecondPercentBonus":
                persent.spriteName = "percent_ico";
                Icon.spriteName = "bonus_income_ico";
                Icon.width = 48;
                Icon.height = 49;
                Icon.gameObject.transform.localPosition = new Vector3(-149, 2, 0);

                break;
            // The starting-coal pair uses the same 48×49 size and position as income, with a
            // different sprite.
            case "StartingCoalAbsoluteBonus":
                persent.spriteName = "absolut_ico";
                Icon.spriteName = "bonus_coal_ico";
                Icon.width = 48;
                Icon.height = 49;
                Icon.gameObject.transform.localPosition = new Vector3(-149, 2, 0);

                break;
            case "StartingCoalPercentBonus":
                persent.spriteName = "percent_ico";
                Icon.spriteName = "bonus_coal_ico";
                Icon.width = 48;
                Icon.height = 49;
                Icon.gameObject.transform.localPosition = new Vector3(-149, 2, 0);
                break;
            // The lifetime icon is slightly larger, 50×51, and sits 1 unit lower at y -1.
            case "TimeMaxBonus":
                persent.spriteName = "absolut_ico";
                Icon.spriteName = "bonus_lifetime_ico";
                Icon.width = 50;
                Icon.height = 51;
                Icon.gameObject.transform.localPosition = new Vector3(-149, -1, 0);
                break;
            case "PercentTimeMaxBonus":
                persent.spriteName = "percent_ico";
                Icon.spriteName = "bonus_lifetime_ico";
                Icon.width = 50;
                Icon.height = 51;
                Icon.gameObject.transform.localPosition = new Vector3(-149, -1, 0);
                break;
            // The view icon is wide and short, 47×34, and moved right to x -146 to stay centred in
            // the slot.
            case "RangeOfViewBonus":
                persent.spriteName = "absolut_ico";
                Icon.spriteName = "bonus_view_ico";
                Icon.width = 47;
                Icon.height = 34;
                Icon.gameObject.transform.localPosition = new Vector3(-146, -1, 0);
                break;
            case "PercentRangeOfViewBonus":
                persent.spriteName = "percent_ico";
                Icon.spriteName = "bonus_view_ico";
                Icon.width = 47;
                Icon.height = 34;
                Icon.gameObject.transform.localPosition = new Vector3(-146, -1, 0);
                break;
            // The attack-speed icon is 50×51 and is the furthest left, at x -150.
            case "AttackSpeedBonus":
                persent.spriteName = "absolut_ico";
                Icon.spriteName = "bonus_attackspeed_ico";
                Icon.width = 50;
                Icon.height = 51;
                Icon.gameObject.transform.localPosition = new Vector3(-150, 2, 0);
                break;
            case "PercentAttackSpeedBonus":
                persent.spriteName = "percent_ico";
                Icon.spriteName = "bonus_attackspeed_ico";
                Icon.width = 50;
                Icon.height = 51;
                Icon.gameObject.transform.localPosition = new Vector3(-150, 2, 0);
                break;
            // The range icon is very flat, 54×22, so it is placed at y 0.
            case "RangeOfAttackBonus":
                persent.spriteName = "absolut_ico";
                Icon.spriteName = "bonus_range_ico";
                Icon.width = 54;
                Icon.height = 22;
                Icon.gameObject.transform.localPosition = new Vector3(-149, 0, 0);
                break;
            case "PercentRangeOfAttackBonus":
                persent.spriteName = "percent_ico";
                Icon.spriteName = "bonus_range_ico";
                Icon.width = 54;
                Icon.height = 22;
                Icon.gameObject.transform.localPosition = new Vector3(-149, 0, 0);
                break;
            // The damage icon is 46×43 at x -149, y 0.
            case "DamageBonus":
                persent.spriteName = "absolut_ico";
                Icon.spriteName = "bonus_damage_ico";
                Icon.width = 46;
                Icon.height = 43;
                Icon.gameObject.transform.localPosition = new Vector3(-149, 0, 0);
                break;
            case "PercentDamageBonus":
                persent.spriteName = "percent_ico";
                Icon.spriteName = "bonus_damage_ico";
                Icon.width = 46;
                Icon.height = 43;
                Icon.gameObject.transform.localPosition = new Vector3(-149, 0, 0);
                break;
            // The crit-chance and crit-multiplier pairs share 48×49 at x -148, y -2, but use
            // different sprites.
            case "CritChanceBonus":
                persent.spriteName = "absolut_ico";
                Icon.spriteName = "bonus_critchance_ico";
                Icon.width = 48;
                Icon.height = 49;
                Icon.gameObject.transform.localPosition = new Vector3(-148, -2, 0);
                break;
            case "PercentCritChanceBonus":
                persent.spriteName = "percent_ico";
                Icon.spriteName = "bonus_critchance_ico";
                Icon.width = 48;
                Icon.height = 49;
                Icon.gameObject.transform.localPosition = new Vector3(-148, -2, 0);
                break;
            case "CritMultiplierBonus":
                persent.spriteName = "absolut_ico";
                Icon.spriteName = "bonus_crit_ico";
                Icon.width = 48;
                Icon.height = 49;
                Icon.gameObject.transform.localPosition = new Vector3(-148, -2, 0);
                break;
            case "PercentCritMultiplierBonus":
                persent.spriteName = "percent_ico";
                Icon.spriteName = "bonus_crit_ico";
                Icon.width = 48;
                Icon.height = 49;
                Icon.gameObject.transform.localPosition = new Vector3(-148, -2, 0);
                break;
            // The move-speed icon is 45×46 at x -148, y -1. Its percent key is spelled
            // "Persent...".
            case "MoveSpeedBonus":
                persent.spriteName = "absolut_ico";
                Icon.spriteName = "bonus_speed_ico";
                Icon.width = 45;
                Icon.height = 46;
                Icon.gameObject.transform.localPosition = new Vector3(-148, -1, 0);
                break;
            case "PersentMoveSpeedBonus":
                persent.spriteName = "percent_ico";
                Icon.spriteName = "bonus_speed_ico";
                Icon.width = 45;
                Icon.height = 46;
                Icon.gameObject.transform.localPosition = new Vector3(-148, -1, 0);
                break;
            // The armor icon is narrow, 40×49, at x -148, y -2.
            case "ArmorBonus":
                persent.spriteName = "absolut_ico";
                Icon.spriteName = "bonus_armor_ico";
                Icon.width = 40;
                Icon.height = 49;
                Icon.gameObject.transform.localPosition = new Vector3(-148,-2,0);
                break;
            case "PercentArmorBonus":
                persent.spriteName = "percent_ico";
                Icon.spriteName = "bonus_armor_ico";
                Icon.width = 40;
                Icon.height = 49;
                Icon.gameObject.transform.localPosition = new Vector3(-148, -2, 0);
                break;
            // The HP icon is square, 51×51, at x -148, y 0.
            case "HPBonus":
                persent.spriteName = "absolut_ico";
                Icon.spriteName = "bonus_hp_ico";
                Icon.width = 51;
                Icon.height = 51;
                Icon.gameObject.transform.localPosition = new Vector3(-148, 0, 0);
                break;
            case "PercentHPBonus":
                persent.spriteName = "percent_ico";
                Icon.spriteName = "bonus_hp_ico";
                Icon.width = 51;
                Icon.height = 51;
                Icon.gameObject.transform.localPosition = new Vector3(-148, 0, 0);
                break;
            // Evasion has a single key, and that key uses the percent marker. No flat evasion
            // variant exists here.
            case "EvasionChanceBonus":
                persent.spriteName = "percent_ico";
                Icon.spriteName = "bonus_evasion_ico";
                Icon.width = 54;
                Icon.height = 45;
                Icon.gameObject.transform.localPosition = new Vector3(-148, 0, 0);
                break;
            default:
                break;
        }
    }
}
