/*
 * Displays the energy total and pops a floating "+n" or "-n" label for each change. Awake clones
 * the prefab label countSpawnLabelsMax times into a pool. UpdateEnergy reuses those labels in a
 * ring: it restarts each at the prefab's position, tweens it to local Y -20 over one second, and
 * hides it when the tween ends.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Plugins;

public class EnergyGeneratorView : MonoBehaviour {
	[SerializeField]
	private UILabel label;
	[SerializeField]
	private UILabel labelPref;

	private int lastActivIndex;

	public List<UILabel> animateLabels = new List<UILabel>();
	private List<Tweener> tweeners = new List<Tweener>();

	[SerializeField]
	private int countSpawnLabelsMax = 5;

	private Vector3 startPosition = Vector3.zero;

	private void Awake() {

		DG.Tweening.DOTween.Init(false, true, DG.Tweening.LogBehaviour.ErrorsOnly);
		animateLabels.Clear();
		startPosition = labelPref.transform.position;

		for (int i = 0; i < countSpawnLabelsMax; i++) {
			var l = NGUITools.AddChild(this.gameObject, labelPref.gameObject).GetComponent<UILabel>();
			l.gameObject.SetActive(false);
			animateLabels.Add(l);
			tweeners.Add(null);
		}
	}

	public void UpdateEnergy(float energy, float delta = 0) {
		if (label != null) {
			label.text = ((int)energy).ToString();
		}

		// A zero delta only updates the total. The shown delta is truncated, so +0.6 displays as
		// "+0".
		if (delta != 0) {
			// If the ring wraps before a label finishes, its old tween is killed so the label can
			// restart cleanly.
			if (tweeners[this.lastActivIndex] != null && !tweeners[this.lastActivIndex].IsComplete()) {
				tweeners[this.lastActivIndex].Kill();
			}
			this.animateLabels[this.lastActivIndex].depth = this.label.depth;
			this.animateLabels[this.lastActivIndex].color = delta > 0 ? Color.green : Color.red;
			this.animateLabels[this.lastActivIndex].transform.position = this.startPosition;
			this.animateLabels[this.lastActivIndex].text = ((delta > 0) ? "+" : "-") + Mathf.Abs((int)delta);
			this.animateLabels[this.lastActivIndex].gameObject.SetActive(true);
			tweeners[this.lastActivIndex] = this.animateLabels[this.lastActivIndex].transform.DOLocalMoveY(-20, 1);

			// The index is copied so the callback hides the label it animated, not the slot the
			// counter has moved on to.
			var index = this.lastActivIndex;
			tweeners[this.lastActivIndex].OnComplete(() => { this.MyCallback(index); });
			this.lastActivIndex++;

			// The ring wraps to the start. With 5 labels, slots run 0 to 4 and then back to 0.
			if (this.lastActivIndex >= this.countSpawnLabelsMax) {
				this.lastActivIndex = 0;
			}
		}
	}

	public DG.Tweening.TweenCallback MyCallback(int index) {
		this.animateLabels[index].gameObject.SetActive(false);
		return null;
	}
}
