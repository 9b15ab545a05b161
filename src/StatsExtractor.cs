/*
 * Exposes one public GameObject field, MyObject, and defines no behaviour.
 */
using UnityEngine;

public class StatsExtractor : MonoBehaviour {

	public GameObject MyObject;
}
