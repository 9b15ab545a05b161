/*
 * Fills the tower panel that TowerManager shows for the selected tower: level, upgrade and sell
 * costs, five module slots, and attack stats with the change the next level brings. Init does the
 * full refresh and is called on selection, after a level-up and about once a second while a tower
 * stays selected. UpdateView only sets whether the upgrade button looks and acts clickable, and
 * also runs on energy changes. A range circle is scaled to the first attacker's range, follows the
 * tower in Update and is hidden by Hide.
 */
using UnityEngine;

public class TowerManagerView : MonoBehaviour {
	[SerializeField] private UISprite[] ModeSprites;
	[SerializeField] private UISprite[] modeFrames;
	[SerializeField] private UILabel costLabel;
	[SerializeField] private UILabel costTitle;
	[SerializeField] private UILabel upgradeButtonTitle;
	[SerializeField] private UILabel sellCostLabel;
	[SerializeField] private UILabel sellCostTitle;
	[SerializeField] private UILabel sellButtonTitle;

	[SerializeField] private UISprite button;

	[SerializeField] private UILabel speedLabel;
    [SerializeField] private UILabel damageLabel;
	[SerializeField] private Transform RangeView;
	[SerializeField] private UILabel AOERangeLabel;
	[SerializeField] private UILabel RangeLabel;

	private Collider col;

	[SerializeField]
	private UILabel levellabel;

	/// <summary>
	/// Sprite name for empty module slots; it is also checked to choose the empty frame.
	/// </summary>
	private const string DefaultSpriteName = "delete";

	[SerializeField]
	private GameObject towerRangePrefab;

	void Awake()
	{
		// Null when the button has no Collider; UpdateView then changes only its looks.
		col = button.GetComponent<Collider>();

		costTitle.text = I2.Loc.ScriptLocalization.Get("GameScene/gs_upgrade_title").ToUpper();
		sellCostTitle.text = I2.Loc.ScriptLocalization.Get("GameScene/gs_sell_title").ToUpper();

		upgradeButtonTitle.text = I2.Loc.ScriptLocalization.Get("GameScene/gs_upgrade_button").ToUpper();
		sellButtonTitle.text = I2.Loc.ScriptLocalization.Get("GameScene/gs_sell_button").ToUpper();
	}


	private TowerBase selectBase;

	public void Init(TowerBase bas)
	{
		// Made on the first Init when not assigned, as a child of the object named UnitsMap, and
		// reused afterwards.
		if(RangeView == null)
		{
			RangeView = NGUITools.AddChild(GameObject.Find("UnitsMap"), towerRangePrefab).transform;
		}

		selectBase = bas;
		
		SetModeSprites(bas.MyLevel, bas.MyPrototype.MyModes);
		// At max level the cost, its title and the upgrade button are hidden.
		costLabel.gameObject.SetActive(!bas.IsMaxLevel);
		costTitle.gameObject.SetActive(!bas.IsMaxLevel);
		button.gameObject.SetActive(!bas.IsMaxLevel);

		sellCostLabel.text = string.Empty + bas.GetSpendEnergy;
		costLabel.text = bas.LevelUpCost.ToString();

		UpdateView(EnergyGenerator.Link.CanBuy(bas.LevelUpCost));

		levellabel.text = I2.Loc.ScriptLocalization.Get("basis/basis_level").ToUpper() + " " +  bas.MyLevel;

		// Stats and circle use only the first attacker; without one, the labels keep the text of
		// the last tower shown.
		if (bas.MyAttackers.Length > 0 && bas.MyAttackers[0] != null)
		{
			if (!RangeView.gameObject.activeInHierarchy)
            {
                RangeView.gameObject.SetActive(true);
            }
               

            // Scale is twice the range on x and y and 2 on z, so a range of 3 gives a 6 by 6
            // circle, the diameter.
            RangeView.localScale = new Vector3(bas.MyAttackers[0].MaxRange, bas.MyAttackers[0].MaxRange, 1) * 2;
            RangeView.position = selectBase.Position;

            

			RangeLabel.text = I2.Loc.ScriptLocalization.Get("basis/basis_range_title").ToUpper() +  " " + string.Format("{0:F0}",bas.MyAttackers[0].MaxRange);
			AOERangeLabel.text =  I2.Loc.ScriptLocalization.Get("basis/basis_aoe_title").ToUpper() + " " +string.Format("{0:F1}",bas.MyAttackers[0].AOERange);
			damageLabel.text = I2.Loc.ScriptLocalization.Get("basis/basis_damage_title").ToUpper() +  " " + string.Format("{0:F0}",bas.MyAttackers[0].Damage);
			speedLabel.text =  I2.Loc.ScriptLocalization.Get("basis/basis_atack_speed_title").ToUpper() + " " + string.Format("{0:F0}",bas.MyAttackers[0].AttackSpeed);

			// Next-level values are appended: damage and speed as whole numbers, range and AOE to
			// one decimal.
			if (!bas.IsMaxLevel)
			{
				TowerStats stats = bas.GetNextTowerStats();
				damageLabel.text += NextLevelText(bas.MyAttackers[0].Damage, stats.Damage, 0);
				speedLabel.text += NextLevelText(bas.MyAttackers[0].AttackSpeed, stats.AtkSpeed, 0);
				RangeLabel.text += NextLevelText(bas.MyAttackers[0].MaxRange, stats.Range, 1);
				AOERangeLabel.text += NextLevelText(bas.MyAttackers[0].AOERange, stats.AOE, 1);
			}
		}
	}
    
    void Update()
    {
        // Keeps the circle on the tower while the tower moves.
        if(RangeView != null && RangeView.gameObject.activeInHierarchy && selectBase != null)
        {
            if(RangeView.position != selectBase.Position)
            {
                RangeView.position = selectBase.Position;
            }
        }
    }

	/// <summary>
	/// Expects at least five entries in all, ModeSprites and modeFrames. Slots below level / 2
	/// (integer division) are unlocked and white, so level 5 unlocks slots 0 and 1. A locked slot
	/// gets the next-level frame when (index + 1) * 2 equals level + 1, so at level 3 slot 1 is
	/// marked and at even levels none is. A null module shows the delete sprite with an empty
	/// frame.
	/// </summary>
	private void SetModeSprites(int level, ModulePrototype[] all)
	{
		for (int index = 0; index < 5; index++)
		{
			ModeSprites[index].spriteName = all[index]?.SpriteName ?? DefaultSpriteName;
			if (index < level / 2)
			{
				ModeSprites[index].color = Color.white;
				modeFrames[index].spriteName = ModeSprites[index].spriteName == DefaultSpriteName ? "gs_empty_mod_frame" : "gs_active_mod_frame";
			}
			else
			{
				ModeSprites[index].color = Color.gray;
				modeFrames[index].spriteName = ModeSprites[index].spriteName == DefaultSpriteName ? "gs_empty_mod_frame" : ((index + 1) * 2 == level + 1 ? "gs_next_level_mod_frame" : "gs_empty_mod_frame");
			}
		}
	}


	/// <summary>
	/// Returns empty when the values are equal or their magnitudes differ by under 0.1, so a change
	/// of sign alone shows nothing. Otherwise it builds NGUI colour markup: 10 to 12 appends a
	/// green (⇧12) and 12 to 10 a red (⇩10).
	/// </summary>
	private string NextLevelText(float v1, float v2, int decimalPlaces)
	{
		if (v1 == v2)
			return string.Empty;

		if (System.Math.Abs(System.Math.Abs(v1) - System.Math.Abs(v2)) < 0.1f)
		{
			return string.Empty;
		}

		if (decimalPlaces == 0)
			return GetColor(v1,v2) +  string.Format("{0:F0}",v2) + ")[-]";

		return GetColor(v1,v2) +  string.Format("{0:F1}",v2) +")[-]";
	}

	private string GetColor(float val1, float val2)
	{
		if (val1 < val2)
			return  " [33FFB7]([b]⇧[/b]";

		return " [ff0000]([b]⇩[/b]";
	}

	public void Hide()
	{
		if (RangeView != null) { 
			RangeView.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Grey colours and a disabled collider mark an upgrade the player cannot afford.
	/// </summary>
	public void UpdateView(bool canBuy)
	{
		button.spriteName = canBuy ? "button_active" : "button_inactive";

        costTitle.color = canBuy ? Color.white : Color.gray;
        costLabel.color = canBuy ? Color.white : Color.gray;
        upgradeButtonTitle.color = canBuy ? Color.white : Color.gray;
		if (col != null)
		{
            col.enabled = canBuy;
		}
    }
}
