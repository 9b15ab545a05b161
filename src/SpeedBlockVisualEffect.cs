/*
 * Colours a row of sprites blue for acceleration or red for braking. SetSpeedEffect applies the
 * dim inactive shade at once. Activate fades each sprite to its bright or dim colour over one
 * second, staggered half a second apart, and switches that sprite's glow when its fade ends.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class SpeedBlockVisualEffect : MonoBehaviour
{
	[SerializeField]
	private List<SpriteRenderer> spriteList;

	[SerializeField]
	private List<GameObject> glowList;

	private bool acceleration = true;

	private Color accelInactive = new Color(0f, 0f, 0.5f, 1f);

	private Color breakingInactive = new Color(0.5f, 0f, 0f, 1f);

	public void SetSpeedEffect(bool acceleration)
	{
		this.acceleration = acceleration;
		foreach (SpriteRenderer sprite in spriteList)
		{
			if (sprite != null)
			{
				sprite.color = (acceleration ? accelInactive : breakingInactive);
			}
		}
	}

	public void Activate(bool activate)
	{
		float delayStep = 0.5f;
		for (int i = 0; i < spriteList.Count; i++)
		{
			// The index is copied so each closure keeps its own sprite; glowList needs at least as
			// many entries as spriteList.
			int ind = i;
			DOTween.To(() => spriteList[ind].color, delegate(Color x)
			{
				spriteList[ind].color = x;
			}, activate ? (acceleration ? Color.blue : Color.red) : (acceleration ? accelInactive : breakingInactive), 1f).SetDelay(delayStep * ind).OnComplete(delegate
			{
				glowList[ind].SetActive(activate);
			});
		}
	}
}
