/*
 * Fills an element-selection panel from one Element and the four per-element counts, and shows or
 * hides that panel. InitData first resets every count label and border frame, then applies this
 * call's data, so it can run again on the same view without leftovers from an earlier element.
 * Show and Hide switch the GameObject on or off and broadcast window_open with WindowType.ELEMENT
 * and true or false; the broadcast does not require a listener.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

public class SelectElementView : PanelView {

	[SerializeField] private UILabel fireLabelCount;
	[SerializeField] private UILabel airLabelCount;
	[SerializeField] private UILabel waterLabelCount;
	[SerializeField] private UILabel earthLabel;
	[SerializeField] private UILabel noneLabel;
	[SerializeField] private UILabel titleLabel;
	[SerializeField] private UILabel bonusLabel;
	private const string greenString = "[55ff55]";
	private const string finishString = "[-]";
	private const string redString = "[ff5555]";
	[SerializeField] private List<UILabel> valueList = new List<UILabel>();
	/// <summary>
	/// Border frames are reached by fixed slots (fire 2, air 1, water 3, earth 4) and also by
	/// (int)element.EType for the selected element.
	/// </summary>
	[SerializeField] private List<UISprite> borderSpriteList = new List<UISprite>();

	public void InitData(Element element, int fireElementCount, int airElementCount, int waterElementCount, int earthElementCount)
    {
        // All five count labels are re-enabled first because the switch below hides the selected
        // element's label, and an earlier call may have hidden a different one.
        noneLabel.gameObject.SetActive(true);
        fireLabelCount.gameObject.SetActive(true);
        airLabelCount.gameObject.SetActive(true);
        waterLabelCount.gameObject.SetActive(true);
        earthLabel.gameObject.SetActive(true);
		
	    // Frames follow a set order. Every frame starts inactive, elements with a count of zero or
	    // less get the no-select frame, and the selected element's frame is set last, so it wins
	    // even when its count is zero.
	    foreach (var item in borderSpriteList)
	    {
	        item.spriteName = "tuw_element_inactive_frame";
	    }

	    if (fireElementCount <= 0)
	    {
	        borderSpriteList[2].spriteName = "tuw_element_noselect_frame";
	    }

	    if (airElementCount <= 0)
	    {
	        borderSpriteList[1].spriteName = "tuw_element_noselect_frame";
        }

	    if (waterElementCount <= 0)
	    {
	        borderSpriteList[3].spriteName = "tuw_element_noselect_frame";
        }

	    if (earthElementCount <= 0)
	    {
	        borderSpriteList[4].spriteName = "tuw_element_noselect_frame";
        }

	    // Each DamageK multiplier is shown as a percentage, so 1.5 becomes "150%". Entries past
	    // the number of value labels are skipped.
	    for (int i = 0; i < element.DamageK.Length; i++)
	    {
	        if (valueList.Count > i)
	        {
                valueList[i].text = element.DamageK[i]* 100f + "%";
	        }
        }

        // The bonus text is built piece by piece: the first non-zero bonus gets a leading space
        // and later ones get ", ". Damage, range and attack speed are green with "+" when positive
        // and red when negative. Cost is green when negative, because the number carries its own
        // minus sign, and red with "+" when positive. For example, DamageBonus 0.25 and CostBonus
        // -0.5 give " <damage text> [55ff55]+25%[-], <cost text> [55ff55]-50%[-]".
        string summaryBonus = string.Empty;

	    if (element.DamageBonus != 0)
	    {
	        summaryBonus = " " + ScriptLocalization.Get("modules/DamageIncrease") + " " +
	                       (element.DamageBonus > 0 ? "[55ff55]+" : redString)  + element.DamageBonus * 100f + "%[-]";
	    }

	    if (element.CostBonus != 0)
	    {
	        summaryBonus += (summaryBonus == string.Empty ? " " : ", ") + ScriptLocalization.Get("element/element_cost") +  " " +
	            (element.CostBonus < 0 ? greenString : "[ff5555]+") + element.CostBonus * 100f + "%[-]";
	    }

	    if (element.RangeBonus != 0)
	    {
	        summaryBonus += (summaryBonus == string.Empty ? " " : ", ") + ScriptLocalization.Get("modules/RangeIncrease") + " " +
	                        (element.RangeBonus > 0 ? "[55ff55]+" : redString) + element.RangeBonus * 100f + "%[-]";
	    }

	    if (element.AtkSpeedBonus != 0)
	    {
	        summaryBonus += (summaryBonus == string.Empty ? " " : ", ") + ScriptLocalization.Get("modules/TowerAtkSpeedBonus") + " " +
	                        (element.AtkSpeedBonus > 0 ? "[55ff55]+" : redString) + element.AtkSpeedBonus * 100f + "%[-]";
	    }

	    // When every bonus is zero, a localized "nothing" text is used instead, still with its
	    // leading space.
	    if (summaryBonus == string.Empty)
	    {
	        summaryBonus = " " + ScriptLocalization.Get("element/element_bonus_nothing");
	    }

	    Debug.Log(element.DamageBonus + " " + element.CostBonus + " " + element.RangeBonus + " " + element.AtkSpeedBonus);

        // This guard keeps an EType value past the end of the border list from throwing. In that
        // case no frame is marked active and no count label is hidden.
        if (borderSpriteList.Count > (int) element.EType)
        {
            borderSpriteList[(int) element.EType].spriteName = "tuw_element_active_frame";
            switch (element.EType)
            {
                case ElementType.None:
                   noneLabel.gameObject.SetActive(false);
                    break;
                case ElementType.Fire:
                    fireLabelCount.gameObject.SetActive(false);
					break;
                case ElementType.Air:
                    airLabelCount.gameObject.SetActive(false);
					break;
                case ElementType.Water:
                    waterLabelCount.gameObject.SetActive(false);
					break;
                case ElementType.Earth:
                    earthLabel.gameObject.SetActive(false);
                    break;
            }
        }

        if (element != null)
	    {
	        // The title key is built from the EType enum name, so each ElementType needs a
	        // matching element/element_title_ localization entry.
	        titleLabel.text = ScriptLocalization.Get("element/element_title_" + element.EType);
	        bonusLabel.text = ScriptLocalization.Get("element/element_bonus") + summaryBonus;
	    }

	    fireLabelCount.text = fireElementCount + "x";
	    fireLabelCount.color = fireElementCount > 0 ? Color.white : Color.gray;

	    airLabelCount.text = airElementCount + "x";
	    airLabelCount.color = airElementCount > 0 ? Color.white : Color.gray;

	    waterLabelCount.text = waterElementCount + "x";
	    waterLabelCount.color = waterElementCount > 0 ? Color.white : Color.gray;

	    earthLabel.text = earthElementCount + "x";
	    earthLabel.color = earthElementCount > 0 ? Color.white : Color.gray;

	}

	public override void Show()
    {
        gameObject.SetActive(true);
        Debug.LogWarning("showing element window");

        Messenger<WindowType, bool>.Broadcast("window_open", WindowType.ELEMENT, true, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    public override void Hide()
    {
        gameObject.SetActive(false);
        Messenger<WindowType, bool>.Broadcast("window_open", WindowType.ELEMENT, false, MessengerMode.DONT_REQUIRE_LISTENER);
    }
}
