/*
 * Applies one point of normal damage to the unit visual every timePerDamage seconds and logs each
 * hit.
 */
using UnityEngine;

public class TackeDamageVisualScript : MonoBehaviour {

	[SerializeField] private UnitVisual visual;

    	public float lastTime;
	public float timePerDamage = 2f;

	void Start () {
		lastTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		// The comparison is strict: with lastTime 10 and the default 2 seconds, the first hit
		// comes on the first frame after time 12.
		if (Time.time > lastTime + timePerDamage) { 
			visual.OnTakeDamage(1, DamageType.NORMAL);
			lastTime = Time.time;
			Debug.LogError("last time " + lastTime);
		}
		
	}
}
