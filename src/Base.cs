/*
 * Acts as a unit's root component: it collects the unit's target, movement, attackers, spawner and
 * AI, hands them to the AI, pushes settings such as side, flying and view range down to them, and
 * re-raises their events as its own. A unit is set up by Init and started with SpawnItselfStart,
 * whose coroutine fills in missing components, registers for the game end and game result messages
 * and sets the side. SpawnEnd then turns the AI on and may start a lifetime drain, while death
 * starts from the target's DieStartEvent, shuts the components down, and ends with DieEnd
 * destroying the object.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class Base : MonoBehaviour, IBaseControl, IBaseInfo {

#region variable
    [ExposeProperty]
    public bool HasFly { get { return _hasFly; }
        set {
            _hasFly = value;
            if (myTarget != null) {
                myTarget.HasFly = _hasFly;
            }
        } }

    /// <summary>
    /// Forwarded to the AI. BasicAI builds its view trigger from the value given to SetComponent in
    /// Awake, so with BasicAI a later change alters the range used for nearest-enemy searches but
    /// not the trigger's size.
    /// </summary>
    [ExposeProperty]
    public float RangeOfView {
        get { return rangeOfView; }
        set {
            rangeOfView = value;
            if (myAI != null) {
                myAI.RangeOfView = value;
            }
        }
    }


    [SerializeField]
    protected IMovement myMovement;
    [SerializeField]
    protected IAttacker[] myAttackers;
    [SerializeField]
    protected ISpawner mySpawner;
    [SerializeField]
    protected IUnitAI myAI;
    [SerializeField]
    public ITarget myTarget { get; set; }

    [SerializeField]
    protected ObjectType _myObjectType;
    [SerializeField]
    protected Race _myRace;
    [SerializeField]
    protected string _objectId;
    /// <summary>
    /// Lifetime in seconds; a value above zero makes SpawnEnd start the drain in
    /// DieAfterTimeToLifeLeft.
    /// </summary>
    [SerializeField]
    protected float _timeMax;
    [HideInInspector]
    [SerializeField]
    protected float rangeOfView;
    [HideInInspector]
    [SerializeField]
    protected bool _hasFly;
    /// <summary>
    /// Set in SpawnEnd; before that it is zero and TimeCurrent equals Time.time.
    /// </summary>
    protected float startTime;

    [HideInInspector]
    [SerializeField]
    protected int _level;

    public int Level {
        get { return _level; }
        set {
            _level = value;
        }
    }



    [SerializeField]
    private int _side;

    /// <summary>
    /// Cached in Spawn and used by TurnIntoStone.
    /// </summary>
    private UnityEngine.AI.NavMeshAgent myNavAgent;
    #endregion

    #region property

    protected const int FLY_Z_OFFSET = 200;
    protected const int GROUND_Z_OFFSET = 20;

    public Vector3 Position { get { return transform.position; } }

    public IUnitAI MyAI { get { return myAI; } }

    /// <summary>
    /// Without an ITarget, the base reports infinite HP and zero MaxHP.
    /// </summary>
    public float HP { get { if (myTarget != null) { return myTarget.HP; } else { return Mathf.Infinity; } } }
    public float MaxHP { get { if (myTarget != null) { return myTarget.MaxHP; } else { return 0; } } }

    public IAttackerInfo[] MyAttackers { get { return myAttackers; } }

    public bool IsMoving { get { if (myMovement != null) { return myMovement.IsMoving; }
            return false; } }

    public bool IsSpawning { get { if (mySpawner != null) { return mySpawner.IsSpawning; } return false; } }

    #endregion

    #region event
    public event Action<string> IJustHaveEvaded;
    public event Action<int> IJustHaveMadenCrit;

    public event Action<int, DamageType> TakeDamageEvent;
    public event Action<IAttacker, Vector3, ITarget, Action<float, float, Vector3>> BaseAttackStartEvent;
    public event Action<IBaseControl> UnitSpawnedEvent;
    public event Action MoveStateChanged;
    public virtual event Action<AIStatesEnum, AIStatesEnum> AiStateChanged;
    public virtual event Action<IBaseControl> DieStartEvent;
    public event Action SpawnStartEvent;
    public event Action<IBaseControl> SpawnEndEvent;
    #endregion

    /// <summary>
    /// Calls Die_Uninit on each present component, skipping null ones and an empty attacker array,
    /// with the AI first and the target last.
    /// </summary>
    protected void DisableAll() {
        if (myAI != null) {
            myAI.Die_Uninit();
        }
        
        if (mySpawner != null) {
            mySpawner.Die_Uninit();
        }
        if (myAttackers != null && myAttackers.Length != 0) {
            foreach(IAttacker attacker in myAttackers) {
                attacker.Die_Uninit();
            }
        }

        if (myMovement != null) {
            myMovement.Die_Uninit();
        }

        if (myTarget != null) {
            myTarget.Die_Uninit();// it should be the last killed

        }
    }   

    /// <summary>
    /// Called from the target's DieStartEvent, from a winning game result, and from the lifetime
    /// drain when there is no target. The message listeners are dropped first so a dying unit no
    /// longer reacts to game end or result; then listeners are told, then the components are shut
    /// down.
    /// </summary>
    protected virtual void DieStart(ITarget target) {
        Messenger<GameResultEnum, int>.RemoveListener("Game_Result", OnGameResult);
        Messenger<int>.RemoveListener("Game_End", OnGameEnd);
        Messenger<IBaseInfo>.Broadcast("Object_Die_Start", this, MessengerMode.DONT_REQUIRE_LISTENER);
        if (DieStartEvent != null) {
            DieStartEvent(this);
        }
        DisableAll();
    }

    /// <summary>
    /// Removes the target, attacker and movement handlers added in SubscribeToEvents.
    /// </summary>
    protected virtual void OnDestroy() {
        if (myTarget != null) {
            myTarget.DieStartEvent -= this.DieStart;
            myTarget.TakeDamageEvent -= OnTakeDamage;
            myTarget.IJustHaveEvaded -= MyTargedEvaded;
        }
        
        if (myAttackers != null && myAttackers.Length != 0) {
            foreach (IAttacker attacker in myAttackers) {
                attacker.AttackStartEvent -= OnAttackStartEvent;
                attacker.IJustHaveMadenCrit -= MyAttackerMadeCrit;
            }
        }
        if (myMovement != null) {
            myMovement.MoveStateChanged -= MyMoveStateChanged;
        }
    }

    public ObjectType MyObjectType { get { return _myObjectType; } }
    public Race MyRace { get { return _myRace; } }
    public string ObjectId { get { return _objectId; } }
    public int Side {
        get { return _side; }
        // Setting the side fans out to every present component. Spawn does this after the
        // end-of-frame wait, once the components have been looked up.
        protected set {
            _side = value;
            if (myAI != null) {
                myAI.SetSide(_side);
            }
            if (mySpawner != null) {
                mySpawner.SetSide(_side);
            }
            if (myTarget != null) {
                myTarget.SetSide(_side);
            }
            if (myAttackers != null && myAttackers.Length != 0) {
                foreach (IAttacker attacker in myAttackers) {
                    attacker.SetSide(_side);
                }
            }
        }
    }

    public float TimeCurrent { get { return Time.time - startTime; } }

    public float TimeMax {
        get { return _timeMax; }
    }

    public bool WaitForAnimationEnd {
        get { return myAI.IsWaitingForAnimationEnd; }
        set { myAI.IsWaitingForAnimationEnd = value; }
    }

    public Vector3 MoveDirection {
        get
        {
            if (myMovement != null) {
                return myMovement.Direction;
            }
            // Without movement, the direction reads as Vector3.one.
            return Vector3.one;
        }
    }

    public void Attack(ITarget target, IAttacker attacker) {
        // Only an attacker that belongs to this base's array is allowed to attack; any other
        // attacker, or null, is ignored.
        if(myAttackers!=null && attacker != null && Array.IndexOf(myAttackers, attacker) != -1) {
            attacker.Attack(target);
        }
    }

    //will be called in animation
    public virtual void DieEnd() {
        // The object is cast to UnitBase, which gives null for any other Base. Any exception from
        // the broadcast or the listener removal is swallowed, so Destroy still runs.
        try {
            Messenger<UnitBase>.Broadcast("Object_Die_End", this as UnitBase);
            Messenger<GameResultEnum, int>.RemoveListener("Game_Result", OnGameResult);
            Messenger<int>.RemoveListener("Game_End", OnGameEnd);
        } catch { }
        Destroy(gameObject);
    }

    public void FollowPath(Path path) {
        if (myMovement != null) {
            myMovement.FollowPath(path);
        }
    }

    public void MoveToTarget(ITarget target) {
        if (myMovement != null) {
            myMovement.MoveToTarget(target);
        }
    }

    /// <summary>
    /// Writes the backing fields directly, so nothing is pushed to components here. The AI receives
    /// rangeOfView in Awake, and the target and movement receive HasFly in SubscribeToEvents.
    /// </summary>
    public void Init(BaseStats stats, ObjectType type, string ObjectId) {
        _myObjectType = type;
        _myRace = stats.MyRace;
        _objectId = ObjectId;
        _timeMax = stats.TimeMax;
        _hasFly = stats.HasFly;
        rangeOfView = stats.RangeOfView;
        _level = stats.Level;
    }

    #region spawn
    public void SetIsSpawningUnits(bool itSpawning) {
        if (mySpawner != null) {
            mySpawner.IsSpawning = itSpawning;
        }
    }

    public void SpawnItselfStart(int side, Vector3 v3,bool defaultScale) {
        // Only this flag resets the scale to one. SpawnItselfStart() with no arguments passes
        // false and keeps the current scale.
        if (defaultScale) {
            transform.localScale = new Vector3(1, 1, 1);
        }
        StartCoroutine(Spawn(side, v3));
    }
    public virtual void SpawnItselfStart(int side, Vector3 v3, Path path) {
        // StartCoroutine runs Spawn up to its first yield, so the component lookups are done and
        // myMovement is set before the path is assigned.
        SpawnItselfStart(side, v3,true);
        if (myMovement != null) {
            myMovement.SetPath = path;
        }
    }

    public void SpawnItselfStart() {
        SpawnItselfStart(Side, transform.position,false);
    }
    /// <summary>
    /// Fills in any component still null, waits for the end of the frame, then announces the spawn,
    /// registers message listeners, places the unit, configures the NavMeshAgent and sets the side.
    /// SpawnStartEvent is raised last, and only when it has a listener.
    /// </summary>
    protected virtual IEnumerator Spawn(int side, Vector3 v3) {
        if (myTarget == null) {
            myTarget = GetComponent<ITarget>();
        }
        if (myMovement == null) {
            myMovement = GetComponent<IMovement>();
        }
        if(myAttackers == null) {
            myAttackers = GetComponentsInChildren<IAttacker>();//may contains different attackers
        }
        if(mySpawner == null) {
            mySpawner = GetComponent<ISpawner>();
        }
        if(myAI == null) {
            myAI = GetComponent<IUnitAI>();
        }

        yield return new WaitForEndOfFrame();

        Messenger<IBaseInfo>.Broadcast("Object_Spawn_Start", this,MessengerMode.DONT_REQUIRE_LISTENER);
        Messenger<int>.AddListener("Game_End", OnGameEnd);
        Messenger<GameResultEnum, int>.AddListener("Game_Result", OnGameResult);
        MoveToNavmeshHeight(v3);
        UnityEngine.AI.NavMeshAgent agent = myNavAgent = this.gameObject.GetComponent<UnityEngine.AI.NavMeshAgent>();
        if (agent != null) {
            if (PriorityGenerator.link != null) {
                // The avoidance priority is requested from PriorityGenerator with the object type
                // and agent radius, when a generator exists.
                agent.avoidancePriority = PriorityGenerator.link.GetLastPriority(MyObjectType,agent.radius);
            }
            if (myMovement == null) {
                myMovement = GetComponent<IMovement>();
            }
            if (myMovement == null) {
                agent.enabled = true;
            }
            else {
                agent.enabled = true;
            }
        }
        Side = side;
        if(SpawnStartEvent == null) {
            yield break;
        }
        SpawnStartEvent();
    }

    /// <summary>
    /// Empty hook; subclasses can override it to adjust the spawn position.
    /// </summary>
    protected virtual void MoveToNavmeshHeight(Vector3 v3) {
    }
    #endregion

    #region unity callback
    /// <summary>
    /// Components are found on this object, and attackers are also searched in children. Movement
    /// gets the object type as serialized at this point; a later Init changes the type here but not
    /// in movement.
    /// </summary>
    public virtual void Awake() {
        myTarget = GetComponent<ITarget>();
        myMovement = GetComponent<IMovement>();
        myAttackers = GetComponentsInChildren<IAttacker>();//may contains different attackers
        mySpawner = GetComponent<ISpawner>();
        myAI = GetComponent<IUnitAI>();
        if (myMovement != null) {
            myMovement.ObjectType = MyObjectType;
        }
        if(myAI != null) {
            myAI.SetComponent(myTarget, myMovement, myAttackers, mySpawner, rangeOfView);
        }
    }

    public virtual void Start() {
        // Subscriptions happen once per object, here, not on each respawn.
        SubscribeToEvents();
    }

	#endregion

	#region private & protected

	protected virtual void SubscribeToEvents() {
        if (myTarget != null) {
            myTarget.DieStartEvent += this.DieStart;
            myTarget.TakeDamageEvent += OnTakeDamage;
            myTarget.IJustHaveEvaded += MyTargedEvaded;
            myTarget.HasFly = HasFly;
        }
        
        if (myAttackers != null && myAttackers.Length != 0) {
            foreach (IAttacker attacker in myAttackers) {
                attacker.AttackStartEvent += OnAttackStartEvent;
                attacker.IJustHaveMadenCrit += MyAttackerMadeCrit;
            }
        }
        if (mySpawner != null) {
            mySpawner.SpawnEvent += OnUnitSpawnEvent;
        }
        if (myMovement != null) {
            myMovement.HasFly = HasFly;
            myMovement.MoveStateChanged += MyMoveStateChanged;
        }
        if (myAI != null) {
            // The AI's state changes are relayed to AiStateChanged through this lambda.
            myAI.StateChangedEvent += (a1, a2) => {
                if(AiStateChanged == null) {
                    return;
                }
                AiStateChanged(a1, a2);
            };
        }
    }

    protected void MyMoveStateChanged() {
        if (MoveStateChanged == null) {
            return;
        }
        MoveStateChanged();
    }

    protected void MyTargedEvaded() {
        if(IJustHaveEvaded == null) {
            return;
        }
        IJustHaveEvaded("evaded");
    }

    protected virtual void MyAttackerMadeCrit(int damage) {
        if(IJustHaveMadenCrit == null) {
            return;
        }
        IJustHaveMadenCrit(damage);
    }

	#endregion
	#region public region

	/// <summary>
	/// Returns the spawned objects, or null when there is no spawner.
	/// </summary>
	public GameObject[] SpawnUnit() {
        if (mySpawner != null) {
            return mySpawner.SpawnUnit(null);
        }
        else {
            return null;
        }
    }

    public void StopMovement() {
        if (myMovement != null) {
            myMovement.StopMovement();
        }
    }

    public void TakeDamage(float damage, DamageType type) {
        if (myTarget != null) {
            myTarget.TakeDamage(damage, type);
        }
    }
    protected void OnSpawnEnd() {
        Messenger<IBaseInfo>.Broadcast("Object_Spawn_End", this, MessengerMode.DONT_REQUIRE_LISTENER);
        if(SpawnEndEvent == null) {
            return;
        }
        SpawnEndEvent(this);
    }
    public virtual void SpawnEnd() {
        // Steps run in this order: the lifetime clock restarts, the AI is notified and turned on,
        // the target finishes spawning, the lifetime drain may start, attackers are notified, and
        // the spawn end is announced. A unit without movement then turns to stone a second later.
        startTime = Time.time;
        if (myAI != null) {
            myAI.OnSpawnEnd();
            myAI.SetTurnedOn(true);
        }
        if (myTarget != null) {
            myTarget.OnSpawnEnd(true);
        }
        // A TimeMax of zero or less means no time limit.
        if (TimeMax > 0) {
            StartCoroutine(DieAfterTimeToLifeLeft(TimeMax));
        }
        foreach (IAttacker attacker in myAttackers) {
            attacker.OnSpawnEnd();
        }
        OnSpawnEnd();
        if(myMovement == null) {
            StartCoroutine(TurnIntoStone());
        }
    }

    /// <summary>
    /// One second after spawn end, a unit without movement gets avoidance priority 0, the most
    /// important level for a NavMeshAgent, so moving agents steer around it.
    /// </summary>
    protected IEnumerator TurnIntoStone() {
        yield return new WaitForSeconds(1);
        if(myNavAgent != null) {
            myNavAgent.avoidancePriority = 0;// stone!!!
        }
    }

    /// <summary>
    /// Deals MaxHP / timeToLife damage once per second: the first hit lands at once, then one after
    /// each wait. With MaxHP 100 and 4 seconds it hits for 25 four times, then forces death. A
    /// fractional time such as 2.5 gives three hits of 40.
    /// </summary>
    protected virtual IEnumerator DieAfterTimeToLifeLeft(float timeToLife) {
        float hp = MaxHP / timeToLife;
        while (timeToLife > 0) {
            if (myTarget != null) {
                myTarget.TakeDamage(hp, DamageType.TIME);
            }
            yield return new WaitForSeconds(1);
            timeToLife--;
        }
        if (myTarget != null) {
            myTarget.DieMotherFuckerDie();
        }
        else {
            DieStart(null);
        }
    }

    protected virtual void OnAttackStartEvent(IAttacker attacker, Vector3 point, ITarget target, Action<float, float, Vector3> OnAttackConnected) {
        if(BaseAttackStartEvent== null) {
            return;
        }
        BaseAttackStartEvent(attacker, point, target, OnAttackConnected);
    }

    protected void OnTakeDamage(int damage, DamageType type) {
        if(TakeDamageEvent == null) {
            return;
        }
        TakeDamageEvent(damage, type);
    }

    /// <summary>
    /// 当游戏结束啦. 啊哈哈哈哈
    /// </summary>
    protected void OnGameEnd(int side) {
        // Every unit turns its AI off regardless of side, with any exception swallowed, and stops
        // listening so this runs once.
        try {
            if (MyAI != null) {
                MyAI.SetTurnedOn(false);
            }
        } catch {
            
        }
        Messenger<int>.RemoveListener("Game_End", OnGameEnd);
    }

    protected void OnGameResult(GameResultEnum gre, int side) {
        // Only results for this unit's own side unsubscribe it. A WIN for its side starts its
        // death at once, while any other result, including one for another side, just stops
        // movement.
        if(Side == side) {
            Messenger<GameResultEnum, int>.RemoveListener("Game_Result", OnGameResult);
        }
        if(Side == side && gre == GameResultEnum.WIN) {
            DieStart(null);
            return;
        }
        if(myMovement!= null) {
            myMovement.StopMovement();
        }
        
    }

    protected void OnUnitSpawnEvent(IBaseControl spawnedUnitBase) {
        if(UnitSpawnedEvent == null) {
            return;
        }
        UnitSpawnedEvent(spawnedUnitBase);
    }

    public void SetUnitVisual(IUnitVisual myUnitVisual) {
        if (myTarget != null) {
            myTarget.MyUnitVisual = myUnitVisual;
        }
    }


    public void SetAttackPoint(Transform attackPoint) {
        // Looks up the ITarget itself when it is not cached yet.
        if(myTarget == null) {
            myTarget = GetComponent<ITarget>();
        }
        if(myTarget != null) {
            myTarget.AttackPoint = attackPoint;
        }
    }

    public void SetEnabled(bool isEnabled) {
        // Turns the AI on or off before activating or deactivating the object.
        myAI.SetTurnedOn(isEnabled);
        gameObject.SetActive(isEnabled);
    }

    public void JumpTo(Vector3 targetGlobalPosition, float time = 0, bool moveToPath = false) {
        if(myMovement != null) {
            myMovement.JumpTo(targetGlobalPosition, time, moveToPath);
        }
    }

    public T GetEffect<T>() {
         return GetComponent<T>();
    }

    public void DieMotherFuckerDie() {
        if (myTarget != null) {
            myTarget.DieMotherFuckerDie();
        }
    }

    public void SpawnItselfStart(int side) {
    }
    #endregion


    /// <summary>
    /// Prefers the target's position, falling back to the transform.
    /// </summary>
    public Vector3 GlobalPosition {
        get {
            if(myTarget == null)
            {
                return transform.position;
            }
            else
            {
                return myTarget.GlobalPosition;
            }
        }
    }
    public float DPS {
        get {
            // Averages rather than sums: attackers with DPS 10 and 20 give 15.
            float sum = 0;
            foreach(var attacker in myAttackers) {
                sum += attacker.DPS;
            }
            return sum/myAttackers.Length;
        }
    }

    /// <summary>
    /// Explicit IBaseInfo implementation that returns this component's own gameObject.
    /// </summary>
    GameObject IBaseInfo.gameObject
    {
        get
        {
            return gameObject;
        }
    }
}
