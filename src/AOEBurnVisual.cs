/*
 * Runs a pooled area-of-effect burn zone. Activate clears the watcher, stores the damage callback,
 * enables the object and starts a timer for the given duration. While the zone is active,
 * FixedUpdate passes every unit the watcher currently tracks to the callback on each physics step,
 * and a unit reported as passed also gets one immediate call. When the timer ends, Disable clears
 * the watcher and callback, deactivates the object and hands it back to EffectsVisualManager when
 * a manager exists.
 */
using System;
using System.Collections;
using UnityEngine;

public class AOEBurnVisual : MonoBehaviour
{
    public SimpleWatcher mWatcher;

    private Coroutine deactivateCor;

    public CapsuleCollider mCollider;

    private bool isActive;

    /// <summary>
    /// Callback applied to every watched unit in FixedUpdate; null until Activate runs and again
    /// after Disable.
    /// </summary>
    private Action<ITarget> CastBuff;

    private void Awake()
    {
        if (mWatcher == null)
        {
            mWatcher = GetComponent<SimpleWatcher>();
        }

        if (mCollider == null)
        {
            mCollider = GetComponent<CapsuleCollider>();
        }
    }

    /// <summary>
    /// Clears the watcher first so units left over from a previous pooled use are not damaged; the
    /// clear also drops the previous activation's UnitPassed handler.
    /// </summary>
    internal void Activate(float actualDuration, Action<ITarget> onDPS)
    {
        mWatcher.Clear();
        CastBuff = onDPS;
        gameObject.SetActive(true);
        // The handler captures onDPS directly rather than reading CastBuff, so it still calls the
        // callback it was registered with.
        mWatcher.UnitPassed += delegate(IBaseControl bc, bool passed)
        {
            if (passed)
            {
                onDPS(bc.myTarget);
            }
        };
        deactivateCor = StartCoroutine(Disable(actualDuration));
    }

    private void FixedUpdate()
    {
        foreach (IBaseControl unit in mWatcher.units)
        {
            // Guards against running before any Activate call has set a callback.
            if (CastBuff == null)
            {
                continue;
            }

            CastBuff(unit.myTarget);
        }
    }

    private IEnumerator Disable(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        mWatcher.Clear();
        CastBuff = null;
        gameObject.SetActive(false);
        // The object is already inactive at this point, so the manager receives a disabled
        // instance it can activate again.
        if (EffectsVisualManager.Link != null)
        {
            EffectsVisualManager.Link.FreeAoeBurn(this);
        }
    }
}
