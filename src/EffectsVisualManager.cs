/*
 * Pools and drives the visuals of combat: projectiles, laser and lightning lines, status markers
 * on units, crit text, burning pools and arcs between rocket disablers and towers. Awake puts the
 * first instance in the static Link, which callers use to reach it. Most visuals come from a pool
 * (a stack of free objects, a list scanned for inactive ones, or a colour marker) and go back
 * through a matching Remove call, the end of a tween or coroutine, or Update. Each frame Update
 * redraws the active disabler arcs, keeps laser and lightning lines stretched between their two
 * attack points, and takes back lines whose expiry time has passed.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class EffectsVisualManager : MonoBehaviour
{
    /// <summary>
    /// Set by Awake to the first instance that wakes; later instances remove their own component
    /// and leave this unchanged.
    /// </summary>
    public static EffectsVisualManager Link;

    /// <summary>
    /// Laser and lightning attacks whose lines Update still has to position or take back; each
    /// entry carries an absolute expiry time in Time.time seconds.
    /// </summary>
    private List<AttackEffectsData> LaserList = new List<AttackEffectsData>();

    [SerializeField]
    private List<GameObject> LaserRender;

    [SerializeField]
    private GameObject[] LaserDestruction;

    [SerializeField]
    private GameObject[] BulletPrefabs;

    [SerializeField]
    private GameObject GaussTowerProjectilePrefab;

    [SerializeField]
    private GameObject[] MortarBullet;

    [SerializeField]
    private GameObject LightningBeamPrefab;

    [SerializeField]
    private Texture[] LightningTexture;

    [SerializeField]
    private GameObject RocketPrefab;

    public VisualEffect AOEDamageOnKill;
    public VisualEffect AOEStunOnKill;
    public VisualEffect AOESlowOnKill;

    public BurnEffectVisual BurnPrefab;
    /// <summary>
    /// Maps each target to the burn marker it wears. It is created on the first AddBurn, and
    /// entries move back to FreeBurnEffect on RemoveBurn.
    /// </summary>
    private Dictionary<ITarget, BurnEffectVisual> BurnEffectsInUse;
    private Stack<BurnEffectVisual> FreeBurnEffect;

    public DesolEffectVisual DesolPrefab;
    private Dictionary<ITarget, DesolEffectVisual> DesolEffectsInUse;
    private Stack<DesolEffectVisual> FreeDesolEffect;

    public ChargeVisual ChargePrefab;
    private Dictionary<TowerBase, ChargeVisual> ChargeEffectsInUse;
    private Stack<ChargeVisual> FreeChargeEffect;

    public TextMesh TextPrefab;
    private Stack<TextMesh> FreeTexts;

    private Stack<AOEBurnVisual> FreeAOEBurnEffect;
    private int[] AoeBurnPoolCount;
    public AOEBurnVisual AoeBurnPrefab;

    private List<AOEBurnVisual>[] AoeBurnObjectPool;

    public SlowEffectVisual SlowPrefab;

    private Dictionary<ITarget, StunEffectVisual> StunEffectsInUse;
    private Stack<StunEffectVisual> FreeStunEffect;
    public StunEffectVisual StunPrefab;

    private Dictionary<ITarget, FearEffectVisual> FearEffectsInUse;
    private Stack<FearEffectVisual> FreeFearEffect;
    public FearEffectVisual FearPrefab;

    /// <summary>
    /// A HashSet, so a material added several times is stored once.
    /// </summary>
    private HashSet<Material> MaterialsToMove = new HashSet<Material>();
    private const float textureScrollSpeed = 8f;
    private const float textureLengthScale = 3f;

    /// <summary>
    /// Scratch control point for DrawArc, rewritten on every call.
    /// </summary>
    private Vector3 middleDisablerPoint;
    private const float textureScrollSpeedDisabler = 1f;
    private const float textureLengthScaleDisabler = 5f;
    private const float disablerArcHeight = 7f;
    private List<LineRenderer> towerDisableRenderersList = new List<LineRenderer>();
    /// <summary>
    /// One arc per disabler–tower pair. AddRocketDisableVisual keeps at most one entry per tower,
    /// and CheckActiveDisablers redraws every entry each frame.
    /// </summary>
    private Dictionary<MPair<RocketDisabler, TowerBase>, LineRenderer> activeDisablers = new Dictionary<MPair<RocketDisabler, TowerBase>, LineRenderer>();
    /// <summary>
    /// Scratch key shared by AddRocketDisableVisual and RemoveRocketDisableVisual. Each sets it
    /// while looping over activeDisablers and clears it after the removal, because removing inside
    /// the foreach would throw.
    /// </summary>
    MPair<RocketDisabler, TowerBase> neededKey;

    [SerializeField]
    private GameObject TowerDisablePrefab;

    [SerializeField]
    private GameObject PaladinEffect;
    private Stack<GameObject> FreePaladinEffect = new Stack<GameObject>();

    private List<LineRenderer> tempLineRenderer = new List<LineRenderer>();
    private List<GameObject> tempEndLasers = new List<GameObject>();
    private List<GaussTowerProjectile> GaussTowerProjectileList = new List<GaussTowerProjectile>();
    private List<GameObject> bulletList = new List<GameObject>();
    private List<GameObject> mortarBulletList = new List<GameObject>();
    private List<LineRenderer> LightningLineRendererList = new List<LineRenderer>();
    private List<RocketTowerProjectile> rocketsList = new List<RocketTowerProjectile>();
    /// <summary>
    /// Any colour other than pure white marks a lightning line as in use. Update sets startColor
    /// back to white to free it.
    /// </summary>
    private Color initLightningColor = new Color(.95f, .95f, .95f);

    private List<AOEOnKillVisualEffect> AOEOnKillEffects = new List<AOEOnKillVisualEffect>();

    /// <summary>
    /// Scratch midpoint for the mortar arc; it is read right after it is computed, before any tween
    /// starts.
    /// </summary>
    Vector3 tmp;
    LineRenderer lineRenderer;

    /// <summary>
    /// Only AOEOnKill produces a visual; OnDie, OnHit and any other type return without doing
    /// anything.
    /// </summary>
    public void ShowEffect(Vector3 pos, EffectType type, ElementType element,ModulePrototype[] modes, float aoe)
    {
        switch (type)
        {
            case EffectType.AOEOnKill:
                ShowAOEOnKillEffect(pos, element,modes, aoe);
                break;
            case  EffectType.OnDie:
                break;
            case EffectType.OnHit:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Starts the secondary-attack visual for the tower kind named by mBasis.Name. Every branch
    /// overwrites the time argument. Laser and Disruptor queue lines for Update and call OnComplete
    /// at once. Gauss, Arrows/Rocket and Mortar call OnComplete when each projectile lands, so with
    /// three targets OnComplete runs three times. Names that match no case draw nothing and never
    /// call OnComplete.
    /// </summary>
    public void DrawAdditionalAttack(ElementType element, Basis mBasis, System.Action OnComplete, ITarget originalTarget, float time = 0f, params ITarget[] targets)
    {
        var attackEffData = new AttackEffectsData();
        // The random suffix, 10000 to 999998, gives entries from the same tower different names.
        attackEffData.towerName = mBasis.name + "_" + Random.Range(10000, 999999);
        attackEffData.element = element;
        attackEffData.OnComplete = OnComplete;
        attackEffData.originalTarget = originalTarget;
        attackEffData.targets = targets;
        attackEffData.time = time;
        switch (mBasis.Name)
        {
            case "LaserPremium":
            case "Laser":
                {
                    attackEffData.time = 0.3f;
                    attackEffData.isLightning = false;
                    // One line and one end object per target, both created inactive. Update turns
                    // the lines on and positions them on the next frame, so the index of a line
                    // matches the index of its target.
                    foreach (var target in attackEffData.targets)
                    {
                        attackEffData.laserLineList.Add(GetLaserLineRederer(element));
                        attackEffData.laserLineList[attackEffData.laserLineList.Count - 1].gameObject.SetActive(false);
                        attackEffData.LaserEnd.Add(GetEndLaserObject(element));
                        attackEffData.LaserEnd[attackEffData.LaserEnd.Count - 1].gameObject.SetActive(false);
                    }
                    // Expiry is checked in Update against Time.time, so it is added once, whatever
                    // the number of targets.
                    attackEffData.time += Time.time;
                    LaserList.Add(attackEffData);
                    // Called before the lines are shown. The laser visual runs on its own and does
                    // not hold up the caller.
                    OnComplete();
                }
                break;

            case "Gauss":
            case "GaussPremium":
                {
                    attackEffData.time = 0.3f;
                    foreach (var target in attackEffData.targets)
                    {
                        var projectile = GetGaussTowerProjectile();
                        // A null target is skipped, so OnComplete runs only for targets that got a
                        // projectile.
                        if (target != null && projectile != null)
                            projectile.Init(target.AttackPoint.position, element, originalTarget.AttackPoint.position,
                                (_, __, ___) => 
                                {
                                    OnComplete();
                                }, 0f, attackEffData.time);
                    }
                }
                break;
            case "Arrows":
            case "Rocket":
            case "RocketPremium":
                {
                    attackEffData.time = 0.3f;
                    foreach (var target in attackEffData.targets)
                    {
                        if (target != null && originalTarget != null)
                        {
                            // Each bullet starts at the original target's attack point and flies
                            // to the chained target.
                            var bullet = GetGatlingBullet(element);
                            bullet.transform.position = originalTarget.AttackPoint.position;
                            bullet.transform.LookAt(target.AttackPoint.position);
                            bullet.SetActive(true);
                            // SetSpeedBased makes 50 a speed in units per second, so flight time
                            // grows with distance. Deactivating the bullet on arrival is what
                            // frees it, because GetGatlingBullet reuses inactive bullets.
                            bullet.transform.DOMove(target.AttackPoint.position, 50).SetSpeedBased().onComplete += () =>
                            {
                                bullet.SetActive(false);
                                OnComplete();
                            };
                        }
                    }
                }
                break;
            case "Mortar":
                {
                    attackEffData.time = 0.3f;
                    foreach (var target in attackEffData.targets)
                    {
                        if (target != null && originalTarget != null)
                        {
                            var bullet = GetMortarBullet(element);
                            bullet.transform.position = originalTarget.AttackPoint.position;
                            bullet.transform.LookAt(target.AttackPoint.position);
                            bullet.SetActive(true);
                            // The first leg ends 1 unit above the midpoint. For origin (0,0,0) and
                            // target (4,0,0) it flies to (2,1,0), then on to the target.
                            tmp = (target.AttackPoint.position + originalTarget.AttackPoint.position) / 2;
                            tmp.y += 1;
                            bullet.transform.DOMove(tmp, 10).SetSpeedBased().onComplete += () =>
                            {
                                // The target position is read when the second leg starts, so the
                                // shell lands where the target is at that moment, not where it was
                                // at launch.
                                bullet.transform.DOMove(target.AttackPoint.position, 10).SetSpeedBased().onComplete += () =>
                                {
                                    bullet.SetActive(false);
                                    OnComplete();
                                };
                            };
                        }
                    }
                }
                break;
            case "Disruptor":
                {
                    // Disruptor lightning stays for 0.2 s per target.
                    attackEffData.time = .2f;
                    attackEffData.isLightning = true;
                    var i = 0;
                    foreach (var target in attackEffData.targets)
                    {
                        i++;
                        // Lightning lines come from their own pool and are marked in use by
                        // colour, not taken from the laser free list.
                        attackEffData.laserLineList.Add(GetLightningLineRenderer(element));
                        attackEffData.laserLineList[attackEffData.laserLineList.Count - 1].gameObject.SetActive(false);

                        // The lines last 0.2 s for each target, counted from Time.time. The result
                        // sets when Update hides the lightning lines.
                        attackEffData.time = .2f * i + Time.time;
                    }
                    LaserList.Add(attackEffData);
                    OnComplete();
                }
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Records a shared material in MaterialsToMove.
    /// </summary>
    internal void MoveTexture(Material sharedMaterial)
    {
        MaterialsToMove.Add(sharedMaterial);
    }

    /// <summary>
    /// Puts a burn marker on a target, taken from the free stack or newly instantiated. It is
    /// parented to the target's attack point so it moves with the target.
    /// </summary>
    public void AddBurn(ITarget t)
    {
        if (BurnEffectsInUse == null)
        {
            BurnEffectsInUse = new Dictionary<ITarget, BurnEffectVisual>();
        }
        // A target burnt by two sources (a Burn module and the stun skill) keeps the one marker.
        if (BurnEffectsInUse.ContainsKey(t))
            return;
        if(FreeBurnEffect != null && FreeBurnEffect.Count > 0)
        {
            BurnEffectsInUse.Add(t,  FreeBurnEffect.Pop());

        }
        else
        {
            BurnEffectsInUse.Add(t, Instantiate(BurnPrefab));

        }
        BurnEffectsInUse[t].gameObject.SetActive(true);
        BurnEffectsInUse[t].transform.parent = t.AttackPoint;
        // World position 2 units along the attack point's up axis, set after parenting, so the
        // offset keeps its size whatever the parent's scale.
        BurnEffectsInUse[t].transform.position = t.AttackPoint.position + t.AttackPoint.up * 2;

    }

    /// <summary>
    /// Frees a target's burn marker. It is hidden and parented back to this manager, so it is not
    /// destroyed with the target's object and can be popped by the next AddBurn. A target without a
    /// marker is ignored.
    /// </summary>
    public void RemoveBurn(ITarget t)
    {
        if (FreeBurnEffect == null)
        {
            FreeBurnEffect = new Stack<BurnEffectVisual>();
        }
        if(!BurnEffectsInUse.ContainsKey(t))
        {
            return;
        }
        BurnEffectsInUse[t].gameObject.SetActive(false);
        BurnEffectsInUse[t].transform.parent = this.transform;
        FreeBurnEffect.Push(BurnEffectsInUse[t]);
        BurnEffectsInUse.Remove(t);
    }

    /// <summary>
    /// Puts a desolation marker at the target's attack point, pooled like the burn marker.
    /// </summary>
    public void AddDesol(ITarget t)
    {
        if (DesolEffectsInUse == null)
        {
            DesolEffectsInUse = new Dictionary<ITarget, DesolEffectVisual>();
        }
        if (FreeDesolEffect != null && FreeDesolEffect.Count > 0)
        {
            DesolEffectsInUse.Add(t, FreeDesolEffect.Pop());

        }
        else
        {
            DesolEffectsInUse.Add(t, Instantiate(DesolPrefab));

        }
        DesolEffectsInUse[t].gameObject.SetActive(true);
        DesolEffectsInUse[t].transform.parent = t.AttackPoint;
        DesolEffectsInUse[t].transform.position = t.AttackPoint.position ;

    }

    /// <summary>
    /// Hides the desolation marker, parents it back here and pushes it onto the free stack; targets
    /// without one are ignored.
    /// </summary>
    public void RemoveDesol(ITarget t)
    {
        if (FreeDesolEffect == null)
        {
            FreeDesolEffect = new Stack<DesolEffectVisual>();
        }
        if (!DesolEffectsInUse.ContainsKey(t))
        {
            return;
        }
        DesolEffectsInUse[t].gameObject.SetActive(false);
        DesolEffectsInUse[t].transform.parent = this.transform;
        FreeDesolEffect.Push(DesolEffectsInUse[t]);
        DesolEffectsInUse.Remove(t);
    }

    /// <summary>
    /// Hangs a charge display on a tower at a fixed local offset and starts its text at 0;
    /// SetChargeValue updates it later.
    /// </summary>
    public void AddCharge(TowerBase t)
    {
        if (ChargeEffectsInUse == null)
        {
            ChargeEffectsInUse = new Dictionary<TowerBase, ChargeVisual>();
        }
        if (FreeChargeEffect != null && FreeChargeEffect.Count > 0)
        {
            ChargeEffectsInUse.Add(t, FreeChargeEffect.Pop());

        }
        else
        {
            ChargeEffectsInUse.Add(t, Instantiate(ChargePrefab));

        }
        ChargeEffectsInUse[t].gameObject.SetActive(true);
        ChargeEffectsInUse[t].transform.parent = t.gameObject.transform;
        ChargeEffectsInUse[t].transform.localPosition = new Vector3(2.28f, 4.01f, 0.38f);
        ChargeEffectsInUse[t].SetText(0);
    }

    /// <summary>
    /// Silently ignores towers that have no charge display, including calls made before the first
    /// AddCharge.
    /// </summary>
    public void SetChargeValue(TowerBase t, float percent)
    {
        if (ChargeEffectsInUse == null || !(ChargeEffectsInUse.ContainsKey(t)))
            return;

        ChargeEffectsInUse[t].SetText(percent);
    }

    /// <summary>
    /// Takes back a tower's charge display the same way RemoveBurn does.
    /// </summary>
    public void RemoveCharge(TowerBase t)
    {
        if (FreeChargeEffect == null)
        {
            FreeChargeEffect = new Stack<ChargeVisual>();
        }
        if (!ChargeEffectsInUse.ContainsKey(t))
        {
            return;
        }
        ChargeEffectsInUse[t].gameObject.SetActive(false);
        ChargeEffectsInUse[t].transform.parent = this.transform;
        FreeChargeEffect.Push(ChargeEffectsInUse[t]);
        ChargeEffectsInUse.Remove(t);
    }

    /// <summary>
    /// Shows a floating red "crit!" label above the object, reusing a pooled TextMesh when there is
    /// one.
    /// </summary>
    internal void ShowCrit(GameObject t)
    {
        if (FreeTexts == null)
        {
            FreeTexts = new Stack<TextMesh>();
        }
        TextMesh text;
        if (FreeTexts != null && FreeTexts.Count > 0)
        {
            text = FreeTexts.Pop();

        }
        else
        {
            // New labels are parented to this manager, so pooled labels stay under it between
            // uses.
            text = Instantiate(TextPrefab, transform);
        }
        text.gameObject.SetActive(true);
        text.transform.position = t.transform.position + Vector3.up * 3;
        text.text = "crit!";
        // Assigning Color.red also brings alpha back to 1 after the last use faded it to 0.
        text.color = Color.red;
        // Rises from 3 to 5.5 units above the object over 2 s, then returns the label to the pool.
        // The label's position is fixed at start and does not follow the object.
        text.transform.DOMove(t.transform.position + Vector3.up * 5.5f, 2.0f).onComplete += () => ReturnTextToPool(text);
        text.transform.rotation = Quaternion.Euler(-65, 90, 0);
        // Fades alpha to 0 over the same 2 s as the rise, so the label is invisible by the time it
        // is pooled.
        DOTween.To(() => text.color.a,
            x => text.color = new Color(text.color.r, text.color.g, text.color.b, x),
            0, 2);

    }

    /// <summary>
    /// Hides the label and pushes it back. ShowCrit creates FreeTexts before it schedules this
    /// call.
    /// </summary>
    public void ReturnTextToPool(TextMesh t)
    {
        t.gameObject.SetActive(false);
        FreeTexts.Push(t);
        
    }

    /// <summary>
    /// Places a burning pool at spawnPos, scaled evenly by actualPoolAOE (for example 3 gives scale
    /// (3,3,3)). Activate gets the duration and the per-target damage callback.
    /// </summary>
    internal void SetUpAoeBurn(float actualPoolAOE, float actualDuration, System.Action<ITarget> onDPS, ElementType elementType, Vector3 spawnPos)
    {
        if (FreeAOEBurnEffect == null)
        {
            FreeAOEBurnEffect = new Stack<AOEBurnVisual>();
        }
        AOEBurnVisual aoeBurn;
        if (FreeAOEBurnEffect != null && FreeAOEBurnEffect.Count > 0)
        {
            aoeBurn = FreeAOEBurnEffect.Pop();

        }
        else
        {
            aoeBurn = Instantiate(AoeBurnPrefab, transform);
        }
        aoeBurn.transform.position = spawnPos;
        aoeBurn.transform.localScale = Vector3.one * actualPoolAOE;
        aoeBurn.Activate(actualDuration, onDPS);
    }

    /// <summary>
    /// Pushes the visual back for the next SetUpAoeBurn. It does not deactivate it or stop its
    /// effect; SetUpAoeBurn calls Activate again on reuse.
    /// </summary>
    public void FreeAoeBurn(AOEBurnVisual vis)
    {
        FreeAOEBurnEffect.Push(vis);
    }

    /// <summary>
    /// A new slow visual is instantiated on every call, without pooling, at the origin of the
    /// UnitVisual found in the target's children. The target must be a MonoBehaviour that has such
    /// a child.
    /// </summary>
    public void AddSlow(ITarget t)
    {
        var go = Instantiate(SlowPrefab, (t as MonoBehaviour).GetComponentInChildren<UnitVisual>().transform);
        go.transform.localPosition = Vector3.zero;
        go.SetTarget();
    }

    public void RemoveSlow(ITarget t)
    {

    }

    #region Stun
    /// <summary>
    /// Parents the stun marker to the unit's visual object at its local origin, so it follows the
    /// model rather than the attack point.
    /// </summary>
    public void AddStunVisual(ITarget t)
    {
        if (StunEffectsInUse == null)
        {
            StunEffectsInUse = new Dictionary<ITarget, StunEffectVisual>();
        }
        // A target stunned by two sources (a stun module and the stun skill) keeps the one marker.
        if (StunEffectsInUse.ContainsKey(t))
            return;
        if (FreeStunEffect != null && FreeStunEffect.Count > 0)
        {
            StunEffectsInUse.Add(t, FreeStunEffect.Pop());

        }
        else
        {
            StunEffectsInUse.Add(t, Instantiate(StunPrefab));

        }
        StunEffectsInUse[t].transform.parent = t.MyUnitVisual.MyGameObject.transform;
        StunEffectsInUse[t].gameObject.SetActive(true);
        StunEffectsInUse[t].transform.localPosition = Vector3.zero;

    }

    /// <summary>
    /// Hides the stun marker, parents it back to this manager and pushes it onto the free stack;
    /// targets without a marker are ignored.
    /// </summary>
    public void RemoveStunVisual(ITarget t)
    {
        if (FreeStunEffect == null)
        {
            FreeStunEffect = new Stack<StunEffectVisual>();
        }
        if (!StunEffectsInUse.ContainsKey(t))
        {
            return;
        }
        StunEffectsInUse[t].gameObject.SetActive(false);
        StunEffectsInUse[t].transform.parent = this.transform;
        FreeStunEffect.Push(StunEffectsInUse[t]);
        StunEffectsInUse.Remove(t);
    }
    #endregion
    #region Fear
    /// <summary>
    /// Fear markers are placed 2 units above the unit visual's origin. Unlike burn and stun, there
    /// is no check for a marker the target already has.
    /// </summary>
    public void AddFearVisual(ITarget t)
    {
        if (FearEffectsInUse == null)
        {
            FearEffectsInUse = new Dictionary<ITarget, FearEffectVisual>();
        }
        if (FreeFearEffect != null && FreeFearEffect.Count > 0)
        {
            FearEffectsInUse.Add(t, FreeFearEffect.Pop());

        }
        else
        {
            FearEffectsInUse.Add(t, Instantiate(FearPrefab));

        }
        FearEffectsInUse[t].transform.parent = t.MyUnitVisual.MyGameObject.transform;
        FearEffectsInUse[t].gameObject.SetActive(true);
        FearEffectsInUse[t].transform.localPosition = new Vector3(0, 2f, 0);

    }

    /// <summary>
    /// Takes back a fear marker the same way RemoveStunVisual does.
    /// </summary>
    public void RemoveFearVisual(ITarget t)
    {
        if (FreeFearEffect == null)
        {
            FreeFearEffect = new Stack<FearEffectVisual>();
        }
        if (!FearEffectsInUse.ContainsKey(t))
        {
            return;
        }
        FearEffectsInUse[t].gameObject.SetActive(false);
        FearEffectsInUse[t].transform.parent = this.transform;
        FreeFearEffect.Push(FearEffectsInUse[t]);
        FearEffectsInUse.Remove(t);
    }
    #endregion

    /// <summary>
    /// Keeps at most one disabler arc per tower. The same disabler again changes nothing. Another
    /// disabler replaces the current arc only if the current disabler is farther than radius from
    /// the tower, compared as squares. With radius 10, a current disabler 12 away (144 &gt; 100) is
    /// replaced, while one 8 away (64 ≤ 100) keeps its arc and the new one is dropped.
    /// </summary>
    public void AddRocketDisableVisual(RocketDisabler rd, TowerBase tb, float radius)
    {
        foreach (var disabler in activeDisablers)
        {
            if (disabler.Key.Second == tb)
            {
                if (disabler.Key.First == rd)
                    return;

                if ((disabler.Key.First.attackPoint.transform.position - disabler.Key.Second.GlobalPosition).sqrMagnitude > radius * radius)
                {
                    neededKey = disabler.Key;
                }
                else
                    return;

            }
        }

        // The replaced arc is removed after the loop, because changing the dictionary during
        // foreach would throw.
        if(neededKey != null)
        {
            activeDisablers[neededKey].gameObject.SetActive(false);
            activeDisablers.Remove(neededKey);
            neededKey = null;
        }

        // The new arc is drawn first by the next Update through CheckActiveDisablers.
        activeDisablers.Add(new MPair<RocketDisabler, TowerBase>(rd, tb), GetFreeDisableRenderer());
    }

    /// <summary>
    /// Flashes a one-off arc between two fixed points; it does not go into activeDisablers.
    /// </summary>
    public void ShowShortDisable(Vector3 startPosition, Vector3 finishPosition)
    {
        StartCoroutine(ShowShortDisableCorotine(startPosition, finishPosition));
    }

    private System.Collections.IEnumerator ShowShortDisableCorotine(Vector3 startPosition, Vector3 finishPosition)
    {
        var lr = GetFreeDisableRenderer();

        // Counts the frame times up to 0.2 s, so the arc lasts about 0.2 s whatever the frame
        // rate, redrawn each frame so its width and colours flicker.
        for (var i = 0f; i < 0.2f; i += Time.deltaTime)
        {
            DrawArc(startPosition, finishPosition, lr);

            yield return new WaitForEndOfFrame();
        }

        // Deactivating the renderer makes it free again for GetFreeDisableRenderer.
        lr.gameObject.SetActive(false);
    }

    /// <summary>
    /// Removes the first arc found for this tower, whichever disabler drew it; rd is not compared.
    /// </summary>
    public void RemoveRocketDisableVisual(RocketDisabler rd, TowerBase tb)
    {
        foreach (var disabler in activeDisablers)
        {
            if (disabler.Key.Second == tb)
            {
                disabler.Value.gameObject.SetActive(false);

                neededKey = disabler.Key;
                break;
            }
        }

        if (neededKey != null)
            activeDisablers.Remove(neededKey);

        neededKey = null;
    }

    /// <summary>
    /// Called from Update, so every arc follows its disabler's attack point and its tower from
    /// frame to frame.
    /// </summary>
    void CheckActiveDisablers()
    {
        foreach (var disabler in activeDisablers.Keys)
        {
            DrawArc(disabler.First.attackPoint.gameObject.transform.position, disabler.Second.GlobalPosition, activeDisablers[disabler]);
        }
    }

    /// <summary>
    /// A renderer counts as free while its GameObject is inactive. The first free one is activated
    /// and returned, and only when none is free is a new one made under this manager.
    /// </summary>
    LineRenderer GetFreeDisableRenderer()
    {
        foreach (var val in towerDisableRenderersList)
        {
            if (!val.gameObject.activeInHierarchy)
            {
                val.gameObject.SetActive(true);

                return val;
            }
        }

        towerDisableRenderersList.Add(Instantiate(TowerDisablePrefab, transform).GetComponent<LineRenderer>());
        return towerDisableRenderersList[towerDisableRenderersList.Count - 1];
    }

    /// <summary>
    /// Draws a quadratic Bézier curve from start to finish with 11 points, bent through a control
    /// point raised disablerArcHeight above the midpoint.
    /// </summary>
    private void DrawArc(Vector3 startPosition, Vector3 finishPosition, LineRenderer lr)
    {
        // For start (0,0,0) and finish (10,0,0) the control point is (5,7,0).
        middleDisablerPoint = new Vector3((startPosition.x + finishPosition.x) / 2, (startPosition.y + finishPosition.y) / 2 + disablerArcHeight, (startPosition.z + finishPosition.z) / 2);

        // Writes positions 0 to 10 with t = i × 0.1, so the renderer needs at least 11 positions.
        // At i = 5 in the example above the point is 0.25·start + 0.5·(5,7,0) + 0.25·(10,0,0) =
        // (5,3.5,0).
        for (int i = 0; i <= 10; i++)
        {
            lr.SetPosition(i, (1 - i * 0.1f) * (1 - i * 0.1f) * startPosition + 2 * (i * 0.1f) * (1 - i * 0.1f) * middleDisablerPoint + (i * 0.1f) * (i * 0.1f) * finishPosition);
        }

       // New random widths between 1 and 9 on every call, so a redrawn arc flickers.
       lr.endWidth =  UnityEngine.Random.Range(1f,9f);
        lr.startWidth = UnityEngine.Random.Range(1f, 9f);

        
        var newArcLength = Vector3.Distance(startPosition, finishPosition);
        // The texture repeats once per 5 units of straight distance; a 10-unit span tiles it
        // twice.
        lr.sharedMaterial.mainTextureScale = new Vector2(newArcLength / textureLengthScaleDisabler, 1);
        // The offset shifts on a shared material, so every renderer using that material scrolls
        // together, and several arcs in a frame scroll it several times.
        lr.sharedMaterial.mainTextureOffset -= new Vector2(Time.deltaTime * textureScrollSpeedDisabler, 0);
        // Start colour toggles red/white and end colour green/white on each call, so an arc
        // redrawn every frame blinks.
        lr.startColor = lr.startColor == Color.red ? Color.white : Color.red;
        lr.endColor = lr.endColor == Color.green ? Color.white : Color.green;
    }

    /// <summary>
    /// Shows the paladin effect 2 units along the unit's up axis, parented to the unit, and queues
    /// its return to the pool after one second.
    /// </summary>
    internal void DoPaladinEfect(Transform unitTransform)
    {
        GameObject go;
        if (FreePaladinEffect != null && FreePaladinEffect.Count > 0)
        {
            go = FreePaladinEffect.Pop();

        }
        else
        {
            go = Instantiate(PaladinEffect);
        }
        go.transform.parent = unitTransform;
        go.SetActive(true);
        go.transform.position = unitTransform.position + unitTransform.up * 2;
        StartCoroutine(ReturnPaladinEffect(go));
    }

    /// <summary>
    /// After 1 s the effect is hidden, parented back to this manager and pushed to the free stack,
    /// whether or not the unit still exists.
    /// </summary>
    private System.Collections.IEnumerator ReturnPaladinEffect(GameObject eff)
    {
        yield return new WaitForSeconds(1);
        eff.SetActive(false);
        eff.transform.parent = transform;
        FreePaladinEffect.Push(eff);
    }

    /// <summary>
    /// Returns a lightning line for the element. A line with a pure white startColor counts as
    /// free; handing it out sets the near-white initLightningColor, which marks it as in use until
    /// Update whitens it again.
    /// </summary>
    private LineRenderer GetLightningLineRenderer(ElementType element)
    {
        LineRenderer targetBeam = null;

        foreach (var beam in LightningLineRendererList)
        {
            // Exact colour comparison: only lines Update has set back to Color.white match, never
            // initLightningColor.
            if (beam.startColor == Color.white)
            {
                targetBeam = beam;

                targetBeam.startColor = initLightningColor;

                targetBeam.gameObject.SetActive(true);

                break;
            }
        }

        if(targetBeam == null)
        {
            LightningLineRendererList.Add(Instantiate(LightningBeamPrefab, transform).GetComponent<LineRenderer>());

            targetBeam = LightningLineRendererList[LightningLineRendererList.Count - 1];
            targetBeam.startColor = initLightningColor;

            // New beams are made at half the prefab's widths; reused beams keep the widths they
            // had.
            targetBeam.startWidth = targetBeam.startWidth / 2;
            targetBeam.endWidth = targetBeam.endWidth / 2;
        }

        // The texture index follows ElementType order: None, Air, Fire, Water, Earth. It is set on
        // every beam handed out, as a reused beam may have drawn another element.
        switch (element)
        {
            case ElementType.None: targetBeam.material.mainTexture = LightningTexture[0]; break;
            case ElementType.Air: targetBeam.material.mainTexture = LightningTexture[1]; break;
            case ElementType.Fire: targetBeam.material.mainTexture = LightningTexture[2]; break;
            case ElementType.Water: targetBeam.material.mainTexture = LightningTexture[3]; break;
            case ElementType.Earth: targetBeam.material.mainTexture = LightningTexture[4]; break;
            default: break;
        }

        return targetBeam;
    }

    /// <summary>
    /// Any inactive bullet in the list is reused; only a newly made one chooses its prefab by the
    /// element's index in BulletPrefabs, and it is made at half the prefab's scale.
    /// </summary>
    private GameObject GetGatlingBullet(ElementType element)
    {

        GameObject bullet = null;

        foreach (var gBullet in bulletList)
        {
            if (!gBullet.activeInHierarchy)
            {
                bullet = gBullet;
                break;
            }
        }

        if (bullet == null)
        {
            // (int)element indexes BulletPrefabs, so the array must have an entry for each element
            // value passed in.
            bulletList.Add(Instantiate(BulletPrefabs[(int)element], transform));
            bullet = bulletList[bulletList.Count - 1];
            bullet.transform.localScale = bullet.transform.localScale / 2;
        }


        return bullet;
    }

    /// <summary>
    /// Works like GetGatlingBullet with the MortarBullet prefabs, indexed by element.
    /// </summary>
    private GameObject GetMortarBullet(ElementType element)
    {

        GameObject bullet = null;

        foreach (var gBullet in mortarBulletList)
        {
            if (!gBullet.activeInHierarchy)
            {
                bullet = gBullet;
                break;
            }
        }

        if (bullet == null)
        {
            mortarBulletList.Add(Instantiate(MortarBullet[(int)element], transform));
            bullet = mortarBulletList[mortarBulletList.Count - 1];
            // The caller activates the bullet as well, so this call makes no difference to it.
            bullet.SetActive(true);
            bullet.transform.localScale = bullet.transform.localScale / 2;
        }


        return bullet;
    }

    /// <summary>
    /// Reuses the first projectile whose isActiv is false; otherwise a new one is created as a
    /// child of this GameObject.
    /// </summary>
    private GaussTowerProjectile GetGaussTowerProjectile()
    {

        GaussTowerProjectile projectile = null;

        foreach (var gBullet in GaussTowerProjectileList)
        {
            if (!gBullet.isActiv)
            {
                projectile = gBullet;
                break;
            }
        }

        if (projectile == null)
        {
            // NGUITools.AddChild instantiates the prefab under this GameObject, so new projectiles
            // stay under the manager like the other pooled visuals.
            projectile = NGUITools.AddChild(gameObject, GaussTowerProjectilePrefab).GetComponent<GaussTowerProjectile>();
            GaussTowerProjectileList.Add(projectile);
        }


        return projectile;
    }

    /// <summary>
    /// Unity names an instance "&lt;prefab name&gt;(Clone)", so the name tells which element's
    /// prefab made a pooled line.
    /// </summary>
    private LineRenderer GetLaserLineRederer(ElementType element)
    {
        LineRenderer res = null;

        // Laser lines of the element's prefab are taken from a free list. Update returns finished
        // non-lightning lines to this list, and a new one is made only when none of them is free.
        string clone = LaserRender[(int)element].name + "(Clone)";
        // A line is made only when no free line of this element's prefab is left; new lines get
        // half the prefab's widths.
        if (!tempLineRenderer.Exists(l => l.name == clone))
        {
            tempLineRenderer.Add(Instantiate(LaserRender[(int)element], transform).GetComponent<LineRenderer>());

            tempLineRenderer[tempLineRenderer.Count - 1].startWidth = tempLineRenderer[tempLineRenderer.Count - 1].startWidth / 2;

            tempLineRenderer[tempLineRenderer.Count - 1].endWidth = tempLineRenderer[tempLineRenderer.Count - 1].endWidth / 2;
        }

        // Taking the line out of tempLineRenderer marks it in use, so two attacks cannot get the
        // same line.
        res = tempLineRenderer.Find(l => l.name == clone);
        tempLineRenderer.Remove(res);

        return res;
    }

    /// <summary>
    /// Same name-keyed free list as the laser lines, for the end objects; new ones get half the
    /// prefab's scale, and Update puts expired ones back.
    /// </summary>
    private GameObject GetEndLaserObject(ElementType element)
    {
        GameObject endLaser = null;

        string clone = LaserDestruction[(int)element].name + "(Clone)";
        if (!tempEndLasers.Exists(l => l.name == clone))
        {
            tempEndLasers.Add(Instantiate(LaserDestruction[(int)element], transform));

            tempEndLasers[tempEndLasers.Count - 1].transform.localScale = tempEndLasers[tempEndLasers.Count - 1].transform.localScale / 2;
        }

        endLaser = tempEndLasers.Find(l => l.name == clone);
        tempEndLasers.Remove(endLaser);

        return endLaser;
    }

    /// <summary>
    /// Returns through rocketNum the index of the first rocket not held, activated, or adds a new
    /// half-scale rocket at the end of the list. Either way it is marked held.
    /// </summary>
    private void GetRocketNum(out short rocketNum)
    {
        rocketNum = -1;

        for (short i = 0; i < rocketsList.Count; i++)
        {
            if (!rocketsList[i].isHold)
            {
                rocketNum = i;
                rocketsList[rocketNum].gameObject.SetActive(true);
                break;
            }
        }


        if (rocketNum == -1)
        {
            rocketNum = (short)rocketsList.Count;
            rocketsList.Add(Instantiate(RocketPrefab, transform).GetComponent<RocketTowerProjectile>());
            rocketsList[rocketNum].transform.localScale /= 2;
            rocketsList[rocketNum].gameObject.SetActive(true);
        }


        rocketsList[rocketNum].isHold = true;
    }

    /// <summary>
    /// Disabler arcs are redrawn first, then every queued laser or lightning entry is either
    /// expired and taken back or repositioned for this frame.
    /// </summary>
    private void Update()
    {
        if (activeDisablers.Count > 0)
            CheckActiveDisablers();

        if (LaserList.Count > 0)
        {
            foreach (var laser in LaserList)
            {
                // time is an absolute Time.time value set in DrawAdditionalAttack; an entry whose
                // time has passed gives its lines and end objects back to their pools.
                if (laser.time < Time.time)
                {
                    foreach (var laserLine in laser.laserLineList)
                    {
                        laserLine.gameObject.SetActive(false);

                        // Lightning lines are not put back into tempLineRenderer. They are reused
                        // through their colour marker instead, white again once free.
                        if (!laser.isLightning)
                            tempLineRenderer.Add(laserLine);
                        else
                            laserLine.startColor = Color.white;
                    }
                        

                    foreach (var LaserEnd in laser.LaserEnd)
                    {
                        LaserEnd.gameObject.SetActive(false);

                        tempEndLasers.Add(LaserEnd);
                    }

                    // The lists are emptied so that later expiry passes over this entry hand
                    // nothing back a second time.
                    laser.laserLineList.Clear();
                    laser.LaserEnd.Clear();
                }
                else
                {
                    // Line i joins the original target's attack point to target i and is re-set
                    // every frame, so it follows both units while they move. Null targets keep
                    // their line where it was, inactive if it was never shown.
                    for (int i = 0; i < laser.laserLineList.Count; i++)
                    {
                        if (laser.targets.Length > i)
                        {
                            if (laser.targets[i] != null)
                            {
                                lineRenderer = laser.laserLineList[i];
                                lineRenderer.SetPosition(0, laser.originalTarget.AttackPoint.position);
                                lineRenderer.SetPosition(1, laser.targets[i].AttackPoint.position);

                                if (!lineRenderer.gameObject.activeInHierarchy)
                                {
                                    lineRenderer.gameObject.SetActive(true);
                                }
                            }

                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// An inactive pooled effect is reused first, whatever modes contains. A new one is made only
    /// when modes holds an AOEOnKillModule, so modes must not be null once no pooled effect is
    /// free.
    /// </summary>
    private void ShowAOEOnKillEffect(Vector3 pos, ElementType element, ModulePrototype[] modes, float aoe)
    {
        foreach (var eff in AOEOnKillEffects)
        {
            if (!eff.gameObject.activeInHierarchy)
            {
                eff.Show(pos, element, aoe);
                return;
            }
        }

        // New effects always come from AOEDamageOnKill, cast to AOEOnKillVisualEffect, for any
        // element.
        if (System.Array.Exists(modes, (module) => (module is AOEOnKillModule)))
        {
            AOEOnKillEffects.Add((AOEOnKillVisualEffect)Instantiate(AOEDamageOnKill));
            AOEOnKillEffects[AOEOnKillEffects.Count - 1].Show(pos, element, aoe);
        }
    }

    /// <summary>
    /// Makes this the one instance reached through Link.
    /// </summary>
    void Awake()
    {
        if (Link == null)
        {
            Link = this;
        }
        else
        {
            // Removes only this component; its GameObject and any other components stay.
            Destroy(this);
        }
    }
}
