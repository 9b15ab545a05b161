/*
 * Shows a hit-point counter that starts at countmaxHp and drops by one on each UnitsUpdated event
 * from the watcher, and reloads the current scene on Restart.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TDTestPresenter : MonoBehaviour {

	[SerializeField] private UILabel labelHp;
	private int hp;

	[SerializeField] private Watcher watcher;
	[SerializeField] private int countmaxHp = 10;

	private void SetHp()
	{
		if (labelHp != null)
		{
			labelHp.text = string.Empty + hp;
		}
	}

	private void Awake()
	{
		watcher.UnitsUpdated += UnitsUpdated;
		hp = countmaxHp;
		SetHp();
	}

	public void OnDestroy()
	{
		watcher.UnitsUpdated -= UnitsUpdated;
	}

	private void UnitsUpdated(Watcher watcher)
	{
		// Each event costs one point whatever the watcher reports; with the default of 10, three
		// events leave 7.
		hp--;
		SetHp();
	}

	public void Restart()
	{
		StopAllCoroutines();
		// Reloads the active scene by build index, so Awake resets hp to countmaxHp.
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
	}

}
