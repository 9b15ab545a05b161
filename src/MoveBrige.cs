/*
 * IBrige is the contract BridgePathBlocker drives: Block and UnBlock start animations, and the
 * events report when they finish. MoveBrige slides a platform over two seconds, to local X -6 for
 * Block and back to 0 for UnBlock. It shows the matching engine object only while moving.
 */
using DG.Tweening;
using System;
using UnityEngine;

public interface IBrige {
	void UnBlock();
	void Block();

	event Action BlockComplete;
	event Action UnBlockComplete;
}

public class MoveBrige : MonoBehaviour, IBrige {
	[SerializeField]
	private GameObject movePlatform;

	[SerializeField]
	private GameObject engineIn;

	[SerializeField]
	private GameObject engineOut;

	private float timeToAnimation = 2.0f;

	public event Action BlockComplete;
	public event Action UnBlockComplete;

	public void UnBlock() {
		engineIn.SetActive(true);
		movePlatform.transform.DOLocalMoveX(0, timeToAnimation).OnComplete(() => {
			engineIn.SetActive(false);
			if (this.UnBlockComplete != null) {
				this.UnBlockComplete();
			}
		});
	}

	public void Block() {
		engineOut.SetActive(true);
		movePlatform.transform.DOLocalMoveX(-6, timeToAnimation).OnComplete(() => {
			engineOut.SetActive(false);
			if (this.BlockComplete != null) {
				this.BlockComplete();
			}
		});
	}
}
