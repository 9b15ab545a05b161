/*
 * Pulses the alpha of any assigned sprite, NGUI sprite or NGUI panel between minTransparency and
 * maxTransparency percent, in steps of 0.01 on real time, so pauses do not stop it. All three
 * share one direction flag, so the last one checked in a tick decides when the direction turns.
 */
using UnityEngine;

public class TransparencyChange : MonoBehaviour
{
	[SerializeField]
	private int minTransparency;

	[SerializeField]
	private int maxTransparency;

	[SerializeField]
	private float loopTime;

	[SerializeField]
	private SpriteRenderer spriteToChange;

	[SerializeField]
	private UISprite nguiSpriteToChange;

	[SerializeField]
	private UIPanel nguiPanelToChange;

	private float timePerTick;

	private float timeFromLastUpdate;

	private float timeNow;

	private bool toLow = true;

	private void Start()
	{
		// One step per percent: a loopTime of 2 over a range of 20 to 80 gives 60 steps, one every
		// 0.033 s, so one sweep takes loopTime. Equal bounds make the interval infinite, so alpha
		// never changes.
		timePerTick = loopTime / (maxTransparency - minTransparency);
	}

	private void Update()
	{
		timeNow = Time.realtimeSinceStartup;
		// At most one step runs per frame, so a tick shorter than a frame makes the sweep slower
		// than loopTime.
		if (timeNow - timeFromLastUpdate > timePerTick)
		{
			if (spriteToChange != null)
			{
				spriteToChange.color = ((!toLow) ? new Color(spriteToChange.color.r, spriteToChange.color.g, spriteToChange.color.b, spriteToChange.color.a + 0.01f) : new Color(spriteToChange.color.r, spriteToChange.color.g, spriteToChange.color.b, spriteToChange.color.a - 0.01f));
				// The direction turns one percent inside each bound: with a max of 80, alpha turns
				// down once it passes 0.79.
				if (spriteToChange.color.a > (maxTransparency - 1) / 100f)
				{
					toLow = true;
				}
				if (spriteToChange.color.a < (minTransparency + 1) / 100f)
				{
					toLow = false;
				}
			}
			if (nguiSpriteToChange != null)
			{
				nguiSpriteToChange.color = ((!toLow) ? new Color(nguiSpriteToChange.color.r, nguiSpriteToChange.color.g, nguiSpriteToChange.color.b, nguiSpriteToChange.color.a + 0.01f) : new Color(nguiSpriteToChange.color.r, nguiSpriteToChange.color.g, nguiSpriteToChange.color.b, nguiSpriteToChange.color.a - 0.01f));
				if (nguiSpriteToChange.color.a > (maxTransparency - 1) / 100f)
				{
					toLow = true;
				}
				if (nguiSpriteToChange.color.a < (minTransparency + 1) / 100f)
				{
					toLow = false;
				}
			}
			if (nguiPanelToChange != null)
			{
				nguiPanelToChange.alpha = (toLow ? (nguiPanelToChange.alpha - 0.01f) : (nguiPanelToChange.alpha + 0.01f));
				if (nguiPanelToChange.alpha > (maxTransparency - 1) / 100f)
				{
					toLow = true;
				}
				if (nguiPanelToChange.alpha < (minTransparency + 1) / 100f)
				{
					toLow = false;
				}
			}
			timeFromLastUpdate = Time.realtimeSinceStartup;
		}
	}
}
