/*
 * Tracks which units are inside this object's trigger collider, keeping one combined list and one
 * list per side, and hands out random points around three anchor transforms. Unity's trigger
 * callbacks add a unit on entry and remove it on exit or when its death starts. Each entry
 * subscribes to the unit's death event and each exit or death unsubscribes it. Every change raises
 * UnitsUpdated, and the query methods return new arrays rather than the lists themselves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Watcher : MonoBehaviour
{
    public Transform BackPointObj;
    public float BackPointSpreadRadius;
    public Transform CenterPointObj;
    public float CenterPointSpreadRadius;
    public Transform FrontPointObj;
    public float FrontSpreadRadius;
    public Collider MyCollider;
    public List<IBaseControl> units0Side;
    public List<IBaseControl> units1Side;
    public List<IBaseControl> units;

    public Vector3 BackPoint
    {
        get
        {
            // insideUnitCircle gives a point within radius 1, and its y becomes z so the offset
            // lies flat; for example (0.5, -0.2) with radius 4 gives an offset of (2, 0, -0.8).
            // Each read returns a new random point.
            var point = UnityEngine.Random.insideUnitCircle;
            return new Vector3(point.x, 0, point.y) * BackPointSpreadRadius + BackPointObj.position;
        }
    }

    internal Vector3 CenterPoint
    {
        get
        {
            var point = UnityEngine.Random.insideUnitCircle;
            return new Vector3(point.x, 0, point.y) * CenterPointSpreadRadius + CenterPointObj.position;
        }
    }

    internal Vector3 FrontPoint
    {
        get
        {
            var point = UnityEngine.Random.insideUnitCircle;
            return new Vector3(point.x, 0, point.y) * FrontSpreadRadius + FrontPointObj.position;
        }
    }

    public event Action<Watcher> UnitsUpdated;

    public void Awake()
    {
        units0Side = new List<IBaseControl>();
        units1Side = new List<IBaseControl>();

        units = new List<IBaseControl>();

        // IsInside compares against this collider, so it is taken from the same GameObject.
        MyCollider = GetComponent<Collider>();
    }

    public void OnTriggerEnter(Collider other)
    {
        if (other == null)
            return;

        var controller = other.GetComponent<IBaseControl>();

        if (controller == null)
            return;

        // The handler is attached for every controller that enters, before the unit-type check.
        controller.DieStartEvent += OnTargetDieEvent;

        if (controller.MyObjectType == ObjectType.UNIT)
        {
            units.Add(controller);
            // Any side value other than 1 is filed under side 0.
            if (controller.Side == 1)
                units1Side.Add(controller);
            else
                units0Side.Add(controller);

            if (UnitsUpdated != null)
                UnitsUpdated(this);
        }
    }

    public void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
    }

    void OnTargetDieEvent(IBaseControl unit)
    {
        // Unsubscribing stops a dead unit from calling this handler again.
        unit.DieStartEvent -= OnTargetDieEvent;

        if (units.Contains(unit))
        {
            units.Remove(unit);
        }

        // A unit is filed under only one side, so checking the second list is needed only when the
        // first lacks it.
        if (units0Side.Contains(unit))
            units0Side.Remove(unit);
        else if (units1Side.Contains(unit))
            units1Side.Remove(unit);

        if (UnitsUpdated != null)
            UnitsUpdated(this);
    }

    public void OnTriggerExit(Collider other)
    {
        if (other == null)
            return;

        var controller = other.GetComponent<IBaseControl>();

        if (controller == null)
            return;

        controller.DieStartEvent -= OnTargetDieEvent;

        if (units.Contains(controller))
            units.Remove(controller);

        if (units0Side.Contains(controller))
            units0Side.Remove(controller);
        else if (units1Side.Contains(controller))
            units1Side.Remove(controller);

        if (UnitsUpdated != null)
            UnitsUpdated(this);
    }

    /// <summary>
    /// Any Side value other than 0 or 1, including the default -1, returns every unit.
    /// </summary>
    public IBaseControl[] GetunitsInArea(int Side = -1)
    {
        switch (Side)
        {
            //return all
            default:
                return units.ToArray();

            //return side 0
            case 0:
                return units0Side.ToArray();

            //return side1
            case 1:
                return units1Side.ToArray();
        }
    }

    public IBaseControl[] GetEnemies(int side)
    {
        // Any side other than 1 counts as side 0, so both 0 and 5 get the side-1 units.
        return side == 1 ? units0Side.ToArray() : units1Side.ToArray();
    }

    public IBaseControl[] GetAllies(int side)
    {
        return side == 1 ? units1Side.ToArray() : units0Side.ToArray();
    }

    internal bool IsInside(Vector3 point)
    {
        // A zero-radius sphere returns the colliders at the point, and the result is true only if
        // this watcher's collider is among them.
        var colliders = Physics.OverlapSphere(point, 0);

        if (colliders != null)
        {
            foreach (var item in colliders)
            {
                if (item.Equals(MyCollider))
                    return true;
            }
        }
        return false;
    }
}
