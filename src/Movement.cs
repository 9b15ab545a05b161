/*
 * Drives one unit across the NavMesh with a NavMeshAgent, heading either to the exit or to the
 * core, both held in static fields shared by every instance. Awake keeps the agent disabled and
 * subscribes to the "reloadMovement" message. FollowPath or MoveToTarget turns the agent on, and
 * StopMovement clears the moving flags and halts it. On the reload message, a coroutine waits two
 * frames and recalculates the path to whichever destination MoveToExit selects. Update raises
 * MoveStateChanged when IsMoving flips, and crosses off-mesh links in a single step.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Объект, отвечающий за перемещение юнита
/// </summary>
[RequireComponent(typeof(NavMeshAgent))]
public class Movement : MonoBehaviour, IMovement
{
    #region Constants
    public const float AGENT_HEIGHT = 15;
    public const float AGENT_ANGULAR_SPEED = 300;
    public const float AGENT_ACCELERATION = 10000;
    public const float AGENT_STOPPING_DISTANCE = 2f;
    public const float JUMPING_SPEED = 0.15f;
    /// <summary>
    /// Bits 0 to 3 (value 15) let fliers use navmesh area 3, which the ground mask (bits 0 to 2,
    /// value 7) leaves out.
    /// </summary>
    public const int FLY_AREA_MASK = (1 << 0) | (1 << 1) | (1 << 2) | (1 << 3);
    public const int NO_FLY_AREA_MASK = (1 << 0) | (1 << 1) | (1 << 2);
    public const float FLY_BASE_OFFSET = 40;
    public const float NO_FLY_BASE_OFFSET = 0f;
    #endregion

    #region Attributes
    [SerializeField]
    private bool _hasFly;

    [SerializeField]
    public NavMeshAgent agent;

    protected bool _isMoving;

    private ObjectType _objectType;

    private GameObject LastVisitPoint;

    protected int currPoint = 1;

    #endregion

    #region Interface Properties
    public virtual event Action MoveStateChanged;
    /// <summary>
    /// IsMoving as seen in the previous Update; Update compares against it to detect a change.
    /// </summary>
    bool LastMoveState;
    public bool IsMoving
    {
        get
        {
            return _isMoving;
        }
    }

    public bool IsFollowPath { get; set; }

    protected int lastCrntPoint = -1;

    [ExposePropertyAttribute]
    public float MoveSpeed
    {
        get
        {
            return agent.speed;
        }
        set
        {
            agent.speed = value;
        }
    }

    public bool HasFly
    {
        get
        {
            return _hasFly;
        }
        set
        {
            _hasFly = value;
            // The setter reconfigures the agent straight away, so agent must already be assigned,
            // which Awake does.
            agent.areaMask = _hasFly ? FLY_AREA_MASK : NO_FLY_AREA_MASK;
            agent.baseOffset = _hasFly ? FLY_BASE_OFFSET : NO_FLY_BASE_OFFSET;
        }
    }

    public GameObject GetLastVisitPoint
    {
        get
        {
            return LastVisitPoint;
        }
        set
        {
            LastVisitPoint = value;
        }
    }

    public Path GetPath
    {
        get
        {
            return tmpPath;
        }
    }

    public Path SetPath
    {
        set
        {
            tmpPath = value;
        }
    }

    /// <summary>
    /// Raw agent velocity, not normalized, so its magnitude is the current speed.
    /// </summary>
    public Vector3 Direction
    {
        get
        {
            return agent.velocity;
        }
    }

    public ObjectType ObjectType
    {
        get
        {
            return _objectType;
        }
        set
        {
            _objectType = value;
        }

    }
    #endregion

    public void Awake()
    {
        path = new NavMeshPath();
        // This is a global NavMesh setting, so every Awake sets it again for all agents.
        NavMesh.avoidancePredictionTime = 5f;
        LastMoveState = false;
        agent = GetComponent<NavMeshAgent>();
        if (agent == null)
        {
            agent = gameObject.AddComponent<NavMeshAgent>();
        }
        // The agent stays off until FollowPath or MoveToTarget enables it; the reload coroutine
        // does nothing while it is off.
        agent.enabled = false;
        Messenger.AddListener("reloadMovement", ReloadMovement);
    }
    private void ReloadMovement()
    {
        // Coroutines cannot start on an inactive object. Stopping any pending reload first means
        // only one recalculation is queued.
        if (gameObject.activeInHierarchy)
        {
            if (reloadEnum != null)
            {
                StopCoroutine(reloadEnum);
            }
            reloadEnum = reload();
            StartCoroutine(reloadEnum);
        }
    }
    private IEnumerator reload()
    {
        // The recalculation runs two end-of-frame waits after the message, not in the frame it
        // arrives.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        if (agent.enabled)
        {
            // The agent's own area mask, so ground units keep off the fliers' area 3.
            NavMesh.CalculatePath(transform.position, (MoveToExit) ? ExitPosotion.position : CorePosition.position, agent.areaMask, path);
            agent.SetPath(path);
            agent.isStopped = false;
        }
    }

    public void OnDestroy()
    {
        // Unsubscribes so the messenger keeps no callback to a destroyed object.
        Messenger.RemoveListener("reloadMovement", ReloadMovement);
    }
    /// <summary>
    /// Останавливает юнита и отключает агента перед прыжком
    /// </summary>
    public virtual void JumpTo(Vector3 targetGlobalPosition, float time = 0, bool moveToPath = false)
    {
        StopMovement();
        agent.enabled = false;
        float offset = 0.5f;
        Vector3 tmpVector3 = Vector3.zero;
        // Pulls the target 0.5 units back toward the unit along the line between them, e.g. unit
        // at (0,0,0) and target (10,0,0) give (9.5,0,0).
        targetGlobalPosition += ((transform.position - targetGlobalPosition) / (transform.position - targetGlobalPosition).magnitude) * offset;
        float width = 0.1f;
        tmpVector3.x = UnityEngine.Random.Range(-width, width);
        float height = 0.1f;
        tmpVector3.y = UnityEngine.Random.Range(-height, height);
    }

    public virtual void Die_Uninit()
    {
        // Also stops a queued reload, so a dead unit is not handed a new path two frames later.
        StopMovement();
        if (agent != null)
        {
            agent.enabled = false;
        }
        if (reloadEnum != null)
        {
            StopCoroutine(reloadEnum);
        }
    }

    /// <summary>
    /// Проигрывание маршрута
    /// </summary>
    /// <param name="pathM">Маршрут</param>
    public virtual void FollowPath(Path pathM)
    {
        // An agent that is disabled or off the mesh is first warped to the nearest mesh point
        // within 100 units of the "UnitsPool" object. If that object is missing, the method
        // returns and the unit does not move. If sampling finds nothing, the warp goes to the
        // world origin.
        if (!agent.isActiveAndEnabled || !agent.isOnNavMesh)
        {
            Vector3 spawnPosition = Vector3.zero;
            NavMeshHit hit;
            var pool = GameObject.Find("UnitsPool");
            if (pool == null)
            {
                return;
            }
            if (NavMesh.SamplePosition(pool.transform.position, out hit, 100, NavMesh.AllAreas))
            {
                spawnPosition = hit.position;
            }
            agent.Warp(spawnPosition);
        }
        agent.enabled = true;
        // StopMovement clears IsFollowPath and _isMoving, so they must be set again after it, as
        // the next lines do.
        StopMovement();
        IsFollowPath = true;
        _isMoving = true;
        agent.ResetPath();
        // The destination follows MoveToExit, the same choice the reload coroutine makes, and the
        // path uses this agent's own area mask.
        if (MoveToExit)
        {
            NavMesh.CalculatePath(transform.position, ExitPosotion.position, agent.areaMask, path);
        }
        else
        {
            NavMesh.CalculatePath(transform.position, CorePosition.position, agent.areaMask, path);
        }
        agent.SetPath(path);
        // A new path does not undo StopMovement's isStopped.
        agent.isStopped = false;
    }

    /// <summary>
    /// Static and shared by all units, so they must be assigned before any FollowPath, GoToCore or
    /// reload.
    /// </summary>
    public static Transform CorePosition;
    public static Transform ExitPosotion;
    public static Vector3 SpawnPoint;

    public void GoToSpawner()
    {
        // Does nothing unless the agent is active and on the mesh. Unlike FollowPath, it leaves
        // isStopped and the moving flags unchanged.
        if (agent.isActiveAndEnabled && agent.isOnNavMesh)
        {
            agent.ResetPath();
            NavMesh.CalculatePath(transform.position, SpawnPoint, agent.areaMask, path);
            agent.SetPath(path);
        }
    }

    public void GoToCore()
    {
        if (agent.isActiveAndEnabled && agent.isOnNavMesh)
        {
            agent.ResetPath();
            NavMesh.CalculatePath(transform.position, CorePosition.position, agent.areaMask, path);
            agent.SetPath(path);
        }
    }

    private NavMeshPath path;

    private IEnumerator reloadEnum;
    private bool _moveToExit;
    private float tmpSpeed;
    /// <summary>
    /// Chooses the exit over the core as the destination in FollowPath and in the reload coroutine.
    /// </summary>
    public bool MoveToExit
    {
        get
        {
            return _moveToExit;
        }
        set
        {
            _moveToExit = value;
        }
    }

    /// <summary>
    /// Picks the waypoint index to head for. A waypoint at exactly LastVisitPoint's position ends
    /// the scan at the index after it. Otherwise the scan tracks the nearest and second-nearest
    /// points and takes the larger index, stepping one further if the unit is already within
    /// stoppingDistance of it. Example: distances 5, 3, 8 give nearest 1 and second 0, so 1 is
    /// chosen; if point 1 is under 2 units away, the result becomes 2. The result is clamped to
    /// MaxSize - 1.
    /// </summary>
    protected virtual int GetCurrentPoint(Path path)
    {
        int minDistPoint = 0;
        int beforDistPoint = 0;
        float dist = float.PositiveInfinity;
        float nextDist = float.PositiveInfinity;
        float completeDist = float.PositiveInfinity;
        int i = 0;
        foreach (Transform tr in path.getTransformList)
        {
            completeDist = Vector3.Distance(transform.position, tr.position);
            if (LastVisitPoint != null && LastVisitPoint.transform.position == tr.position)
            {

                beforDistPoint = i + 1;
                minDistPoint = beforDistPoint;
                break;
            }
            // A new nearest point demotes the old nearest to second place.
            if (dist > completeDist)
            {
                nextDist = dist;
                dist = completeDist;
                beforDistPoint = minDistPoint;
                minDistPoint = i;
            }
            else if (nextDist > completeDist)
            {
                nextDist = completeDist;
                beforDistPoint = i;
            }
            i++;
        }
        int pointNow = Math.Max(minDistPoint, beforDistPoint);
        // The pointNow < MaxSize test keeps GetPoint in range before the distance is read.
        if (pointNow < path.MaxSize && Vector3.Distance(path.GetPoint(pointNow).position, transform.position) < agent.stoppingDistance)
        {
            pointNow++;
        }
        pointNow = Math.Min(path.MaxSize - 1, pointNow);
        return pointNow;
    }

    private bool moveToPath;
    private float delta = 1f;
    protected Path tmpPath;
    protected Path lastPath;
    protected Transform lastTransform;

    protected bool moveToTarget;
    protected ITarget _target;
    private float eagleFactor = 10f;

    /// <summary>
    /// Перемещает юнита к цели
    /// </summary>
    /// <param name="target">Цель</param>
    public virtual void MoveToTarget(ITarget target)
    {
        // Only the target and the moveToTarget flag are stored; no destination is given to the
        // agent here.
        agent.enabled = true;
        StopMovement();
        _isMoving = true;
        agent.Resume();
        _target = target;
        moveToTarget = true;
    }

    protected virtual void Update()
    {
        if (LastMoveState != IsMoving)
        {
            // Fires only on the frame IsMoving changes, not every frame.
            MoveStateChanged?.Invoke();
        }
        LastMoveState = IsMoving;
        // Off-mesh links are not traversed gradually: the agent jumps to the link's end, completes
        // it, resumes, and turns to face the new position.
        if (agent.isOnOffMeshLink)
        {
            agent.isStopped = true;
            agent.nextPosition = agent.currentOffMeshLinkData.endPos;
            agent.CompleteOffMeshLink();
            agent.isStopped = false;
            agent.transform.LookAt(agent.nextPosition);
        }
    }

    public virtual void Init(MovementStats stats)
    {
        Debug.LogError("Init");
        agent.radius = stats.AgentSize;
        agent.height = AGENT_HEIGHT;
        agent.angularSpeed = AGENT_ANGULAR_SPEED;
        agent.acceleration = AGENT_ACCELERATION;
        agent.stoppingDistance = AGENT_STOPPING_DISTANCE;
        // With autoBraking off, the agent keeps full speed near path ends. The very high
        // acceleration makes speed changes near-instant, and the stopping distance of 2 is also
        // the threshold used by GetCurrentPoint.
        agent.autoBraking = false;
        MoveSpeed = stats.MoveSpeed;
        IsFollowPath = true;
    }

    /// <summary>
    /// Остановить перемещение
    /// </summary>
    public virtual void StopMovement()
    {
        moveToTarget = false;
        IsFollowPath = false;
        _isMoving = false;
        // The flags are always cleared, but isStopped is only set on an active agent placed on the
        // mesh, since Unity rejects it otherwise.
        if (agent.isActiveAndEnabled && agent.isOnNavMesh)
        {
            agent.isStopped = true;
        }
    }

    public void ContinuePath()
    {
        FollowPath(tmpPath);
    }
}
