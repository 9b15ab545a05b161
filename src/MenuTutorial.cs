/*
 * Shows menu hints from messenger events. Progress flags are kept in PlayerPrefs, so a hint stops
 * appearing in later sessions once its action has been done. Start subscribes the handlers, and
 * OnDestroy removes the same set. Element, module and upgrade events set the Showed flags. A panel
 * switch hides every open hint and then shows the hints for the new panel whose flags are still
 * unset. Closing a prototype brings the basis hint back. The first added module prototype, while
 * HasModes is unset, opens a confirm window that leads to the prototype panel. Every hide action
 * that TutorialPresenter returns is stored so that HideAll can close it.
 */
using System.Collections;
using I2.Loc;
using UnityEngine;

public class MenuTutorial : MonoBehaviour
{
	public string FirstSceneName;
	
	public GameObject UpgradeToolTip;

	public GameObject BasisTooltip;
	public GameObject ElementTooltip;
	public GameObject ModuleTooltip;
	
	public GameObject LaboratoryToolTip;
	public GameObject PrototypePanelTooltip;
	
	private System.Action HidePrototypeTooltip;
	private System.Action HideUpgradeTooltip;
	private System.Action HideLaboratoryTooltip;
	
	private System.Action HideBasisTooltip;
	private System.Action HideElementTooltip;
	private System.Action HideModuleTooltip;

	private float minTime = 1;
	/// <summary>
	/// Stored under the key "FirstTimeInMenu" as an int. Only 1 reads as true, and an absent key
	/// reads as 0, which is false. This flag is set only in OnPanelSwitch.
	/// </summary>
	private bool HasBeenInPrototypePanel
	{
		get => PlayerPrefs.GetInt("FirstTimeInMenu", 0) == 1;
		set => PlayerPrefs.SetInt("FirstTimeInMenu", value ? 1 : 0);
	}
	
	/// <summary>
	/// Each Showed flag defaults to 0, so a fresh install shows every hint. The matching event
	/// handler sets the flag to true, and nothing here resets it.
	/// </summary>
	private bool ShowedBasis
	{
		get => PlayerPrefs.GetInt("SHOWED_BASIS", 0) == 1;
		set => PlayerPrefs.SetInt("SHOWED_BASIS", value ? 1 : 0);
	}
	
	private bool ShowedElement
	{
		get => PlayerPrefs.GetInt("SHOWED_ELEMENT", 0) == 1;
		set => PlayerPrefs.SetInt("SHOWED_ELEMENT", value ? 1 : 0);
	}
	
	private bool ShowedModule
	{
		get => PlayerPrefs.GetInt("SHOWED_MODULE", 0) == 1;
		set => PlayerPrefs.SetInt("SHOWED_MODULE", value ? 1 : 0);
	}
	
	private bool ShowedUpgrade
	{
		get => PlayerPrefs.GetInt("SHOWED_UPGRADE", 0) == 1;
		set => PlayerPrefs.SetInt("SHOWED_UPGRADE", value ? 1 : 0);
	}
	
	/// <summary>
	/// Set in OnModuleBuy. It gates OnAddPrototype and picks which module hint text the UPGRADE
	/// panel shows.
	/// </summary>
	private bool HasModes
	{
		get => PlayerPrefs.GetInt("HAS_MODES", 0) == 1;
		set => PlayerPrefs.SetInt("HAS_MODES", value ? 1 : 0);
	}
	
	private bool HasElement
	{
		get => PlayerPrefs.GetInt("HAS_ELEMENT", 0) == 1;
		set => PlayerPrefs.SetInt("HAS_ELEMENT", value ? 1 : 0);
	}

	private void Awake()
	{
	}

	private void Start()
	{
		// Each subscription here must be matched by a removal in OnDestroy. Otherwise the
		// messenger keeps delegates that point at a destroyed object.
		Messenger<PANEL_TYPE>.AddListener("switch_panel", OnPanelSwitch);
		Messenger<ModulePrototype>.AddListener("use_module_prototype", OnModuleAdd);
		Messenger<Element>.AddListener("remove_element_in_inventory", OnElementSelected);
		Messenger<WindowType, bool>.AddListener("window_open", OnWindowOpened);
		Messenger<ModulePrototype>.AddListener("add_module_prototype", OnAddPrototype);
		
		Messenger<Prototype, Upgrade>.AddListener("add_upgrade_to_prototype", OnUpgradeAdded);
		Messenger.AddListener("CLOSE_PROTOTYPE", OnPrototypeClosed);
	}

	private void OnUpgradeAdded(Prototype a, Upgrade b)
	{
		ShowedUpgrade = true;
	}

	private void OnAddPrototype(ModulePrototype obj)
	{
		// Runs only while HasModes is unset. The coroutine sets it, so later additions skip the
		// confirm window.
		if (!HasModes)
		{
			StartCoroutine(OnModuleBuy());
		}
	}

	private void OnPrototypeClosed()
	{
		// Open hints are cleared first. The basis hint then reappears while any of the three flags
		// is false: for example, ShowedElement true and ShowedUpgrade false still shows it.
		HideAll();

		if (!ShowedElement || !ShowedUpgrade || !ShowedModule)
		{
			HideBasisTooltip = TutorialPresenter.Link?.ShowTooltip(UIWidget.Pivot.Bottom, BasisTooltip, 
				ScriptLocalization.Get("tooltip/tooltip_element_modes_and_ups"));
		}
	}


	private IEnumerator OnModuleBuy()
	{
		// The flag and the broadcast wait until the end of the current frame.
		yield return new WaitForEndOfFrame();
		HasModes = true;
		// With DONT_REQUIRE_LISTENER the broadcast goes out even with no listener. When the
		// confirm window invokes the callback, it switches to the prototype panel, which re-enters
		// OnPanelSwitch.
		Messenger<System.Action, string>.Broadcast("show_confirm_window", () =>
		{
			Messenger<PANEL_TYPE>.Broadcast("switch_panel", PANEL_TYPE.PROTOTYPE, MessengerMode.DONT_REQUIRE_LISTENER); 
		}, ScriptLocalization.Get("tooltip/tooltip_set_module"), MessengerMode.DONT_REQUIRE_LISTENER);
	}

	private void OnWindowOpened(WindowType type, bool isOpened)
	{
	}

	public void PrototypeToolTips()
	{   
	}

	private void OnElementSelected(Element obj)
	{
		ShowedElement = true;
	}

	private void OnModuleAdd(ModulePrototype mod)
	{
		ShowedModule = true;
	}

	/// <summary>
	/// Each hide action is invoked but not cleared from its field, so a later HideAll invokes the
	/// same actions again.
	/// </summary>
	private void HideAll()
	{
		HidePrototypeTooltip?.Invoke();
		HideUpgradeTooltip?.Invoke();
		HideLaboratoryTooltip?.Invoke();
		
		HideBasisTooltip?.Invoke();
		HideElementTooltip?.Invoke();
		HideModuleTooltip?.Invoke();
	}
	
	private void OnPanelSwitch(PANEL_TYPE type)
	{
		// Every switch starts by closing all hints, so only the new panel's hints stay visible.
		HideAll();
		switch (type)
		{
			// миссии 
			case PANEL_TYPE.MISSION:
				break;
			
			// прототипы 
			case PANEL_TYPE.PROTOTYPE:
				// Same condition as OnPrototypeClosed; this also records that the prototype panel was
				// visited.
				if (!ShowedElement || !ShowedUpgrade || !ShowedModule)
				{
					// The basis hint appears here under the same rule as in OnPrototypeClosed.
					HideBasisTooltip = TutorialPresenter.Link?.ShowTooltip(UIWidget.Pivot.Bottom, BasisTooltip, 
						ScriptLocalization.Get("tooltip/tooltip_element_modes_and_ups"));
					HasBeenInPrototypePanel = true;
				}
				break;
			
			// кузян 
			case PANEL_TYPE.UPGRADE:
				if (!ShowedElement)
				{
					// The element hint needs at least one inventory element. If the list is null,
					// ?.Count gives null and the comparison is false, so no hint appears.
					if (InventoryHolder.Link.inventoryElements?.Count > 0)
					{
						HideElementTooltip = TutorialPresenter.Link?.ShowTooltip(UIWidget.Pivot.Bottom, ElementTooltip, 
							ScriptLocalization.Get("tooltip/tooltip_upgrade_basis"));
					}
				}

				if (!ShowedUpgrade)
				{
					HideUpgradeTooltip = TutorialPresenter.Link?.ShowTooltip(UIWidget.Pivot.Bottom, UpgradeToolTip, 
						ScriptLocalization.Get("tooltip/tooltip_upgrade_one_basis"));
				}
				// The module hint text depends on HasModes: tooltip_module after a module
				// prototype has been added, and tooltip_new_module_if_take_it before that.
				if (!ShowedModule)
				{
					// чекаем на производство других режимов 
					
					if (HasModes)
					{
						HideModuleTooltip = TutorialPresenter.Link?.ShowTooltip(UIWidget.Pivot.Bottom, ModuleTooltip, 
							ScriptLocalization.Get("tooltip/tooltip_module"));
                
					}
					else
					{
						HideModuleTooltip = TutorialPresenter.Link?.ShowTooltip(UIWidget.Pivot.Bottom, ModuleTooltip, 
							ScriptLocalization.Get("tooltip/tooltip_new_module_if_take_it"));
					}
				}
				
                
				break;

			default:
				// Other panel types only get hints cleared again, so no hint stays open.
				HideAll();
				break;
		}
	}
	
	private void OnDestroy()
	{
		Messenger<PANEL_TYPE>.RemoveListener("switch_panel", OnPanelSwitch);
		Messenger<ModulePrototype>.RemoveListener("use_module_prototype", OnModuleAdd);
		Messenger<Element>.RemoveListener("remove_element_in_inventory", OnElementSelected);
		Messenger<WindowType, bool>.RemoveListener("window_open", OnWindowOpened);
		Messenger<ModulePrototype>.RemoveListener("add_module_prototype", OnAddPrototype);
		
		Messenger<Prototype, Upgrade>.RemoveListener("add_upgrade_to_prototype", OnUpgradeAdded);
		Messenger.RemoveListener("CLOSE_PROTOTYPE", OnPrototypeClosed);
	}
}
