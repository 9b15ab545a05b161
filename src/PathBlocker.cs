/*
 * A paid, timed barrier on a path. A click spends the current lift's cost and starts a coroutine.
 * The coroutine marks the drop area's path point busy, shows the obstacle and raises the door,
 * then counts down timeToBlock seconds on the time bar. It then lowers the door, and the tween
 * callback frees everything and broadcasts again. The cost colour follows "energy_updated", and
 * the drop area's BlockBlocker event hides the buy sprites.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class PathBlocker : MonoBehaviour {
	[SerializeField]
	private float timeToBlock;
	[SerializeField]
	private int[] costPerLift;

	[SerializeField]
	private GameObject door;
	[SerializeField]
	private GameObject obstacle;
	[SerializeField]
	private TextMesh text;
	[SerializeField]
	private SpriteRenderer energyIcon;
	[SerializeField]
	private GameObject sprites;

	[SerializeField]
	private PathBlockerDropArea dropArea;

	[SerializeField]
	private GameObject timeBar;
	[SerializeField]
	private TextMesh timeText;
	[SerializeField]
	private SpriteRenderer sprite;

	private Coroutine upCorotine;
	private int currentLift;

	private float timeToAnimate = 0.5f;
	private bool tweenComplite = true;
	private bool showSprites = true;

	private void Start() {
		Messenger<float>.AddListener("energy_updated", OnEnergyUpdate);
		obstacle.SetActive(false);

		if (dropArea != null) {
			dropArea.BlockBlocker += OnBlockBlocker;
		}

		text.text = GetCost().ToString();
	}

	void OnDestroy() {
		Messenger<float>.RemoveListener("energy_updated", OnEnergyUpdate);
		if (dropArea != null) {
			dropArea.BlockBlocker -= OnBlockBlocker;
		}
	}

	private void OnBlockBlocker(bool block) {
		// The flag is kept so a running block restores the sprites at its end only if they are not
		// blocked. While idle, they reappear at once.
		showSprites = !block;
		if (block) {
			sprites.SetActive(false);
		}
		if (!block && tweenComplite && upCorotine == null) {
			sprites.SetActive(true);
		}
	}

	private void OnEnergyUpdate(float value) {
		text.color = EnergyGenerator.Link.CanBuy(GetCost()) ? Color.white : Color.red;
		energyIcon.color = text.color;
	}

	/// <summary>
	/// costPerLift needs at least one entry. Past the end, the last cost repeats, so with costs
	/// {50, 100} the third and later lifts cost 100.
	/// </summary>
	private int GetCost() {
		if (currentLift < costPerLift.Length) {
			return costPerLift[currentLift];
		}
		return costPerLift[costPerLift.Length - 1];
	}

	public void OnButtonClick() {
		// The checks short-circuit, so energy is spent only when no block is running.
		if (tweenComplite && upCorotine == null && EnergyGenerator.Link.SpendEnergy(GetCost())) {
			upCorotine = StartCoroutine(BlockCorotine());
		}
	}

	IEnumerator BlockCorotine() {

		if (dropArea != null) {
			dropArea.lockPathPoint.IsBusy = true;
		}

		tweenComplite = false;
		sprites.SetActive(false);

		obstacle.SetActive(true);
		yield return null;

		Messenger.Broadcast("door_opened", MessengerMode.DONT_REQUIRE_LISTENER);
		Messenger.Broadcast("build_tower_on_path", MessengerMode.DONT_REQUIRE_LISTENER);

		door.transform.DOLocalMoveY(-0.5f, timeToAnimate);

		// The lift count rises as the block starts, so the price text refreshed at the end already
		// shows the next cost.
		currentLift++;
		sprite.color = Color.white;
		timeBar.SetActive(true);

		// The countdown runs in whole seconds. With timeToBlock 15, it shows 15 down to 1 and
		// turns red from 10.
		for (int i = 0; i < timeToBlock; i++) {
			if (timeToBlock - i <= 10) {
				sprite.color = Color.red;
			}
			timeText.text = (timeToBlock - i).ToString();
			yield return new WaitForSeconds(1);
		}

		timeBar.SetActive(false);

		// The busy flags are cleared only in this tween callback, so a click while the door is
		// lowering is refused.
		door.transform.DOLocalMoveY(-3.25f, timeToAnimate).OnComplete(() => {
			obstacle.SetActive(false);
			tweenComplite = true;
			upCorotine = null;
			sprites.SetActive(showSprites);
			text.text = GetCost().ToString();

			if (dropArea != null) {
				dropArea.lockPathPoint.IsBusy = false;
			}

			Messenger.Broadcast("build_tower_on_path", MessengerMode.DONT_REQUIRE_LISTENER);
		});
	}
}
