/*
 * Tracks IBaseControl objects of one Side inside this trigger. Objects are added on enter and
 * removed on exit or when they start dying, and each change raises UnitPassed with true or false.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class SimpleWatcher : MonoBehaviour {
    public Collider MyCollider;
    public int Side;
    public List<IBaseControl> units;

    public event Action<IBaseControl, bool> UnitPassed;

    void Awake() {
        this.units = new List<IBaseControl>();
        MyCollider = GetComponent<Collider>();
    }

    public void OnTriggerEnter(Collider other) {
        var bc = other == null ? null : other.GetComponent<IBaseControl>();
        if (bc == null) return;

        // The die handler is attached to every object that enters, whatever its side. Exit or
        // death detaches it.
        bc.DieStartEvent += OnTargetDieEvent;

        if (bc.Side == Side) {
            units.Add(bc);
            if (UnitPassed != null) UnitPassed(bc, true);
        }

    }

    private void OnTargetDieEvent(IBaseControl unit) {
        unit.DieStartEvent -= OnTargetDieEvent;

        if (units.Contains(unit)) {
            units.Remove(unit);
            if (UnitPassed != null) UnitPassed(unit, false);
        }
    }

    /// <summary>
    /// Detaches the die handler from listed objects, empties the list and drops every UnitPassed
    /// subscriber.
    /// </summary>
    internal void Clear() {
        if (units != null) {
            foreach (var unit in units) {
                unit.DieStartEvent -= OnTargetDieEvent;
            }
            units.Clear();
        }

        UnitPassed = null;
    }

    public void OnTriggerExit(Collider other) {
        var bc = other == null ? null : other.GetComponent<IBaseControl>();
        if (bc == null) return;

        bc.DieStartEvent -= OnTargetDieEvent;
        // Only listed objects raise UnitPassed(false) on exit.
        if (units.Contains(bc)) {
            units.Remove(bc);
            if (UnitPassed != null) UnitPassed(bc, false);
        }
    }
}
