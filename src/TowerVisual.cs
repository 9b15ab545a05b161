/*
 * Shared tower visuals: fading in on spawn and out on sale through a stealth material,
 * element-coloured emission, buff counters, energy pop-ups, selection and turned-off markers, and
 * turning the turret toward targets. AddEvents hooks these handlers to the unit's events,
 * including the TowerBase-only ones, and UnSubscribe removes the same set. Spawn and sale share
 * spawnTweener, so a sale or a model swap first kills any spawn fade still running. Subclasses
 * override ShowShoot, SetUpEffects and DisableEffects to add firing and effects.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class TowerVisual : UnitVisual
{
    [SerializeField] GameObject EnergyPopUpLabel;
    private TextMesh energyLabel;
    private Tweener energyTween;
    public Material StealthMaterial;
    public float SpawnTime;
    public float DeSpawnTime;
	public Material NormalMaterial;
    /// <summary>
    /// Values of the shader's _Stealth property: spawning fades toward visibleStealth, and selling
    /// fades from there toward invisibleStealth.
    /// </summary>
    private const float visibleStealth = 0.403f;
    private const float invisibleStealth = 0.847f;
    [SerializeField] GameObject SelectObjcet;
    private Tweener selectParam;
    private Tweener selerRotateParam;
    public SpriteRenderer TurnedOffSprite;
	public float FlashDuration;
    public SpriteRenderer AtkSpeedUpSpriteR;
    public TextMesh AtkSpdCountLabel;
    public int AtkSpeedCount = 0;
    public SpriteRenderer DmgUpSpriteR;
    public TextMesh DmgCountLabel;
    public int DmgCount = 0;
	public SpriteRenderer RangeUpSpriteR;
	public TextMesh RangeCountLabel;
	public int RangeCount = 0;
    [SerializeField] protected MeshRenderer[] myMeshRendersForEmission;
    protected ElementType myElement;
    protected Tweener spawnTweener;

    [SerializeField] Material NonElementMaterial;
    [SerializeField] Material FireMaterial;
    [SerializeField] Material WaterMaterial;
    [SerializeField] Material AirMaterial;
    [SerializeField] Material EarthMaterial;

    /// <summary>
    /// The buff icon shows for one or more stacks and the number only from two. Count 1 shows the
    /// icon alone, and 2 shows it with "2".
    /// </summary>
    private void RefreshAtkSpdVisual()
    {
        AtkSpdCountLabel.text = AtkSpeedCount.ToString();
        AtkSpeedUpSpriteR.gameObject.SetActive(AtkSpeedCount > 0);
        AtkSpdCountLabel.gameObject.SetActive(AtkSpeedCount > 1);
    }

    private void RefreshDmgVisual()
    {
        DmgCountLabel.text = DmgCount.ToString();
        DmgUpSpriteR.gameObject.SetActive(DmgCount > 0);
        DmgCountLabel.gameObject.SetActive(DmgCount > 1);
    }
	private void RefreshRangeVisual()
	{
		RangeCountLabel.text = RangeCount.ToString();
		RangeUpSpriteR.gameObject.SetActive(RangeCount > 0);
		RangeCountLabel.gameObject.SetActive(RangeCount > 1);
	}

    public override void AddEffect(Buff buff)
    {
        base.AddEffect(buff);

        // Each matching buff adds a stack now and removes it when it ends, so the counter tracks
        // live buffs. A buff type matching none of the three adds nothing here.
        if (buff.BuffType == typeof(AttackSpeedHeatUp))
        {
            AtkSpeedCount++;
            buff.OnEnd += () => 
            {
                AtkSpeedCount--;
                RefreshAtkSpdVisual();
            };
            RefreshAtkSpdVisual();
        }

        if (buff.BuffType == typeof(DamageHeatUp))
        {
            DmgCount++;
            buff.OnEnd += () =>
            {
                DmgCount--;
                RefreshDmgVisual();
            };
            RefreshDmgVisual();
        }
		if (buff.BuffType == typeof(RangeHeatUp))
		{
			RangeCount++;
			buff.OnEnd += () =>
			{
				RangeCount--;
				RefreshRangeVisual();
			};
			RefreshRangeVisual();
		}
    }

    private void OnAiStateChange(AIStatesEnum previousState, AIStatesEnum newState)
    {
        // Repeated states are ignored. The off marker shows on entering TurnedOffState and hides
        // only on leaving it.
        if (previousState == newState)
            return;

        if (newState == AIStatesEnum.TurnedOffState)
        {
            TurnedOffSprite.gameObject.SetActive(true);
        }
        else if (previousState == AIStatesEnum.TurnedOffState)
        {
            TurnedOffSprite.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Removes the same handlers AddEvents adds, including the TowerBase-only ones.
    /// </summary>
    protected override void UnSubscribe()
    {

        if (MyBase != null)
        {
            MyBase.BaseAttackStartEvent -= OnAttackEvent;
            MyBase.DieStartEvent -= OnDieStartEvent;
            MyBase.SpawnStartEvent -= OnSpawnStartEvent;
            MyBase.IJustHaveMadenCrit -= Write;
            MyBase.IJustHaveEvaded -= Write;
			MyBase.TakeDamageEvent -= OnTakeDamage;
            TowerBase b = MyBase as TowerBase;
            if (b != null)
            {
                b.sellAction -= SellTower;
                b.AddEnergy -= AddEnergy;
                b.SelectTowerAction -= SelectTower;
                b.AiStateChanged -= OnAiStateChange;
                b.OnLevelUpEvent -= OnLevelUpEvent;
            }
        }
    }
    private void AddEnergy(float energy)
    {
        // The pop-up label is created once, turned -90 degrees about Y, and reused.
        if (energyLabel == null)
        {
            energyLabel = NGUITools.AddChild(gameObject, EnergyPopUpLabel).GetComponent<TextMesh>();
            energyLabel.transform.Rotate(new Vector3(0f, -90f, 0f));
        }
        // A new energy change cuts off a float still running, so the label restarts from the
        // tower's origin.
        if (energyTween != null && !energyTween.IsComplete())
            energyTween.Kill();
        energyLabel.gameObject.SetActive(true);
        // Green for gains, red for zero or losses. The label floats 10 units up over 1 s, then
        // hides.
        energyLabel.color = energy > 0 ? Color.green : Color.red;
        energyLabel.text = energy + "";
        energyLabel.transform.localPosition = Vector3.zero;
        energyTween = energyLabel.transform.DOLocalMoveY(10,1f).OnComplete(() => energyLabel.gameObject.SetActive(false));
    }

    protected virtual void SellTower(float time)
    {
        // Stops a spawn fade still running, so its completion, which swaps in the element material
        // and reports spawn end, does not run mid-sale.
        spawnTweener.Kill();
        DisableEffects();
        Material mat = Instantiate(StealthMaterial);
        mat.SetFloat("_Stealth", visibleStealth);
        // The fade is delayed so it ends exactly at time. For example, time 2 and DeSpawnTime 0.5
        // start it at 1.5 s. Materials are swapped only when the fade starts, so the tower keeps
        // its look until then; the copy is destroyed with the tower, when the fade ends.
        spawnTweener = mat.DOFloat(invisibleStealth, "_Stealth", DeSpawnTime).SetDelay(time-DeSpawnTime).OnStart(()=>
        {
            for (int i = 0; i < myMeshRendersForEmission.Length; i++)
            {
                myMeshRendersForEmission[i].sharedMaterial = mat;
            }
        }).OnComplete(() => Destroy(mat));
        mat.EnableKeyword("_Stealth");
    }

    private void SelectTower(bool showSelect)
    {
        SelectObjcet.SetActive(showSelect);
    }

    protected override void AddEvents()
    {
        if (MyBase != null)
        {
            MyBase.BaseAttackStartEvent += OnAttackEvent;
            MyBase.DieStartEvent += OnDieStartEvent;
            MyBase.SpawnStartEvent += OnSpawnStartEvent;
            MyBase.IJustHaveMadenCrit += Write;
            MyBase.IJustHaveEvaded += Write;
			MyBase.TakeDamageEvent += OnTakeDamage;
            if (MyBase != null)
            {
                TowerBase b = MyBase as TowerBase;
                if (b != null)
                {
                    b.sellAction += SellTower;
                    b.AddEnergy += AddEnergy;
                    b.SelectTowerAction += SelectTower;
                    b.AiStateChanged += OnAiStateChange;
                    b.OnLevelUpEvent += OnLevelUpEvent;
                }
            }
        }
    }

    protected virtual void OnLevelUpEvent(TowerBase towerBase)
    {
        AOE = MyBase.MyAttackers[0].AOERange;
    }

    protected override void SetNewModel(GameObject newModel)
    {
        // If the new model arrives mid-spawn, the fade is dropped. Its completion would have
        // called SpawnEnd, so that call is made here instead.
        if (spawnTweener.IsActive())
        {
            if (spawnTweener != null)
                spawnTweener.Kill();
            MyBase.SpawnEnd();
        }
        base.SetNewModel(newModel);
        // Attack point, turret pivot and renderers are taken from the new model, then the emission
        // colour is reapplied.
        ModelData tempModel = CurrentModel.GetComponent<ModelData>();
        AttackPoint = tempModel.AttackPoint;
        MoveTower = tempModel.MoveTower;
        myMeshRendersForEmission = tempModel.Renderers;
        SetUpColor();
    }

    protected override void Start()
    {
        base.Start();
        // AOE is read from the first attacker only when one exists. The element is read through a
        // TowerBase cast, so MyBase must be a TowerBase.
        if(MyBase.MyAttackers != null && MyBase.MyAttackers.Length >0 && MyBase.MyAttackers[0] != null)
        {
            AOE = MyBase.MyAttackers[0].AOERange;
        }
        myElement = (MyBase as TowerBase).MyElement;
    }

    protected void SetUpColor()
    {
        // Reading .material gives each renderer its own material instance, so this tower's
        // emission colour leaves other towers unchanged.
        for (int i = 0; i < myMeshRendersForEmission.Length; i++)
        {
            if (myMeshRendersForEmission[i] == null)
            {
                Debug.LogError("null!!!!");
            }

            if (myMeshRendersForEmission[i].material == null)
            {
                Debug.LogError("null!!!!");
            }
            myMeshRendersForEmission[i].material.SetColor("_EmissionColor", MyAssetStaticManager.GetEmmisionTowerColor(myElement));
            myMeshRendersForEmission[i].material.EnableKeyword("_EMISSION");
        }
    }

    protected override void OnSpawnStartEvent()
    {
        // All renderers share one stealth copy, so a single tween fades the whole model to
        // visibleStealth over SpawnTime.
        Material mat = Instantiate(StealthMaterial);
        for (int i = 0; i < myMeshRendersForEmission.Length; i++)
        {
            myMeshRendersForEmission[i].sharedMaterial = mat;
        }
        spawnTweener = mat.DOFloat(visibleStealth, "_Stealth", SpawnTime);
        mat.EnableKeyword("_Stealth");
        // Once faded in, the element material replaces the stealth copy, which is destroyed, then
        // effects start and the spawn is reported finished.
        spawnTweener.onComplete += () =>
        {
            var curMat = SetUPColorNew(myElement);
            for (int i = 0; i < myMeshRendersForEmission.Length; i++)
            {
                myMeshRendersForEmission[i].sharedMaterial = curMat;
            }
            Destroy(mat);
            SetUpEffects();
            MyBase.SpawnEnd();
        };
        if (HpBar != null)
        {
            HpBar.gameObject.SetActive(false);
        }
    }

    protected virtual Material SetUPColorNew(ElementType myElement)
    {
        // Any element not listed falls back to NonElementMaterial.
        switch (myElement)
        {
            case ElementType.Air:
                return AirMaterial;
            case ElementType.Earth:
                return EarthMaterial;
            case ElementType.Fire:
                return FireMaterial;
            case ElementType.None:
                return NonElementMaterial;
            case ElementType.Water:
                return WaterMaterial;
        }
        return NonElementMaterial;
    }
    protected override void LookAt(Vector3 pointToLook, bool isAttack = false)
    {
        // A new look starts only when no turn is running, the last one has finished, or the look
        // is for an attack. An attack replaces any turn in progress. Turns are about Y at 200
        // degrees per second.
        if (lookTweener == null || lookTweener.IsComplete() || isAttack)
        {
            if (lookTweener != null)
            lookTweener.Kill();
            lookTweener = MoveTower.DOLookAt(pointToLook, 200f, AxisConstraint.Y).SetSpeedBased();
        }
    }

    protected override void OnAttackEvent(IAttacker attacker, Vector3 point, ITarget target, Action<float,float, Vector3> OnAttackConnected)
    {
        // Faces the target if there is one. Otherwise it faces the point, unless the point lies
        // within epsilon of the tower.
        if (target != null)
        {
            LookAt(target.GlobalPosition, true);
        }
        else if ((point - transform.position).magnitude > epsilon)
        {
            LookAt(point, true);
        }
        shootPoint = point;
        StartCoroutine(ShowShoot(attacker,target, OnAttackConnected));
    }

    protected virtual void SetUpEffects(){}
    protected virtual void DisableEffects(){}
}
