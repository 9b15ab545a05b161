/*
 * Shows a sustained laser that stays on a target for the attack delay. OnAttackEvent reports the
 * hit at once, stores the duration and turns on the start effect, end effect and line; Update then
 * redraws the beam each frame, turns MoveTower toward the target and counts down, hiding
 * everything when time runs out or the target goes beyond range plus BreakRange. A looping sound
 * is started and stopped through drawShoot, and tempTarget tracks which target it belongs to. Once
 * the tower gains AOE, the beam drops from above onto the target and the end effect becomes an
 * element destruction effect scaled by AOE.
 */
using UnityEngine;

/// <summary>
/// Represents the code to show laser's visual effects.
/// </summary>
public class LaserTowerVisual : TowerVisual
{
    public GameObject[] LaserStart;
    public GameObject[] LaserEnd;
    public GameObject[] LaserRender;
    public GameObject[] LaserDestruction;

    public GameObject ActiveLaserStart;
    public GameObject ActiveLaserEnd;

    private float shotDuration;
    /// <summary>
    /// Target the looping sound was last tied to; a change makes Update restart the sound.
    /// </summary>
    private ITarget tempTarget;
    private const float BreakRange = 1;

    private const float textureScrollSpeed = 8.0f;
    private const float textureLengthScale = 3.0f;
    private Vector3 pos;
    public GameObject RadarDishModel;
    private Vector2 textureOffset;
    private Vector3 sky;

    protected override void OnAttackEvent(IAttacker attacker, Vector3 point, ITarget target, System.Action<float, float, Vector3> OnAttackConnected)
    {
        mTarget = target;
        shotDuration = attacker.AttackDelay;

        if (OnAttackConnected != null)
            OnAttackConnected(0, 1, Vector3.zero);
        

        ActiveLaserStart.SetActive(true);
        ActiveLaserEnd.SetActive(true);
        lineRender.gameObject.SetActive(true);
    }

    private void PlaySound()
    {
        if (!drawShoot)
        {
            drawShoot = true;
            Messenger<string, float, bool>.Broadcast("PlayLoopSound", "lightning_loop", 0.1f, true, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    private void Update()
    {
        if (shotDuration > 0)
        {
            // When mTarget changes mid-beam, the loop is stopped here and DrawShot's PlaySound
            // starts it again in the same frame.
            if (drawShoot && tempTarget != mTarget)
            {
                tempTarget = mTarget;
                Messenger<string, float, bool>.Broadcast("PlayLoopSound", "lightning_loop", 0.1f, false, MessengerMode.DONT_REQUIRE_LISTENER);
                drawShoot = false;
            }

            // Distance from the tower to the target is checked against the first attacker's
            // MaxRange plus 1, e.g. 11 for MaxRange 10; the early return also skips the countdown.
            if ((mTarget.GlobalPosition - MyBase.GlobalPosition).magnitude > MyBase.MyAttackers[0].MaxRange + BreakRange)
            {
                if (drawShoot)
                {
                    tempTarget = null;
                    Messenger<string, float, bool>.Broadcast("PlayLoopSound", "lightning_loop", 0.1f, false, MessengerMode.DONT_REQUIRE_LISTENER);
                    drawShoot = false;
                }

                ActiveLaserStart.SetActive(false);
                ActiveLaserEnd.SetActive(false);
                lineRender.gameObject.SetActive(false);

                return;
            }

            DrawShot();
            pos = mTarget.GlobalPosition;
            pos.y = MoveTower.position.y;
            MoveTower.LookAt(pos, Vector3.up);

            shotDuration -= Time.deltaTime;
        }
        else
        {
            if (drawShoot)
            {
                tempTarget = null;
                Messenger<string, float, bool>.Broadcast("PlayLoopSound", "lightning_loop", 0.1f, false, MessengerMode.DONT_REQUIRE_LISTENER);
                drawShoot = false;
            }

            ActiveLaserStart.SetActive(false);
            ActiveLaserEnd.SetActive(false);
            lineRender.gameObject.SetActive(false);
        }
    }

    private void DrawShot()
    {
        PlaySound();
        if (AOE <= 0)
        {
            lineRender.SetPosition(0, AttackPoint.position);
            lineRender.SetPosition(1, mTarget.AttackPoint.position);
            ActiveLaserEnd.transform.position = mTarget.AttackPoint.position;
        }
        else
        {
            sky = mTarget.AttackPoint.position;
            // Splash beams run from height 150 straight down onto the target rather than from the
            // turret.
            sky.y = 150;
            lineRender.SetPosition(0, sky);
            lineRender.SetPosition(1, mTarget.AttackPoint.position);

            ActiveLaserEnd.transform.position = mTarget.AttackPoint.position;
        }
    }

    protected override void Start()
    {
        base.Start();
        // Each effect is picked by element index; the start effect sits on AttackPoint at zero
        // local offset, and the base lineRender field is replaced with the instance.
        ActiveLaserStart = Instantiate(LaserStart[(int)myElement], AttackPoint);
        ActiveLaserEnd = Instantiate(LaserEnd[(int)myElement], transform);
        lineRender = Instantiate(LaserRender[(int)myElement], transform).GetComponent<LineRenderer>();

        ActiveLaserStart.transform.localPosition = Vector3.zero;
        ActiveLaserStart.transform.localRotation = Quaternion.identity;

        ActiveLaserStart.SetActive(false);
        ActiveLaserEnd.SetActive(false);
        lineRender.gameObject.SetActive(false);
    }

    protected override void OnLevelUpEvent(TowerBase towerBase)
    {
        bool hadNoAoe = AOE <= 0;

        base.OnLevelUpEvent(towerBase);

        if (AOE > 0)
        {
            if (hadNoAoe)
            {
                // The start effect is parented to the tower while the model changes, then
                // reattached to AttackPoint afterwards with a zero local pose.
                ActiveLaserStart.transform.parent = transform;
                Destroy(ActiveLaserEnd);
                // Indexed by the base tower's element; Quaternion.Inverse(Quaternion.identity) is
                // the identity rotation.
                ActiveLaserEnd = Instantiate(LaserDestruction[(int)(MyBase as TowerBase).MyElement], transform);
                ActiveLaserEnd.transform.rotation = Quaternion.Inverse(Quaternion.identity);
                SetNewModel(RadarDishModel);

                ActiveLaserStart.transform.SetParent(AttackPoint);
                ActiveLaserStart.transform.localPosition = Vector3.zero;
                ActiveLaserStart.transform.localRotation = Quaternion.identity;

                ActiveLaserStart.SetActive(false);
                ActiveLaserEnd.SetActive(false);

                lineRender.gameObject.SetActive(false);
            }

            // Applied on every AOE level-up, so the end effect's scale tracks AOE, e.g. 2.5 gives
            // a uniform scale of 2.5.
            ActiveLaserEnd.transform.localScale = Vector3.one * AOE;
        }
    }
}
