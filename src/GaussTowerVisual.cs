/*
 * Shows a tower that fires pooled projectiles while an element-specific charge effect builds up
 * between shots. OnAttackEvent starts ShowShoot, which reuses a free GaussTowerProjectile or
 * creates one under the UnitsMap object, and a frame later hands it the target point, element,
 * range, delay and hit callback; the charge restarts over the attack delay. When a level-up leaves
 * AOE positive, the model is replaced and the charge comes from its PlasmaModelData. Update keeps
 * MoveTower yawed toward mTarget.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GaussTowerVisual : TowerVisual
{
    [SerializeField] private GameObject GaussTowerProjectilePrefab;
    [SerializeField] private GaussTowerCharge noneCharge;
    [SerializeField] private GaussTowerCharge fireCharge;
    [SerializeField] private GaussTowerCharge waterCharge;
    [SerializeField] private GaussTowerCharge airCharge;
    [SerializeField] private GaussTowerCharge earthCharge;
    [SerializeField] private GameObject gaussWithAOEModel;
    private GaussTowerCharge currCharge;
    private Vector3 posT;

    /// <summary>
    /// Projectile pool; entries are never removed, only reused once isFree is set.
    /// </summary>
    private List<GaussTowerProjectile> projectiles = new List<GaussTowerProjectile>();

    protected override void OnAttackEvent(IAttacker attacker, Vector3 point, ITarget target, System.Action<float, float, Vector3> OnAttackConnected)
    {
        mTarget = target;
        StartCoroutine(ShowShoot(attacker, target, OnAttackConnected));

        if (currCharge != null)
            currCharge.Charge(attacker.AttackDelay);
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void SetUpEffects()
    {
        switch (myElement)
        {
            case ElementType.Air:
                currCharge = airCharge;
                break;
            case ElementType.Earth:
                currCharge = earthCharge;
                break;
            case ElementType.Fire:
                currCharge = fireCharge;
                break;
            case ElementType.None:
                currCharge = noneCharge;
                break;
            case ElementType.Water:
                currCharge = waterCharge;
                break;
        }

        currCharge.Activate(true);
    }

    protected override void DisableEffects()
    {
        currCharge?.Activate(false);
    }

    private void UpgradeToAOE()
    {
        SetNewModel(gaussWithAOEModel);

        // Charge effects now come from the new model, so the serialized ones are no longer used
        // after this.
        var data = CurrentModel.GetComponent<PlasmaModelData>();

        switch (myElement)
        {
            case ElementType.Air:
                currCharge = data.airCharge;
                break;
            case ElementType.Earth:
                currCharge = data.earthCharge;
                break;
            case ElementType.Fire:
                currCharge = data.fireCharge;
                break;
            case ElementType.None:
                currCharge = data.noneCharge;
                break;
            case ElementType.Water:
                currCharge = data.waterCharge;
                break;
        }

        currCharge.Activate(true);
    }

    protected override void OnLevelUpEvent(TowerBase towerBase)
    {
        base.OnLevelUpEvent(towerBase);

        if (AOE > 0)
        {
            // This runs on each level-up while AOE is positive, not only the first, so the old
            // charge is switched off before the model and charge are replaced again.
            currCharge?.Activate(false);

            UpgradeToAOE();
        }
    }

    protected override IEnumerator ShowShoot(IAttacker attacker, ITarget target, System.Action<float, float, Vector3> OnAttackConnected)
    {
        GaussTowerProjectile gtp = null;

        foreach (var item in projectiles)
        {
            if (item.isFree)
            {
                gtp = item;
                break;
            }
        }

        if (gtp == null)
        {
            gtp = NGUITools.AddChild(GameObject.Find("UnitsMap"), GaussTowerProjectilePrefab).GetComponent<GaussTowerProjectile>();

            projectiles.Add(gtp);
        }

        // Waits one frame, so Init reads the target's position and the tower's AttackPoint as they
        // are then, not at attack time.
        yield return null;

        Messenger<string, float>.Broadcast("Play_sound", "gaus_gun", 0.1f, MessengerMode.DONT_REQUIRE_LISTENER);
        gtp.Init(mTarget.AttackPoint.position, myElement, AttackPoint.position, OnAttackConnected, attacker.AOERange, attacker.AttackDelay);
    }

    private void Update()
    {
        if (mTarget != null)
        {
            posT = mTarget.GlobalPosition;
            // Only yaw: the look point is held at the turret's height.
            posT.y = MoveTower.position.y;
            MoveTower.LookAt(posT, Vector3.up);
        }
    }
}
