/*
 * Animates a door for a bridge blocker. Block shows the full door and lowers the door to local Y
 * -0.5, and UnBlock moves it to -3.5. Each method raises its completion event when its tween ends.
 */
using DG.Tweening;
using System;
using UnityEngine;


public class BridgePathBlockerVisual : MonoBehaviour, IBrige {
	[SerializeField]
	private GameObject DoorFull;
	[SerializeField]
	private GameObject door;

	[SerializeField]
	private float timeToAnimate = 0.5f;

	public event Action BlockComplete;
	public event Action UnBlockComplete;

	public void Block() {
		DoorFull.SetActive(true);
		door.transform.DOLocalMoveY(-0.5f, timeToAnimate).OnComplete(() => {
			if (this.BlockComplete != null) {
				this.BlockComplete();
			}
		});
	}

	public void UnBlock() {
		door.transform.DOLocalMoveY(-3.5f, timeToAnimate).OnComplete(() => {
			this.UnBlockComplete();
		});
	}
}
