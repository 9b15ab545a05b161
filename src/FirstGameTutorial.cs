/*
 * Runs the first-game tutorial: Start shows four tooltips through TutorialPresenter.Link and
 * subscribes to drop-area clicks, tower builds and the tower view's show event. Clicking a drop
 * area that is not the default one hides the drop-zone tooltip. Opening and closing the tower view
 * shows and hides the build-tower tooltip. The first tower built hides that tooltip and stops both
 * tower subscriptions. Only the drop-zone and build-tower hide callbacks are kept in fields, and
 * OnDestroy removes every subscription still in place.
 */
using I2.Loc;
using UnityEngine;

public class FirstGameTutorial : MonoBehaviour
{
	public GameObject DropAreaTooltip;
	public GameObject CoreTooltip;
	public GameObject EntranceTooltip;
	public GameObject BuildTowerToolTip;
	public GameObject EnergyTooltip;
	public TowerCreatorView TowerView;

	private System.Action dropZoneHide;
	private System.Action towerBuildTooltipHide;
	
	private bool towerWasBuild;
	
	public void Start()
	{
		// The returned action is kept as the hide callback for OnDropZoneSelected. If
		// TutorialPresenter.Link is null, the field stays null and every later ?.Invoke does
		// nothing.
		dropZoneHide = TutorialPresenter.Link?.ShowTooltip(UIWidget.Pivot.Left, DropAreaTooltip, "Нажмите на Дроп зону", 20, false);

		TowerView.ShowEvent += OnTowerShow;
		
		Messenger<DropArea>.AddListener("drop_area_click", OnDropZoneSelected);
		Messenger.AddListener("build_tower_on_path", OnTowerBuild);
		
		// The actions returned for these three tooltips are dropped, so nothing in this class
		// hides them.
		TutorialPresenter.Link?.ShowTooltip(UIWidget.Pivot.Bottom, CoreTooltip, 
			"Защищайте ядро", 20, false);
		
		TutorialPresenter.Link?.ShowTooltip(UIWidget.Pivot.Right, EntranceTooltip, 
			"Защищайтесь от монстров", 20, false);
		
		TutorialPresenter.Link?.ShowTooltip(UIWidget.Pivot.TopLeft, EnergyTooltip, 
			"Ваша энергия", 20, false);

	}

	private void OnTowerBuild()
	{
		// This handler runs once, because it unsubscribes itself and OnTowerShow. After the first
		// build, opening the tower view shows no build tooltip.
		towerBuildTooltipHide?.Invoke();
		
		TowerView.ShowEvent -= OnTowerShow;
		Messenger.RemoveListener("build_tower_on_path", OnTowerBuild);

	}

	private void OnTowerShow(bool isShown)
	{
		if (isShown)
		{
			// Any tooltip already shown is hidden first, so reopening the view does not stack
			// tooltips. The field then holds the new tooltip's hide action.
			towerBuildTooltipHide?.Invoke();
			towerBuildTooltipHide = TutorialPresenter.Link?.ShowTooltip(UIWidget.Pivot.BottomRight, BuildTowerToolTip, 
				"Стройте вышки", 20, false);
		}
		else
		{
			towerBuildTooltipHide?.Invoke();
		}
	}

	private void OnDropZoneSelected(DropArea da)
	{
		// Clicks on the default drop zone are ignored, and the tooltip stays until another area is
		// clicked.
		if (da.IsDefaultDropZone) return;
		dropZoneHide?.Invoke();
		Messenger<DropArea>.RemoveListener("drop_area_click", OnDropZoneSelected);

	}

	/// <summary>
	/// Listeners are removed even if the steps never completed, so neither the messenger nor the
	/// tower view holds a destroyed object.
	/// </summary>
	private void OnDestroy()
	{
		Messenger<DropArea>.RemoveListener("drop_area_click", OnDropZoneSelected);
		Messenger.RemoveListener("build_tower_on_path", OnTowerBuild);
		TowerView.ShowEvent -= OnTowerShow;

	}
}
