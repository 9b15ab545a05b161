/*
 * Shows a gun turret that swivels toward its target before each shot resolves. OnAttackEvent hides
 * the previous effects, queues the hit callback and tweens MoveTower toward the target; when the
 * turn finishes, OnAttackAligned reports the hit, plays a sound, fires a pooled bullet for
 * single-target shots and triggers the attack animation. Explosion, impact and bullet objects are
 * pooled per element, indexed by (int)myElement into the prefab arrays, and reused round-robin.
 * The first level-up that gives the tower AOE swaps in the splash model, whose GatlingData
 * supplies muzzle origins, avatar, trigger name and look point.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Represents the code to show gattling's visual effects.
/// </summary>
public class GatlingTowerVisual : TowerVisual
{
    public Transform LookPoint;
    public List<GameObject> ActiveExplosion;
    public List<GameObject> ImpactExplosion = new List<GameObject>();
    private const int ImpactsCount = 4;
    public GameObject[] ExplosionPrefabs;
    public GameObject[] ImpactsPrefabs;
    public GameObject[] originExplosion;
    public GameObject[] BulletPrefab;
    public List<GameObject> ActiveBullet;
    private const float maxAngle = 20;
    private const float distanceToScatter = 4f;
    private int impactCount = 0;
    public GameObject SplashGatling;
    protected const string ATTACK_SPEED = "AttackSpeed";

    public Rigidbody bulletCase;
    public GameObject originBulletCaseLeft;
    public GameObject originBulletCaseRight;
    public Animator MyAnimator;
    public string CurrentTrigger = "AttackState";
    private int bulletCount = 0;

    /// <summary>
    /// Moves pooled explosion i to muzzle origin i and shows it; i must be valid in both
    /// ActiveExplosion and originExplosion, and SetNewModel grows ActiveExplosion to at least
    /// originExplosion's length.
    /// </summary>
    public void instantiateExplosion(int i)
    {
        ActiveExplosion[i].transform.position = originExplosion[i].transform.position;
        ActiveExplosion[i].transform.rotation = originExplosion[i].transform.rotation;
        ActiveExplosion[i].SetActive(true);
    }

    public void ShowImpact()
    {
        // Two impacts per call, each at a random point within AOE*1.1 of the target (radius 2.2
        // for AOE 2), snapped to the nearest NavMesh point within 4 units in area mask 1 and set
        // to the target's attack height.
        Vector2 randRatios = Random.insideUnitCircle * AOE * 1.1f;
        Vector3 randomPoint = new Vector3(randRatios.x, 0, randRatios.y) + mTarget.AttackPoint.position;
        UnityEngine.AI.NavMeshHit hit;
        if (UnityEngine.AI.NavMesh.SamplePosition(randomPoint, out hit, 4f, 1))
        {
            randomPoint = hit.position;
            randomPoint.y = mTarget.AttackPoint.position.y;

            // Switching the pooled effect off before moving it restarts it even if it is still
            // showing.
            ImpactExplosion[impactCount].SetActive(false);
            ImpactExplosion[impactCount].transform.position = randomPoint;
            ImpactExplosion[impactCount].SetActive(true);
        }

        // The slot advances even when sampling fails, wrapping after the last: with 4 impacts it
        // goes 0, 1, 2, 3, 0.
        impactCount = impactCount + 1 >= ImpactExplosion.Count ? 0 : impactCount + 1;

        randRatios = Random.insideUnitCircle * AOE * 1.1f;
        randomPoint = new Vector3(randRatios.x, 0, randRatios.y) + mTarget.AttackPoint.position;
        if (UnityEngine.AI.NavMesh.SamplePosition(randomPoint, out hit, 4f, 1))
        {
            randomPoint = hit.position;
            randomPoint.y = mTarget.AttackPoint.position.y;

            ImpactExplosion[impactCount].SetActive(false);
            ImpactExplosion[impactCount].transform.position = randomPoint;
            ImpactExplosion[impactCount].SetActive(true);
        }

        impactCount = impactCount + 1 >= ImpactExplosion.Count ? 0 : impactCount + 1;
    }

    public void instantiateBulletCaseLeft()
    {
    }

    public void instantiateBulletCaseRight()
    {
    }

    protected override void OnAttackEvent(IAttacker attacker, Vector3 point, ITarget target, System.Action<float, float, Vector3> OnAttackConnected)
    {
        mTarget = target;

        foreach (var explosion in ActiveExplosion)
        {
            explosion.SetActive(false);
        }

        OnAttackConnectedQueue.Enqueue(OnAttackConnected);

        // Requires a non-null target. Pitch from eulerAngles lies in 0..360, so it is folded to
        // -180..180 and clamped to ±20 degrees: 330 becomes -30 and then -20.
        var rot = Quaternion.LookRotation(target.AttackPoint.position - LookPoint.position, Vector3.up).eulerAngles;
        rot.x = rot.x > 180f ? rot.x - 360f : rot.x;
        rot.x = Mathf.Clamp(rot.x, -maxAngle, maxAngle);

        foreach (var impact in ImpactExplosion)
        {
            impact.SetActive(false);
        }

        // Turns at 250 degrees per second, so wider turns delay the moment the shot resolves.
        lookTweener = MoveTower.DORotate(rot, 250f).SetSpeedBased().OnComplete(OnAttackAligned);
    }

    private void OnAttackAligned()
    {
        if (OnAttackConnectedQueue != null)
        {
            var onConnected = OnAttackConnectedQueue.Dequeue();
            if (onConnected != null)
                onConnected(0, 1, Vector3.zero);
        }

        Messenger<string, float>.Broadcast("Play_sound", "plane_red_explo", 0.1f, MessengerMode.DONT_REQUIRE_LISTENER);

        if (AOE == 0)
        {
            // If the bullet in this slot is still flying, a new one is inserted at this index, so
            // the pool grows and the flying bullet shifts to the next slot untouched.
            if (ActiveBullet[bulletCount].activeInHierarchy)
            {
                ActiveBullet.Insert(bulletCount, Instantiate(BulletPrefab[(int)myElement], transform));
            }
            var bullet = ActiveBullet[bulletCount];
            bullet.transform.position = AttackPoint.position;
            bullet.transform.LookAt(mTarget.AttackPoint.position);
            bullet.SetActive(true);
            // Flies at 100 units per second; the closure captures the local bullet, so later
            // reindexing of the list does not change which object is hidden.
            ActiveBullet[bulletCount].transform.DOMove(mTarget.AttackPoint.position, 100f).SetSpeedBased().onComplete += delegate
              {
                  bullet.SetActive(false);
              };

            bulletCount = bulletCount + 1 >= ActiveBullet.Count ? 0 : bulletCount + 1;
        }

        MyAnimator.SetTrigger(CurrentTrigger);

    }

    private void Update()
    {
    }


    protected override void Start()
    {
        base.Start();

        ActiveExplosion = new List<GameObject>();
        ActiveExplosion.Add(Instantiate(ExplosionPrefabs[(int)myElement], transform));
        ActiveExplosion[0].SetActive(false);

        ActiveBullet = new List<GameObject>();
        ActiveBullet.Add(Instantiate(BulletPrefab[(int)myElement], transform));
        ActiveBullet[0].SetActive(false);
    }

    protected override void OnLevelUpEvent(TowerBase towerBase)
    {
        // Captured before the base call updates AOE, so the splash model is set only on the level
        // where AOE first becomes positive.
        bool hadNoAoe = AOE <= 0;

        base.OnLevelUpEvent(towerBase);

        if (AOE > 0 && hadNoAoe)
        {
            SetNewModel(SplashGatling);
            while(ImpactExplosion.Count < ImpactsCount)
            {
                ImpactExplosion.Add(Instantiate(ImpactsPrefabs[(int)myElement], transform));
                ImpactExplosion[ImpactExplosion.Count - 1].SetActive(false);
            }
        }
            
    }

    protected override void SetNewModel(GameObject newModel)
    {
        base.SetNewModel(newModel);

        var data = CurrentModel.GetComponent<GatlingData>();

        originExplosion = data.originExplosion;
        MyAnimator.avatar = data.MyAvatar;
        CurrentTrigger = data.AttackTrigger;

        originBulletCaseLeft = data.originBulletCaseLeft;
        originBulletCaseRight = data.originBulletCaseRight;
        
        LookPoint = data.LookPoint;

        // Grows the explosion pool to one per muzzle origin; it never shrinks when a model has
        // fewer.
        for (int i = ActiveExplosion.Count; i < originExplosion.Length; i++)
        {
            ActiveExplosion.Add(Instantiate(ExplosionPrefabs[(int)myElement], transform));
            ActiveExplosion[i].SetActive(false);
        }
    }
}
