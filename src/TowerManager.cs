using DG.Tweening;
using UnityEngine;

public class TowerManager : MonoBehaviour {

	[SerializeField] TowerManagerView view;
	private float lastRefreshTime = 0;
	private TowerBase saveTower;
	private UIWidget myWidget;
	private float delta = 1;
	private float timeToAnimate = 0.3f;
	private float sellTime = 45;
	private Tweener hideTween;

	private void Awake()
	{
		Messenger<TowerBase>.AddListener("tower_click", TowerClick);
		Messenger<DropArea>.AddListener("drop_area_click", DropAreaClick);
		Messenger<float>.AddListener("energy_updated", EnergyUpdated);
	}

	private void Update()
	{
		// Refreshes the panel once per delta seconds while a tower is selected.
		if (saveTower != null && Time.time > lastRefreshTime + delta)
		{
			lastRefreshTime = Time.time;
			view.Init(saveTower);
		}
	}

	void Start () {
		myWidget = GetComponent<UIWidget>();
		Hide();
	}

	void EnergyUpdated(float energy)
	{
		if (saveTower != null)
		{
			view.UpdateView(EnergyGenerator.Link.CanBuy(saveTower.LevelUpCost));
		}
	}

	private void TowerClick(TowerBase towerBase)
	{
		if (towerBase != null)
		{
			// Clicking the selected tower again refreshes the panel instead of reopening it, unless
			// the panel is fading out.
			if (saveTower == towerBase && !hideTween.IsActive())
			{
				view.Init(towerBase);
				saveTower.SelectTower(true);
			}
			else
			{
				if (saveTower != null)
					saveTower.SelectTower(false);


				saveTower = towerBase;
				saveTower.SelectTower(true);
				Show();
			}
		}
	}

	private void DropAreaClick(DropArea drop)
	{
		if (drop != null)
		{
			Hide();
		}
	}

	public void OnDestroy()
	{
		Messenger<TowerBase>.RemoveListener("tower_click", TowerClick);
		Messenger<DropArea>.RemoveListener("drop_area_click", DropAreaClick);
		Messenger<float>.RemoveListener("energy_updated", EnergyUpdated);
	}


	public void LevelUpClick()
	{
		if (saveTower != null)
		{
			if (EnergyGenerator.Link.CanBuy(saveTower.LevelUpCost))
			{
				saveTower.LevelUp();
				// Redraws the panel with the new level's cost and stats.
				TowerClick(saveTower);
			}
			saveTower.SelectTower(true);
		}
	}

	private void Show()
	{
		if (saveTower != null)
		{
			// A fade-out still running would hide the panel again when it ends.
			hideTween.Kill();
			myWidget.alpha = 0;
			view.Init(saveTower);
			gameObject.SetActive(true);
			// SetUpdate(true) lets the fade run even while time scale is zero.
			DOTween.To(() => myWidget.alpha, x => myWidget.alpha = x, 1, timeToAnimate).SetUpdate(true);
		}
		else
		{
			Hide();
		}
	}

	public void SellClick()
	{
		if (saveTower != null)
		{
			saveTower.SellTower(sellTime);
			Messenger<TowerBase>.Broadcast("tower_sale", saveTower, MessengerMode.DONT_REQUIRE_LISTENER);
		}
		Hide();
	}

	private void Hide()
	{
		if (saveTower)
			saveTower.SelectTower(false);
		
		// saveTower is cleared only after the fade ends, so a click during the fade still sees the
		// old tower. An earlier fade-out gives way to this one, so Show has one to stop.
		hideTween.Kill();
		hideTween = DOTween.To(() => myWidget.alpha, x => myWidget.alpha = x, 0, timeToAnimate).SetUpdate(true).OnComplete(() =>
		{
			view.Hide();
			saveTower = null;
			gameObject.SetActive(false);
		});
	}
	
}
