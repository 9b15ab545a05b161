/*
 * Presents a unit on screen and reacts to the IBaseControl found on its grandparent transform.
 * Awake registers this visual and its attack point with that base, records each renderer's shared
 * material by renderer name and makes sure an HP bar exists. Start subscribes to the base's
 * attack, death, spawn, crit, evade and damage events, and the death handler and OnDestroy remove
 * them again. Taking damage updates the bar and flashes the renderers white twice. Attacks turn
 * MoveTower toward the aim with a DOTween rotation and can briefly show an AOE sphere. Assembler
 * calls Init after Awake has run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;

public class UnitVisual : MonoBehaviour, IUnitVisual {

	public Material WhiteMaterial;
	public float WalkSpeed = 1;
    public GameObject CurrentModel;
    /// <summary>
    /// Keyed by renderer object name. When several renderers share a name, only the first one's
    /// material is kept, and RestoreMaterials later gives that material to all of them.
    /// </summary>
    public Dictionary<string, Material> materialDictionary = new Dictionary<string, Material>();
    private float time1 = 0.05f;
    private float flashTime = 0.1f;

    public float AOE = 0;
    public Material AoeMAt;

    private GameObject cameraUI;
    protected const float epsilon = 0.01f;

    public List<MeshRenderer> MeshRendererList = new List<MeshRenderer>();
    public List<SkinnedMeshRenderer> SkinRendererList = new List<SkinnedMeshRenderer>();


#region Components
    public GameObject MyGameObject { get { return gameObject; } }

    public GameObject RootObject { get { return transform.parent.gameObject; } }

    private IBaseControl _myBase;
    [SerializeField]
    protected IBaseControl MyBase {
        get {
            // Equals(null) uses Unity's overloaded check, so the lookup is skipped once this
            // component's transform is destroyed.
            if (_myBase == null && !transform.Equals(null)) {
                // Looks two levels up. If no base is found, the field stays null and the lookup
                // repeats on every read.
                _myBase = transform.parent?.parent?.GetComponent<IBaseControl>();
            }
            return _myBase;
        }
        set {
            _myBase = value;
        }
    }
    [SerializeField]
    private GameObject CritLabelGO;
    [SerializeField]
    protected HPBarController HpBar;
    [SerializeField]
    protected Transform AttackPoint;
    [SerializeField]
    private CapsuleCollider _visualCollider;
    public CapsuleCollider VisualCollider {
        get { return _visualCollider; }
        set { _visualCollider = value; }
    }
    [SerializeField]
    protected Transform MoveTower;
#endregion
    public float DefaultAttackTime;
    protected Vector3 UpDirection;
    protected Tweener lookTweener;
    protected Queue<Action<float, float, Vector3>> OnAttackConnectedQueue = new Queue<Action<float, float, Vector3>>();

    public virtual void AddEffect(Buff buff)
    {
       
    }

    public virtual void Init(UnitVisualStats stats) {
        Debug.LogError("Init");
        CritLabelGO = Resources.Load("CritLabel", typeof(GameObject)) as GameObject;
        transform.localPosition = Vector3.zero;
        // A bar is created here only when none exists yet. This one sits at local z -150, while
        // the bar OnLoad creates sits at local y 3.
        if (HpBar == null) {
            var go = Resources.Load("Models/hpBar") as GameObject;
            Debug.LogError(" go " + (go == null));
            go = Instantiate(go);
            // Parented to this object's parent, so the bar is a sibling rather than a child of
            // this visual.
            go.transform.parent = transform.parent;
            go.transform.rotation = Quaternion.identity;
            go.transform.localPosition = new Vector3(0, 0, -150f);
            go.transform.localScale = Vector3.one * 0.1f;
            HpBar = go.GetComponent<HPBarController>();
            HpBar.Value = 1;
        }


        if (_visualCollider == null) {
            _visualCollider = GetComponent<CapsuleCollider>();
        }
        WalkSpeed = stats.WalckSpeed;
    }




    /// <summary>
    /// Also called directly by OnDieStartEvent, so cleanup can run twice. Removing a handler that
    /// is not subscribed has no effect on a C# event.
    /// </summary>
    protected virtual void OnDestroy() {
        DisableHpBar();
        UnSubscribe();
        // Only clears the cache; the next MyBase read looks the base up again.
        MyBase = null;
    }

	protected virtual void UnSubscribe()
	{
		if (this.MyBase != null)
		{
			MyBase.BaseAttackStartEvent -= OnAttackEvent;
			MyBase.DieStartEvent -= OnDieStartEvent;
			MyBase.SpawnStartEvent -= OnSpawnStartEvent;
            MyBase.IJustHaveMadenCrit-= Write;
            MyBase.IJustHaveEvaded-= Write;
			MyBase.TakeDamageEvent -= OnTakeDamage;

		}
	}

    protected virtual void SetNewModel(GameObject newModel) {
        if (CurrentModel != null) {
            Destroy(CurrentModel);
        }
        CurrentModel = Instantiate(newModel, transform);
    }

    protected virtual void Awake() {
		// Arguments: no recycling by default, safe mode on, and only errors are logged.
		DOTween.Init(false, true, LogBehaviour.ErrorsOnly);
        OnLoad();
	}

    protected virtual void OnLoad() {
        if (MyBase == null && transform.parent != null && transform.parent.parent != null) {
            MyBase = transform.parent.parent.GetComponent<IBaseControl>();
        }
		// This throws unless a base was found, so the visual must sit two levels below an object
		// with an IBaseControl.
		MyBase.SetUnitVisual(this);
        MyBase.SetAttackPoint(AttackPoint);
        // Runs again on every spawn. Existing dictionary entries are never overwritten, so a
        // respawn during a white flash still keeps the originally recorded materials.
        SkinRendererList = new List<SkinnedMeshRenderer>(GetComponentsInChildren<SkinnedMeshRenderer>());
        foreach (SkinnedMeshRenderer item in SkinRendererList)
        {
            if (!materialDictionary.ContainsKey(item.name))
            {
                materialDictionary.Add(item.name, item.sharedMaterial);
            }
        }
        MeshRendererList = new List<MeshRenderer>(GetComponentsInChildren<MeshRenderer>());
        foreach (MeshRenderer item in MeshRendererList)
        {
            if (!materialDictionary.ContainsKey(item.name))
            {
                materialDictionary.Add(item.name, item.sharedMaterial);
            }
        }
        if (HpBar == null)
        {
            var go = Resources.Load("Models/hpBar") as GameObject;
            go = Instantiate(go);
            go.transform.parent = transform.parent;
            go.transform.rotation = Quaternion.identity;
            go.transform.localPosition = new Vector3(0, 3f, 0);
            go.transform.localScale = Vector3.one * 0.1f;
            HpBar = go.GetComponent<HPBarController>();
        }

		if (HpBar != null)
		{
			// Resets the bar to full on each load, including every respawn.
			HpBar.Value = 1;
		}
    }

    protected virtual void Start() {
        // Subscriptions are made only here. A respawn reruns OnLoad but not AddEvents.
        AddEvents();
        
    }

    /// <summary>
    /// Which Write overload a base event uses follows from that event's delegate type. This one
    /// adds a crit label instance under cameraUI through NGUITools when the label prefab was
    /// loaded.
    /// </summary>
    public void Write(string labeltext)
    {
        if (CritLabelGO != null)
        {
            NGUITools.AddChild(cameraUI, CritLabelGO);
        }
        else
            Debug.LogError("Criit label == null");
    }

    public void Write(int Damage)
    {
        EffectsVisualManager.Link.ShowCrit(gameObject);
    }

    protected virtual void AddEvents()
    {
        if (MyBase != null)
        {
            MyBase.BaseAttackStartEvent += OnAttackEvent;
            MyBase.DieStartEvent += OnDieStartEvent;
            MyBase.SpawnStartEvent += OnSpawnStartEvent;
            MyBase.IJustHaveMadenCrit += Write;
            MyBase.IJustHaveEvaded += Write;
            MyBase.TakeDamageEvent += OnTakeDamage;
        }
    }
    /// <summary>
    /// Static, so it is shared by every UnitVisual and holds the angle in degrees from the most
    /// recent rotation by any of them.
    /// </summary>
    public static float alpha = 1.5707964f;
    protected virtual void LookAt(Vector3 direction, bool isAttack = false) {
        // A new rotation starts only when no tween is running or when an attack forces it. Other
        // look requests made during a tween are dropped.
        if (lookTweener == null || lookTweener.IsComplete() || isAttack) {
            if (lookTweener != null) {
                lookTweener.Kill();
            }

            // Removes the component along UpDirection, leaving a horizontal heading. For example,
            // with up (0,1,0), the direction (3,4,0) becomes (3,0,0).
            Vector3 rotationtarget = direction - Vector3.Dot(UpDirection, direction) * UpDirection;
            // A direction parallel to UpDirection projects to zero, which LookRotation cannot turn
            // into a heading.
            if (rotationtarget == Vector3.zero) {
                return;
            }

            alpha = Quaternion.Angle(MoveTower.rotation, Quaternion.LookRotation(rotationtarget, UpDirection));
            // Turns over 90 degrees snap instantly, and smaller ones take 0.1 s. For example, 120
            // degrees gives duration 0 and 45 degrees gives 0.1.
            MoveTower.DORotateQuaternion(Quaternion.LookRotation(rotationtarget, UpDirection), alpha > 90 ? 0 : 0.1f);
        }
    }

    /// <summary>
    /// White, original, white, original, with flashTime (0.1 s) between each step: three waits of
    /// 0.3 s in all.
    /// </summary>
    protected virtual IEnumerator SetWhite() {
        SetMaterialToWhite();
        yield return new WaitForSeconds(flashTime);
        RestoreMaterials();
        yield return new WaitForSeconds(flashTime);
        SetMaterialToWhite();
        yield return new WaitForSeconds(flashTime);
        RestoreMaterials();
    }

    protected virtual void RestoreMaterials() {
        foreach (MeshRenderer item in MeshRendererList)
        {
            if(materialDictionary.ContainsKey(item.name))
                item.sharedMaterial = materialDictionary[item.name];
        }
        foreach (SkinnedMeshRenderer item in SkinRendererList)
        {
            if(materialDictionary.ContainsKey(item.name))
                item.sharedMaterial  = materialDictionary[item.name];
        }
    }

    protected virtual void SetMaterialToWhite() {
        foreach (MeshRenderer item in MeshRendererList) {
            if(materialDictionary.ContainsKey(item.name) || WhiteMaterial != null)
                item.sharedMaterial = WhiteMaterial;
        }
        foreach (SkinnedMeshRenderer item in SkinRendererList) {
            if(materialDictionary.ContainsKey(item.name) || WhiteMaterial != null)
                item.sharedMaterial = WhiteMaterial;
        }
    }

    public virtual void OnTakeDamage(int damage, DamageType type)
    {
        // Time damage does not flash. Inactive objects are skipped because Unity cannot start a
        // coroutine on an inactive GameObject.
        if(type != DamageType.TIME && gameObject.activeInHierarchy)DamageAnimation();
    }
    IEnumerator crt;
    /// <summary>
    /// Stops only the flash coroutine, not any DOTween tween. Materials are left as they are, and
    /// the next SetWhite run ends by restoring them.
    /// </summary>
    protected void CompleteAllTween ()
    {
        if (crt != null)
        {
            StopCoroutine(crt);
        }
    }

    public virtual void DamageAnimation() {
        CompleteAllTween();
        if (HpBar != null && MyBase != null && MyBase.myTarget != null) {
            // The fill is set to current HP over max HP before the flash starts.
            HpBar.Value = MyBase.myTarget.HP / MyBase.myTarget.MaxHP;
        }
        crt = SetWhite ();
        StartCoroutine(crt);
    }

    protected void DisableHpBar() {
        if (HpBar != null) {
            HpBar.gameObject.SetActive(false);
        }
    }

    protected void EnableHpBar() {
        if (HpBar != null) {
            HpBar.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Stops the flash, reports to the base that death handling is done right away, then runs
    /// OnDestroy's cleanup without destroying the object.
    /// </summary>
    protected virtual void OnDieStartEvent(IBaseControl ibc) {
        CompleteAllTween();
        MyBase.DieEnd();
        OnDestroy();
    }

    /// <summary>
    /// A target takes priority. A point attack skips turning when the point lies within epsilon
    /// (0.01) of this visual, since the direction would be near zero.
    /// </summary>
    protected virtual void OnAttackEvent(IAttacker attacker, Vector3 point, ITarget target, Action<float, float, Vector3> OnAttackConnected) {
        if (target != null) {
            LookAt(target.GlobalPosition - transform.position, true);
        } else if ((point - transform.position).magnitude > epsilon) {
            LookAt(point - transform.position, true);
        }
        shootPoint = point;
        StartCoroutine(ShowShoot(attacker, target, OnAttackConnected));
    }

    IAttacker attacker = null;
    protected ITarget mTarget;
    // The point of the last attack event: a shot at a point (no target) lands there.
    protected Vector3 shootPoint;
    public bool drawShoot = false;
    [SerializeField]
    protected LineRenderer lineRender;
    protected virtual IEnumerator ShowShoot(IAttacker attacker, ITarget target, Action<float, float, Vector3> OnAttackConnected) {

        // Waits for the end of the frame so the turn requested by OnAttackEvent is already under
        // way.
        yield return new WaitForEndOfFrame();
        GameObject go = null;
        if (AOE > 0)
        {
            go = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            go.GetComponent<Renderer>().material = AoeMAt;
            // A point-only attack has no target; its marker stands at the attack's point.
            go.transform.position = target != null ? target.GlobalPosition : shootPoint;
            // A unit primitive sphere scaled this way spans AOE across and 2 high; for example,
            // AOE 5 gives (5, 2, 5).
            go.transform.localScale = new Vector3(AOE, 2, AOE);
        }
        this.attacker = attacker;
        mTarget = target;
        drawShoot = true;

        Messenger<string, float>.Broadcast("Play_sound", "plane_red_explo", 0.1f, MessengerMode.DONT_REQUIRE_LISTENER);

        if (OnAttackConnected != null) {
            // The connect callback runs right after the frame wait, before the 0.1 s display ends.
            OnAttackConnected(0, 1, Vector3.zero);
        }
        yield return new WaitForSeconds(0.1f);
        if (AOE > 0)
        {
            Destroy(go);
        }
        // drawShoot and mTarget mark the shot as showing for about 0.1 s; the sphere, if any, is
        // removed at the same moment.
        drawShoot = false;
    }

    /// <summary>
    /// A spawn reruns OnLoad, which re-registers with the base, rebuilds the renderer lists and
    /// refills the bar. StartDelay then reports SpawnEnd one frame-end later.
    /// </summary>
    protected virtual void OnSpawnStartEvent() {
        OnLoad();
        StartCoroutine(StartDelay ());
    }
	protected virtual IEnumerator StartDelay()
    {
        yield return new WaitForEndOfFrame();
        if(MyBase != null)
        MyBase.SpawnEnd();
	}
}
