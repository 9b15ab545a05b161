/*
 * Plays the assigned particle system when ShowShmoke is called.
 */
using UnityEngine;

public class SteamPump : MonoBehaviour
{
	[SerializeField]
	private ParticleSystem ps;

	public void ShowShmoke()
	{
		ps.Play();
	}
}
