/*
 * Scales the speed of movers inside this trigger by 1 + speedChangePercent and undoes it on exit
 * or when the mover starts dying. The visual effect stays on while at least one mover is inside.
 * The keys of baseSpeed are the movers currently affected.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpeedBlock : MonoBehaviour {
    [SerializeField]
    private float speedChangePercent;
    [SerializeField]
    private SpeedBlockVisualEffect sbve;

    Dictionary<IMovement, float> baseSpeed = new Dictionary<IMovement, float>();

	void Start() {
        // A non-negative percent selects the speed-up look, and a negative one the slow-down look.
        sbve.SetSpeedEffect(speedChangePercent >= 0);
    }

    void OnTriggerEnter(Collider other) {
        IMovement mov = other.GetComponent<IMovement>();
        IBaseControl bC = other.GetComponent<IBaseControl>();

        // A mover already inside (a second collider of it) is slowed once.
        if (mov != null && !baseSpeed.ContainsKey(mov)) {
            // The first mover to enter switches the visual on.
            if (baseSpeed.Count == 0) {
                sbve.Activate(true);
            }
            if (bC != null) {
                bC.DieStartEvent += OnTargetDie;
            }

            // The stored value is not read back.
            baseSpeed.Add(mov, mov.MoveSpeed*speedChangePercent);
            // For example, 0.25 turns speed 4 into 5, and exit divides by 1.25 to restore 4. A
            // value of -0.5 halves the speed, and exit doubles it back.
            mov.MoveSpeed *= 1 + speedChangePercent;
        }
    }

    private void OnTargetDie(IBaseControl unitbase) {
        unitbase.DieStartEvent -= OnTargetDie;
        // The mover is looked up on the dying unit's GameObject, so a mover on a different object
        // than the control is not restored here.
        IMovement mov = unitbase.gameObject.GetComponent<IMovement>();
        if (mov != null) {
            RemoveMovement(mov);
        }
    }

    private void RemoveMovement(IMovement movement) {
        if (baseSpeed.ContainsKey(movement)) {

            movement.MoveSpeed /= 1 + speedChangePercent;
            baseSpeed.Remove(movement);

            // The last mover to leave switches the visual off.
            if (baseSpeed.Count == 0) {
                sbve.Activate(false);
            }
        }
        else {
            // Reached when a mover leaves that was never scaled here, for example after the die
            // handler already removed it.
            Debug.Log("unknown exiter");
        }
    }

    void OnTriggerExit(Collider other) {

        IMovement mov = other.GetComponent<IMovement>();
        IBaseControl bC = other.GetComponent<IBaseControl>();
        if (mov != null) {
            if (bC != null) {
                // The die handler is detached before restoring, so a unit that dies after leaving
                // does not reach RemoveMovement again.
                bC.DieStartEvent -= OnTargetDie;
            }
            RemoveMovement(mov);
        }
    }
}
