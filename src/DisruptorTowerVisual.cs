/*
 * Draws an instant lightning beam from the tower to a target or ground point, then shows an impact
 * effect at its end. SetUpEffects instantiates the element's charge ball, idle lightning, beam
 * texture and impact effect under towerObject. Each attack shrinks the ball and regrows it over
 * the attack delay, while ShowNewLightShoot runs the beam, sound, hit callback and impact in timed
 * steps. Update keeps the beam's end on the target, turns MoveTower toward it and scrolls the beam
 * texture while the beam object is active. beamTarget is the state the coroutine and Update share.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class DisruptorTowerVisual : TowerVisual
{
    private Transform LightningBall;
    private Transform tempLighting;
    [SerializeField] private LineRenderer lightning;
    [SerializeField] private GameObject lightningExplosion;
    [SerializeField] private GameObject towerObject;
    [SerializeField] private GameObject whiteBall;
    [SerializeField] private GameObject WhiteLightning;
    [SerializeField] private GameObject airBall;
    [SerializeField] private GameObject airLightning;
    [SerializeField] private GameObject earthBall;
    [SerializeField] private GameObject earthLightning;
    [SerializeField] private GameObject waterBall;
    [SerializeField] private GameObject waterLightning;
    [SerializeField] private GameObject fireBall;
    [SerializeField] private GameObject fireLightning;
    [SerializeField] private Texture NoneLineTexture;
    [SerializeField] private GameObject NoneAoeEffect;
    [SerializeField] private Texture WaterLineTexture;
    [SerializeField] private GameObject WaterAoeEffect;
    [SerializeField] private Texture AirLineTexture;
    [SerializeField] private GameObject AirAoeEffect;
    [SerializeField] private Texture EarthLineTexture;
    [SerializeField] private GameObject EarthAoeEffect;
    [SerializeField] private Texture FireLineTexture;
    [SerializeField] private GameObject FireAoeEffect;
    private ITarget beamTarget;
    private Vector3 posN;

    /// <summary>
    /// Left empty on purpose so the base aiming does nothing; Update turns MoveTower toward the
    /// target (or the shot's point) while the beam is visible.
    /// </summary>
    protected override void LookAt(Vector3 pointToLook, bool isAttack = false)
    {

    }

    /// <summary>
    /// Regrows the charge ball after a shot: it rises to local height 5.54 in half the time and
    /// scales uniformly to 1.3 over the full time, so with AttackDelay 2 it reaches its height
    /// after 1 second and full size after 2.
    /// </summary>
    private void RestartLightningBall(float time)
    {
        LightningBall.DOLocalMoveY(5.54f, time / 2);
        LightningBall.DOScale(1.3f, time);
    }

    protected override void OnAttackEvent(IAttacker attacker, Vector3 point, ITarget target, System.Action<float, float, Vector3> OnAttackConnected)
    {
        if (target != null)
        {
            LookAt(target.GlobalPosition, true);
        }
        else if ((point - this.transform.position).magnitude > epsilon)
        {
            LookAt(point, true);
        }

        // The hit callback is queued here and taken back out by the coroutine once the beam is
        // drawn.
        OnAttackConnectedQueue.Enqueue(OnAttackConnected);
        shootPoint = point;

        // Resets the ball to zero size at the local origin so RestartLightningBall grows it from
        // nothing.
        LightningBall.localScale = new Vector3(0, 0, 0);
        LightningBall.localPosition = Vector3.zero;

        StartCoroutine(ShowNewLightShoot(attacker, target));

        RestartLightningBall(attacker.AttackDelay);
    }

    protected IEnumerator ShowNewLightShoot(IAttacker attacker, ITarget target)
    {
        // Kept in a field so Update can follow the target while the beam is active; a shot at a
        // ground point (no target) ends at that point.
        beamTarget = target;

        lightning.SetPosition(0, AttackPoint.position);
        // With no target the beam ends at shootPoint, which OnAttackEvent set just before starting
        // this coroutine.
        lightning.SetPosition(1, target != null ? target.AttackPoint.position : shootPoint);
        lightning.gameObject.SetActive(true);

        lightningExplosion.transform.position = lightning.GetPosition(1);

        yield return new WaitForEndOfFrame();

        // Scale is AOE for splash shots and 0.5 otherwise, e.g. AOE 3 gives 3*2/2 = 3, while AOE 0
        // gives 1/2.
        lightningExplosion.transform.localScale = Vector3.one * (AOE > 0 ? AOE * 2 : 1) / 2;

        mTarget = target;
        drawShoot = true;
        // Splash shots play a different impact sound than single-target shots.
        Messenger<string, float>.Broadcast("Play_sound", AOE > 0 ? "mystic_explosion_lightning" : "LightningImpact1", 0.1f, MessengerMode.DONT_REQUIRE_LISTENER);

        if (OnAttackConnectedQueue != null)
        {
            // Callbacks come out in the order OnAttackEvent queued them; the hit is reported as
            // connected at this moment, with arguments 0, 1 and a zero vector.
            var onConnected = OnAttackConnectedQueue.Dequeue();
            if (onConnected != null)
                onConnected(0, 1, Vector3.zero);
        }

        // The beam stays visible for 0.1 seconds, then gives way to the impact effect, which lasts
        // half the attack delay (0.5 seconds for a delay of 1).
        yield return new WaitForSeconds(.1f);
        lightningExplosion.gameObject.SetActive(true);
        lightning.gameObject.SetActive(false);
        drawShoot = false;
        
        yield return new WaitForSeconds(attacker.AttackDelay / 2);
        lightningExplosion.gameObject.SetActive(false);
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void SetUpEffects()
    {
        switch (myElement)
        {
            case ElementType.None:
                // Each element instantiates its own ball, idle lightning and impact prefab as
                // children of towerObject and sets the beam texture; the serialized
                // lightningExplosion prefab reference is replaced by the instance.
                LightningBall = NGUITools.AddChild(towerObject, whiteBall).transform;
                tempLighting = NGUITools.AddChild(towerObject, WhiteLightning).transform;
                lightning.material.mainTexture = NoneLineTexture;
                lightningExplosion = NGUITools.AddChild(towerObject, NoneAoeEffect);
                break;
            case ElementType.Water:
                LightningBall = NGUITools.AddChild(towerObject, waterBall).transform;
                tempLighting = NGUITools.AddChild(towerObject, waterLightning).transform;
                lightning.material.mainTexture = WaterLineTexture;
                lightningExplosion = NGUITools.AddChild(towerObject, WaterAoeEffect);
                break;
            case ElementType.Air:
                LightningBall = NGUITools.AddChild(towerObject, airBall).transform;
                tempLighting = NGUITools.AddChild(towerObject, airLightning).transform;
                lightning.material.mainTexture = AirLineTexture;
                lightningExplosion = NGUITools.AddChild(towerObject, AirAoeEffect);
                break;
            case ElementType.Earth:
                LightningBall = NGUITools.AddChild(towerObject, earthBall).transform;
                tempLighting = NGUITools.AddChild(towerObject, earthLightning).transform;
                lightning.material.mainTexture = EarthLineTexture;
                lightningExplosion = NGUITools.AddChild(towerObject, EarthAoeEffect);
                break;
            case ElementType.Fire:
                LightningBall = NGUITools.AddChild(towerObject, fireBall).transform;
                tempLighting = NGUITools.AddChild(towerObject, fireLightning).transform;
                lightning.material.mainTexture = FireLineTexture;
                lightningExplosion = NGUITools.AddChild(towerObject, FireAoeEffect);
                break;
        }

        LightningBall.localPosition = new Vector3(0, 5.4f, 0);
        LightningBall.rotation = Quaternion.Euler(new Vector3(0, 90, 0));

        tempLighting.localPosition = new Vector3(0, 1.35f, 0);
        tempLighting.rotation = Quaternion.Euler(new Vector3(-90, 180, 0));

        // Starts hidden; ShowNewLightShoot turns it on after the beam flash.
        lightningExplosion.gameObject.SetActive(false);
    }

    protected override void DisableEffects()
    {
        LightningBall?.gameObject.SetActive(false);

        tempLighting?.gameObject.SetActive(false);
    }

    private void Update()
    {
        // Runs only while the beam object is active, which ShowNewLightShoot limits to about 0.1
        // seconds per shot.
        if (lightning.gameObject.activeInHierarchy)
        {
            posN = beamTarget != null ? beamTarget.GlobalPosition : lightning.GetPosition(1);
            // Flattening the look point to the turret's height makes the turn a pure yaw.
            posN.y = MoveTower.position.y;
            MoveTower.LookAt(posN, Vector3.up);
            if (beamTarget != null)
                lightning.SetPosition(1, beamTarget.AttackPoint.position);

            // Tiling follows beam length so the texture is not stretched: one repeat per 3 units,
            // so a 9 unit beam repeats it 3 times. The offset then scrolls 8 texture units per
            // second to animate the bolt.
            lightning.sharedMaterial.mainTextureScale = new Vector2(Vector3.Distance(lightning.GetPosition(0), lightning.GetPosition(1)) / 3, 1);
            lightning.sharedMaterial.mainTextureOffset -= new Vector2(Time.deltaTime * 8, 0);
        }
    }
}
