/*
 * Switches off rocket towers inside a watcher's trigger. When a spawned tower enters, and again
 * every FixedUpdate while it is listed, a tower whose basis name contains "Rocket" gets a short
 * Control buff. Any tower whose name lacks "Rocket" is skipped. The buff turns the tower's AI off
 * and shows a visual, and the buff's end turns the AI back on and removes the visual.
 */
using UnityEngine;

public class RocketDisabler : MonoBehaviour {
    [SerializeField]
    private SimpleWatcher watcher;

    [SerializeField]
    public GameObject attackPoint;

    private float colliderRadius;

    private float actualDuration = 0.3f;

    void FixedUpdate() {
        foreach (var unit in watcher.units) {

            if (unit is TowerBase && (unit as TowerBase).isSpawned) {

                AddDisableBuff(unit as TowerBase);
            }
        }
    }

    void AddDisableBuff(TowerBase tB) {

        if(tB!=null && !tB.MyPrototype.MyBasis.Name.Contains("Rocket"))
        {
            return;
        }

        EffectsVisualManager.Link.AddRocketDisableVisual(this, tB, colliderRadius);

        // The buff lasts 1.5 fixed steps, for example 0.03 s with a 0.02 s step. AddBuff is called
        // again on each FixedUpdate while the tower remains listed.
        var mBuff = Buff.AddBuff(tB, tB, this.GetType(), Time.fixedDeltaTime * 1.5f, 1, BuffTag.Control, false, false);
        if (mBuff != null) {

            tB.MyAI.SetTurnedOn(false);
            // A level-up destroys the buff. The handler is removed when the buff ends.
            System.Action<TowerBase> levelUp = (TowerBase _) => { Destroy(mBuff); };
            tB.OnLevelUpEvent += levelUp;

            mBuff.OnEnd += () => {
                tB.OnLevelUpEvent -= levelUp;
                tB.MyAI.SetTurnedOn(true);

                EffectsVisualManager.Link.RemoveRocketDisableVisual(this, tB);

            };
        }
    }

    private void OnEnable() {
        // The watcher's collider must be a CapsuleCollider, because its radius is passed to the
        // visual.
        colliderRadius = (watcher.MyCollider as CapsuleCollider).radius;

        // A handler is added on every enable. OnDisable calls watcher.Clear, which drops all
        // UnitPassed handlers, so handlers do not pile up across enables.
        watcher.UnitPassed += (IBaseControl bc, bool passed) => {
            if (passed && bc is TowerBase && (bc as TowerBase).isSpawned)
            {

                AddDisableBuff(bc as TowerBase);
            }

		};
    }

    private void OnDisable() {
        watcher.Clear();
    }
}
