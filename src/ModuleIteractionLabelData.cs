/*
 * Renders one module stat line in a row of NGUI labels. Init strips spaces and splits the line on
 * ':' into a key, a main value and optional "number|sprite" pairs. It writes the localized key and
 * the colored main value into the description label. A coroutine then fills one count label and
 * one background sprite per pair, one pair per frame. IsFree tells the window whether the row may
 * be handed out again, and Init clears it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public class ModuleIteractionLabelData : MonoBehaviour
{
    [SerializeField] private UILabel DescritpionLabel;
    [SerializeField] private List<UILabel> countsLabel;
    [SerializeField] private List<UISprite> bgSprite;

    /// <summary>
    /// These are NGUI inline color tags used to tint values by sign.
    /// </summary>
    private const string greenString = "[55ff55]";
    private const string finishString = "[-]";
    private const string redString = "[ff5555]";

    private double value;
    private string[] dopData;
    /// <summary>
    /// Matches plain decimals written with the device's decimal separator, the one the stats are
    /// written and read with, such as "-0.5" or "15" where it is a dot; there "0,03" fails, so
    /// values with the other separator are shown as raw text.
    /// </summary>
    private static string decimalRegEx
    {
        // The fraction must end in a nonzero digit, so "1.50" and "+5" also fall through to raw
        // text.
        get { return @"-?(([1-9]\d*)|0)(" + Regex.Escape(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator) + @"0*[1-9](0*[1-9])*)?"; }
    }
    public bool IsFree = true;

    private void HideAll()
    {
        foreach (var label in countsLabel)
        {
            label.gameObject.SetActive(false);
        }

        foreach (var sp in bgSprite)
        {
            sp.gameObject.SetActive(false);
        }

        DescritpionLabel.text = string.Empty;
    }

    /// <summary>
    /// Values for these keys are fractions shown as percentages: they are multiplied by 100 and
    /// given a '%' sign, so 0.5 becomes 50%.
    /// </summary>
    private bool isPercent(string key)
    {
        switch (key)
        {
            case "DamagePercentage":
            case "CreationChance":
            case "DamageIncrease":
            case "RangeIncrease":
            case "AddOnCost":
            case "DamagePassed":
            case "DesolatorOnHit":
            case "sellPersent":
            case "DamagePercentBonusPerStack":
            case "DamageFromEnergyPercentage":
            case "TowerAtkSpeedBonus":
            case "SlowPercentage":
            case "DamagePercentBonusPerBuff":
            case "DisableChance":
            case "EnergyIncrease":
            case "BasePercent":
            case "TowerRangeBonus":
            case "LivesPerKill":
            case "CritChance":
            case "DamageMultiplier":
            case "CostDecreasePercentage":
            case "AOEPercentIncrease":
            case "EnergyOnKillBonus":
            case "AttackSpeedUp":
            case "AttackSpeedIncrease":
            case "TowerDamageBonus":
            case "RangePercentBonusPerBuff":
            case "stats":
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// For these keys a positive value is bad, so their sign coloring is swapped.
    /// </summary>
    private bool isInvert(string key)
    {
        switch (key)
        {
            case "AddOnCost":
            case "DamageCost":
                return true;
            default:
                return false;
        }
    }

    public void Init(string dataTmp)
    {
        IsFree = false;
        dataTmp = dataTmp.Replace(" ", string.Empty);
        HideAll();

        gameObject.SetActive(true);
        // When every ':' is paired with a '|', the line has no main value, so ":0" is inserted
        // before the first ':'. For example, "Key:0.3|A:0.5|B" becomes "Key:0:0.3|A:0.5|B", which
        // splits into the key, 0 and two pairs.
        if (dataTmp.Count(f2 => f2 == ':') == dataTmp.Count(f1 => f1 == '|') && dataTmp.Contains("|"))
        {
            dataTmp = dataTmp.Insert(dataTmp.IndexOf(":"), ":0");
        }

        var data = dataTmp.Split(new[] { ":" }, System.StringSplitOptions.RemoveEmptyEntries);
        // Turns ["|LevelUp|LevelUp", "5"] into ["|LevelUp|LevelUp", "0", "5|LevelUp"], moving the
        // value into a pair.
        if (data.Length == 2 && data[0] == "|LevelUp|LevelUp")
        {
            var l = new List<string>(data);
            l.Insert(1, "0");
            l[2] += "|LevelUp";
            data = l.ToArray();
        }

        if (data.Length > 0)
        {
            // A line with only a key is tinted red for NotWorking and green otherwise. Longer
            // lines take their color from the value.
            DescritpionLabel.text = (data.Length == 1 ? (data[0] == "NotWorking" ? redString : greenString) : string.Empty) + I2.Loc.ScriptLocalization.Get("modules/" + data[0]);
        }

        if (data.Length > 1)
        {
            if (Regex.IsMatch(data[1], "^" + decimalRegEx + "$"))
            {
                value = System.Convert.ToDouble(data[1]);

                if (isPercent(data[0]))
                {
                    value *= 100;
                }

                bool isPositive = value >= 0;
                if (isInvert(data[0]))
                {
                    isPositive = !isPositive;
                }

                // A zero main value is hidden when pairs follow, which covers the inserted 0. With
                // exactly two parts, a zero is still shown.
                if (value != 0 || data.Length == 2)
                {
                    DescritpionLabel.text += ": " + (isPositive ? greenString : redString) + value + (isPercent(data[0]) ? "%" : " ");
                }
            }
            else
            {
                // Values the pattern rejects are shown as raw green text.
                DescritpionLabel.text += ": " + greenString + data[1];
            }
        }
        
        if (data.Length > 2)
        {
            StartCoroutine(InitCorotine(data));
        }
    }

    /// <summary>
    /// Stops at the first part that has no free label and sprite slot, has no '|', or does not
    /// split into exactly two non-empty pieces. All later parts are dropped.
    /// </summary>
    System.Collections.IEnumerator InitCorotine(string[] data)
    {
        for (int i = 2; i < data.Length; i++)
        {
            if (i - 2 >= System.Math.Min(countsLabel.Count, bgSprite.Count))
            {
                break;
            }

            if (!data[i].Contains("|"))
            {
                break;
            }

            dopData = data[i].Split(new[] { "|" }, System.StringSplitOptions.RemoveEmptyEntries);
            if (dopData.Length != 2)
            {
                break;
            }
            
            try
            {
                // The percent rule uses the key of the whole line, so "0.5|A" under
                // DamagePercentage shows "+50%" on sprite A.
                value = double.Parse(dopData[0], System.Globalization.NumberStyles.Float);
                if (isPercent(data[0]))
                {
                    value *= 100;
                }

                countsLabel[i - 2].text = (value >= 0 ? "[55ff55]+" : redString) + value + (isPercent(data[0]) ? "%" : " ");
                bgSprite[i - 2].spriteName = dopData[1];
                countsLabel[i - 2].gameObject.SetActive(true);
                bgSprite[i - 2].gameObject.SetActive(true);
            }
            catch 
            {
                // A number that fails to parse is still shown, as raw text beside its sprite.
                countsLabel[i - 2].text = ": " + greenString + dopData[0];
                bgSprite[i - 2].spriteName = dopData[1];
                countsLabel[i - 2].gameObject.SetActive(true);
                bgSprite[i - 2].gameObject.SetActive(true);
            }
            yield return null;
        }
    }

    /// <summary>
    /// Appends "1" to each count label, one label per second, and logs each step for the row named
    /// modDataLabels_1.
    /// </summary>
    System.Collections.IEnumerator UpdateAnchorsCorotine()
    {
        foreach (var label in countsLabel)
        {
            if (name == "modDataLabels_1")
            {
                Debug.Log(name + " " + label.name + " is updating...");
            }
            label.text += "1";
            yield return new WaitForSeconds(1);
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
    
}
