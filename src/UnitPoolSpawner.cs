/*
 * Keeps a pool of inactive units and places them on the map. CollectUnit parks a unit under the
 * spawner and deactivates it. SpawnUnitInPosition takes the first pooled unit, or makes one from
 * DefaultUnit when the pool is empty, then initialises and positions it, starts it on a path and
 * removes it from the pool. Link points at the first spawner to wake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class UnitPoolSpawner : MonoBehaviour
{
    public UnitBase DefaultUnit;
    public static UnitPoolSpawner Link;
    public GameObject UnitsMap;
    public int Side;
    Path path;

    public List<UnitBase> PoolUnits = new List<UnitBase>();

    private void Awake()
    {
        if (Link == null)
            Link = this;
        else
            Destroy(this);
    }
    public void CollectUnit(UnitBase uB)
    {

        uB.transform.SetParent(transform);
        uB.gameObject.SetActive(false);
        PoolUnits.Add(uB);
    }

    internal UnitBase SpawnUnit(UnitStats unitStats, Path path, float delay, float hpFactor)
    {
        return SpawnUnitInPosition(unitStats, path, delay, transform.position, false, hpFactor);
    }
    float distanceToScatter = 1;
    public Vector3 forwardDirection;
    public UnitBase SpawnUnitInPosition(UnitStats unitStats, Path path, float delay, Vector3 position, bool exitMove, float hpFactor, bool autoActivation = false, bool needScatter = false)
    {
        if (PoolUnits.Count == 0)
        {
            PoolUnits.Add(Instantiate<UnitBase>(DefaultUnit));
        }

        // A null path reuses the last non-null path given to this spawner.
        if (path != null)
        {
            this.path = path;
        }
        else
        {
            path= this.path;
        }
        UnitBase unit = PoolUnits[0];





        unit.Init(unitStats, hpFactor);

        if (UnitsMap == null)
        {
            UnitsMap = GameObject.Find("UnitsMap");
        }
        unit.transform.parent = UnitsMap.transform;
        if (needScatter)
        {
            NavMeshHit hit;
            // Scatter picks a random point within 1 unit on the XZ plane and snaps it to the
            // NavMesh within 1 unit, falling back to the raw position if no NavMesh point is
            // found.
            Vector2 randomRangePos = (UnityEngine.Random.insideUnitCircle * distanceToScatter);
            Vector3 pos = new Vector3(randomRangePos.x, 0, randomRangePos.y) + position;
            if (!NavMesh.SamplePosition(pos, out hit, 1f, NavMesh.AllAreas))
            {
                unit.transform.position = position;
            }
            else
            {
                unit.transform.position = hit.position;
            }
        }
        else
        {
            // Without scatter the unit starts ahead by MoveSpeed × delay: speed 2 and delay 0.5
            // place it at position + forwardDirection.
            unit.transform.position = position + forwardDirection * unitStats.MoveSpeed * delay;
        }

        unit.transform.localRotation = Quaternion.identity;

        unit.gameObject.SetActive(true);

        // The start position passed here is the forward-shifted, unscattered one, even when
        // scatter has moved the unit.
        unit.SpawnItselfStart(Side, position + forwardDirection *  unitStats.MoveSpeed * delay, path, unitStats.model, autoActivation);

        if (exitMove)
        {
            StartCoroutine(MoveToExti(unit));
        }

        PoolUnits.Remove(unit);
        return unit;
    }

    IEnumerator MoveToExti(UnitBase ub)
    {
        // Waits five end-of-frames before sending the unit toward the exit.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        ub.MoveToExit();
    }
}
