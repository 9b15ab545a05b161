/*
 * Switches a bridge between blocked and open as waves start, and drives an IBrige view found among
 * its children. On each "new_wave_start" message, StartViewWave works out whether the bridge
 * should be blocked. If that differs from isBlock, it sets a flag that Update later uses to call
 * Block or UnBlock. Blocking marks the drop area's path point busy and shows the obstacle at once.
 * Unblocking frees them only after the view raises UnBlockComplete.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BridgePathBlocker : MonoBehaviour {
	[SerializeField]
	private IBrige view;

	[SerializeField]
	private PathBlockerDropArea dropArea;

	[SerializeField]
	private GameObject obstacle;
	[SerializeField]
	private List<int> levelsSwithBridge = new List<int>();

	public bool isBlock;

	private bool gameStart;
	private bool needBlock;
	private int counter;

	[SerializeField]
	private bool editorShowOrHid;

	void Awake() {
		Messenger<int, bool>.AddListener("new_wave_start", StartViewWave);
		view = gameObject.GetComponentInChildren<IBrige>();
		view.UnBlockComplete += OnUnBlockComplete;
	}

	private void OnDestroy() {
		Messenger<int, bool>.RemoveListener("new_wave_start", StartViewWave);
		view.UnBlockComplete -= OnUnBlockComplete;
	}

	private void OnUnBlockComplete() {
		StartCoroutine(UnBlockCorotine());
	}

	private void StartViewWave(int wave, bool isFinal) {
		gameStart = true;
		counter = 0;

		// The early break needs levelsSwithBridge in ascending order. With levels {3, 6}: wave 2
		// gives counter 0, wave 4 gives 1, and wave 7 gives 2.
		foreach (var level in levelsSwithBridge) {
			if (level > wave) break;
			counter++;
		}

		// Each listed level already reached flips the state, so an even count means blocked. With
		// levels {3, 6}, waves 2 and 7 block and wave 4 opens.
		needBlock = (counter % 2) == 0;

		if (!isBlock && needBlock) {
			editorShowOrHid = true;
		}
		else if (isBlock && !needBlock) {
			editorShowOrHid = true;
		}
	}

	void Start() {
		if (isBlock) {
			Block();
		}
		else {
			UnBlock();
		}
	}

	void Update() {
		// The toggle runs on the next Update, not inside the message handler. It inverts whatever
		// isBlock holds at that moment.
		if (editorShowOrHid) {
			editorShowOrHid = false;
			if (isBlock) {
				UnBlock();
			}
			else {
				Block();
			}
		}
	}

	private void Block() {
		isBlock = true;
		StartCoroutine(BlockCorotine());
	}

	private void UnBlock() {
		// This only starts the view animation. The path point and obstacle are released in
		// UnBlockCorotine once the view raises UnBlockComplete.
		view.UnBlock();
		isBlock = false;
	}

	IEnumerator BlockCorotine() {
		if (dropArea != null) {
			dropArea.lockPathPoint.IsBusy = true;
		}
		obstacle.SetActive(true);
		// One frame passes after the obstacle is enabled before the broadcast. Before the first
		// wave, gameStart is false, so the call from Start sends nothing.
		yield return null;
		if (gameStart) {
			Messenger.Broadcast("build_tower_on_path", MessengerMode.DONT_REQUIRE_LISTENER);
		}
		view.Block();
	}

	IEnumerator UnBlockCorotine() {
		if (dropArea != null) {
			dropArea.lockPathPoint.IsBusy = false;
		}
		obstacle.SetActive(false);
		yield return null;
		if (gameStart) {
			Messenger.Broadcast("build_tower_on_path", MessengerMode.DONT_REQUIRE_LISTENER);
		}
	}
}
