/*
 * Keeps one of the off-mesh links active at a time, moving to the next in array order every
 * timeBetweenSwitch seconds and wrapping back to the start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class TeleportSwitcher : MonoBehaviour
{

  [SerializeField] private OffMeshLink[] teleports;
  [SerializeField] private float timeBetweenSwitch;

  private OffMeshLink lastActive;

  private Coroutine switchCorotine;

  void Awake()
  {
    foreach (OffMeshLink teleport in teleports)
    {
      teleport.activated = false;
    }
    // teleports needs at least one element; index 0 is deactivated above, so this only primes the
    // first switch.
    lastActive = teleports[0];
    switchCorotine = StartCoroutine(SwitchToNext());
  }

  private IEnumerator SwitchToNext()
  {
    // The index is advanced before use, so with three links the active one runs 1, 2, 0, 1 and so
    // on.
    int currentIndex = 0;
    while (true)
    {
      currentIndex++;
      if (currentIndex >= teleports.Length)
      {
        currentIndex = 0;
      }
      lastActive.activated = false;
      lastActive = teleports[currentIndex];
      lastActive.activated = true;
      yield return new WaitForSeconds(timeBetweenSwitch);
    }
  }

}
