/*
 * Swings a light's intensity between min and max without end, each leg taking time seconds on
 * unscaled time, so pausing does not stop it. The first leg heads for min if the light starts
 * above it. Destroying the component kills the running tween.
 */
using DG.Tweening;
using UnityEngine;

public class LightIntensivity : MonoBehaviour
{
	[SerializeField]
	private new Light light;

	[SerializeField]
	private float min;

	[SerializeField]
	private float max;

	[SerializeField]
	private float time;

	private Tweener tweener;

	private bool toLow;

	private void Start()
	{
		if (light == null)
		{
			light = GetComponent<Light>();
		}
		toLow = light.intensity > min;
		TweenLight();
	}

	private void TweenLight()
	{
		tweener = DOTween.To(() => light.intensity, delegate(float x)
		{
			light.intensity = x;
		}, toLow ? min : max, time).SetUpdate(true).OnComplete(delegate
		{
			toLow = !toLow;
			TweenLight();
		});
	}

	private void OnDestroy()
	{
		if (tweener != null)
		{
			tweener.Kill();
		}
	}
}
