/*
 * Fires mortar shells along a curved three-point path from the muzzle to the target, then shows an
 * explosion and reports the hit. An attack event queues its hit callback, works out a firing angle
 * and arc height from the target distance, and starts turning the tower and pitching the gun. When
 * the turn ends, Shoot takes a shell and explosion pair from two parallel pools, flies the shell
 * and dequeues the oldest callback. Each attack event queues one callback and each Shoot removes
 * one, so the two calls pair up in order.
 */
using DG.Tweening;
using UnityEngine;

public class MortarTowerVisual : TowerVisual
{
    public Transform AttackPoint2;
    public Transform AttackPoint3;
    public Animator MyAnimator;
    public string AttackTrigger = "AttackState";
    public Transform MoveGun;
    public GameObject[] MuzzleFlashPrefab;
    public GameObject[] ProjectilePrefab;
    public GameObject[] ExplosionPrefab;
    public GameObject ActiveMuzzleFlash;
    public float H0;
    public float k;
    public float duration;
    
    private Vector3[] points = new Vector3[3];

    float distance;
    int projectileCounter = 0;
    Vector3 AttackPointOffset;

    public System.Collections.Generic.List<GameObject> Projectiles = new System.Collections.Generic.List<GameObject>();
    public System.Collections.Generic.List<GameObject> Explosions = new System.Collections.Generic.List<GameObject>();

    Sequence shootSequence;

    private const float ExplosionDeactivateDelay = 2f;
    private const float ProjectileDeactivationDelay = 0.5f;

    protected override void Start()
    {
        base.Start();
        // Barrel length: the gap between AttackPoint and the muzzle point AttackPoint2. It lifts
        // the arc by the height a barrel this long reaches at the firing angle.
        distance = (AttackPoint2.position - AttackPoint.position).magnitude;
        // One muzzle flash per tower, chosen by element and parented to the muzzle so it follows
        // the gun. It stays hidden until Shoot.
        ActiveMuzzleFlash = Instantiate(MuzzleFlashPrefab[(int)myElement], AttackPoint2.position, AttackPoint2.rotation, AttackPoint2);
        ActiveMuzzleFlash.SetActive(false);
    }

    protected override void OnAttackEvent(IAttacker attacker, Vector3 point, ITarget target, System.Action<float,float, Vector3> OnAttackConnected)
    {
        // Finishes any turn still running at once. If that was an attack turn, its OnComplete
        // fires Shoot now, dequeuing the earlier callback before this one is queued.
        if (lookTweener != null)
            lookTweener.Complete();
        ActiveMuzzleFlash.SetActive(false);
        mTarget = target;
        OnAttackConnectedQueue.Enqueue(OnAttackConnected);

        Vector3 direction = (mTarget.GlobalPosition - transform.position).normalized;

        Vector3 projectileTarget = AttackPoint.position + direction * AttackPointOffset.x;
        projectileTarget.y += AttackPointOffset.y;

        // The firing angle falls with distance and is clamped to 10–50 degrees. With H0 60 and k
        // 0.5, a target 40 units away gives 40 degrees, and one 120 units away gives 0, which is
        // raised to 10.
        float currentAngle = H0 - k * (mTarget.GlobalPosition - transform.position).magnitude;
        currentAngle = Mathf.Clamp(currentAngle, 10f, 50f);

        // Curve control point, two thirds of the way from the tower to the target.
        points[1] = transform.position + (mTarget.GlobalPosition - transform.position) / 3 * 2;
        // Its height is tower y plus AttackPoint's y, plus the barrel's rise at the firing angle,
        // plus the rise of a line at that angle over two thirds of the distance. For example, 45
        // degrees over 30 units adds 20.
        points[1].y = transform.position.y + AttackPoint.position.y + distance * Mathf.Sin(currentAngle * Mathf.Deg2Rad)
                      + Mathf.Tan(currentAngle * Mathf.Deg2Rad) * (mTarget.GlobalPosition - transform.position).magnitude / 3 * 2;
        points[2] = mTarget.AttackPoint.position;
		 // The tower turns about Y at 250 degrees per second. Only when it faces the target does
		 // OnAttackAligned fire the shell.
		 lookTweener = MoveTower.DOLookAt(target.GlobalPosition, 250, AxisConstraint.Y).SetSpeedBased().OnComplete(OnAttackAligned);
        
        // Pitches the gun to the firing angle while the tower turns; Shoot does not wait for this.
        MoveGun.DOLocalRotate(new Vector3(-currentAngle, 0f, 0f), 250).SetSpeedBased();
    }
    void OnAttackAligned() {
        Shoot();
        MyAnimator.SetTrigger(AttackTrigger);
    }

    public void Shoot()
    {
        ActiveMuzzleFlash.SetActive(true);
        // A new shell and explosion pair is inserted at the current slot when the pools are empty
        // or either object there is still in use. Both lists grow together, and the busy pair
        // shifts one slot up.
        if (Projectiles.Count == 0 || Projectiles[projectileCounter].activeInHierarchy || Explosions[projectileCounter].activeInHierarchy)
        {
            Projectiles.Insert(projectileCounter, Instantiate(ProjectilePrefab[(int)myElement], AttackPoint.position, AttackPoint.rotation,
                GameObject.Find("UnitsMap").transform));

            Explosions.Insert(projectileCounter, Instantiate(ExplosionPrefab[(int)myElement], GameObject.Find("UnitsMap").transform));
            Explosions[projectileCounter].SetActive(false);
        }

        Sequence sequence = DOTween.Sequence();

        GameObject currentExplosion = Explosions[projectileCounter];
        GameObject currentProjectile = Projectiles[projectileCounter];

        currentProjectile.transform.position = AttackPoint2.position;
        currentProjectile.transform.rotation = AttackPoint2.rotation;
        currentProjectile.SetActive(true);

        points[0] = AttackPoint2.position;

        var onAttackConnected = OnAttackConnectedQueue?.Dequeue();
        // The explosion sits at the path's last point, the target's attack point at attack time.
        currentExplosion.transform.position = points[points.Length - 1];

        Messenger<string, float>.Broadcast("Play_sound", "mystic_shoot_nuke",0.1f, MessengerMode.DONT_REQUIRE_LISTENER);

        
        // Timeline: the shell flies through the three points over duration, the explosion and hit
        // report fire on landing, the shell hides 0.5 s later, and the explosion hides 2 s after
        // that.
        sequence.Append(
            // Shell flight
            Projectiles[projectileCounter].transform.DOPath(points, duration, PathType.CatmullRom, PathMode.Full3D, 10)
            .SetEase(Ease.OutQuad)
            .OnComplete(() =>
            {
        Messenger<string, float>.Broadcast("Play_sound", "mystic_explosion_nuke3",0.1f, MessengerMode.DONT_REQUIRE_LISTENER);
                currentExplosion.SetActive(true);
                onAttackConnected?.Invoke(0f, 1f, currentExplosion.transform.position);
            })
            .Pause());

        sequence.AppendInterval(ProjectileDeactivationDelay);
        sequence.AppendCallback(() => currentProjectile.SetActive(false));
        sequence.AppendInterval(ExplosionDeactivateDelay);
        sequence.AppendCallback(() => currentExplosion.SetActive(false));

        sequence.Play();

        // Moves to the next slot, wrapping to 0 after the last; with 3 slots, counter 2 goes to 0.
        projectileCounter = projectileCounter >= Projectiles.Count - 1 ? projectileCounter = 0 : projectileCounter + 1;
    }
}
