/*
 * Instantiates copies of a unit prefab under the scene object named "UnitsMap" and starts each on
 * a path with this spawner's side. SpawnUnit creates one, two or five units per call, depending on
 * MySpawnStyle, and adds them to a running count. It then raises SpawnEvent once per created unit
 * so subscribers can adjust it. While IsSpawning is true, a coroutine repeats a batch every
 * SpawnDelay seconds until the count reaches MaxSpawnUnits or auto-spawn is switched off. Init
 * copies style, delay, limit and prefab from the stats.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Объект отвечающий за спавн юнитов
/// </summary>
public class Spawner : MonoBehaviour, ISpawner
{
    /// <summary>
    /// With an offset of 0, every position computed in SpawnUnit equals the spawner's own position.
    /// </summary>
    const int SPAWN_OFFSET = 0;

    /// <summary>
    /// Юнит для спавна
    /// </summary>
    [SerializeField]
    public GameObject unitToSpawn;
    public GameObject UnitToSpawn
    {
        get
        {
            return unitToSpawn;
        }
    }

    /// <summary>
    /// Сторона на которой находится 
    /// </summary>
    public int Side { get; private set; }

    /// <summary>
    /// Максимальное количество юнитов которое может создать данный спавнер
    /// </summary>
    [SerializeField]
    private int _maxSpawnUnits;
    public int MaxSpawnUnits
    {
        get
        {
            return _maxSpawnUnits;
        }
    }

    /// <summary>
    /// Флаг автоспавна
    /// </summary>
    [SerializeField]
    private bool _isSpawning;
    public bool IsSpawning
    {
        get
        {
            return _isSpawning;
        }
        // Setting true spawns a batch immediately and schedules the next one. Setting false stops
        // the pending wait.
        set
        {
            _isSpawning = value;
            if (value)
            {
                AutoSpawnUnit();
            }
            else
            {
                StopAutoSpawn();
            }
        }
    }

    /// <summary>
    /// Стиль спавна данного юнита
    /// </summary>
    [SerializeField]
    private UnitSpawnStyle _mySpawnStyle;
    public UnitSpawnStyle MySpawnStyle
    {
        get
        {
            return _mySpawnStyle;
        }
    }

    /// <summary>
    /// задержка между спавнами
    /// </summary>
    [SerializeField]
    private float _spawnDelay;

    public float SpawnDelay
    {
        get
        {
            return _spawnDelay;
        }
    }

    /// <summary>
    /// Время с последнего спавна
    /// </summary>
    public float TimeSinceLastSpawn { get; private set; }

    /// <summary>
    /// Контейнер для заспавненных юнитов
    /// </summary>
    protected GameObject UnitsMap;

    /// <summary>
    /// Событие для применения дополнительных параметров юнита после спавна(применяется после спавна юнита)
    /// </summary>
    public event System.Action<IBaseControl> SpawnEvent;
    #region methods

    public void Die_Uninit()
    {
        // Turning IsSpawning off stops the auto-spawn coroutine.
        IsSpawning = false;
    }
    public void Init(SpawnerStats stats, GameObject obj)
    {
        _mySpawnStyle = stats.MySpawnStyle;
        _spawnDelay = stats.SpawnDelay;
        _maxSpawnUnits = stats.MaxSpawnUnits;
        TimeSinceLastSpawn = 0f;
        unitToSpawn = obj;
    }

    public void SetSide(int side)
    {
        Side = side;
    }

    /// <summary>
    /// Спавним юнита безо всяких изменений
    /// </summary>
    /// <param name="position">позиция.</param>
    public GameObject SpawnUnitWithoutEvent(Vector3 position)
    {
        // The container is looked up by name once and cached. Without it, or without a prefab,
        // null is returned and nothing is created.
        if (UnitsMap == null)
        {
            UnitsMap = GameObject.Find("UnitsMap");
        }
        if (unitToSpawn == null || UnitsMap == null)
        {
            return null;
        }

        var tmpUnit = Instantiate(unitToSpawn);
        tmpUnit.transform.parent = UnitsMap.transform;
        tmpUnit.transform.position = transform.position;
        tmpUnit.transform.localRotation = Quaternion.identity;
        IBaseControl tmpUnitBase = tmpUnit.GetComponent<IBaseControl>();
        // The unit is activated only after it is parented and placed.
        tmpUnit.SetActive(true);
        // Passes the path most recently stored by SpawnUnit, so this method depends on SpawnUnit
        // having run to give units a route.
        tmpUnitBase.SpawnItselfStart(Side, transform.position, path);
        tmpUnitBase.myTarget.EnabledToAttack = false;
        return tmpUnit;
    }

    /// <summary>
    /// Спавним юнита на данной точке
    /// </summary>
    /// <param name="path">Маршрут</param>
    public virtual GameObject[] SpawnUnit(Path path)
    {
        // Stored for SpawnUnitWithoutEvent and for later auto-spawn batches.
        this.path = path;
        List<GameObject> listResult = new List<GameObject>();
        if (UnitsMap == null)
        {
            UnitsMap = GameObject.Find("UnitsMap");
        }
        if (unitToSpawn == null || UnitsMap == null)
        {
            // An empty array is returned and SpawnEvent is not raised.
            return listResult.ToArray();
        }

        // Side 0 spawns along the spawner's up axis; any other side spawns along down.
        Vector3 directionOfSpawn = (Side == 0) ? transform.up : -transform.up;
        // The count grows by the batch size before units are created. A style not listed here
        // spawns nothing.
        switch (MySpawnStyle)
        {
            case UnitSpawnStyle.DEFAULT:
                {
                    alreadySpawnUnits++;
                    listResult.Add(SpawnUnitWithoutEvent(transform.position + directionOfSpawn * SPAWN_OFFSET));
                    break;
                }
            case UnitSpawnStyle.PAIR:
                {
                    alreadySpawnUnits += 2;
                    listResult.Add(SpawnUnitWithoutEvent(transform.position + directionOfSpawn * SPAWN_OFFSET));
                    listResult.Add(SpawnUnitWithoutEvent(transform.position + directionOfSpawn * SPAWN_OFFSET));
                    break;
                }
            case UnitSpawnStyle.FIVE:
                {
                    alreadySpawnUnits += 5;
                    listResult.Add(SpawnUnitWithoutEvent(transform.position + directionOfSpawn * SPAWN_OFFSET));
                    listResult.Add(SpawnUnitWithoutEvent(transform.position + (transform.right + directionOfSpawn) * SPAWN_OFFSET));
                    listResult.Add(SpawnUnitWithoutEvent(transform.position + (-transform.right + directionOfSpawn) * SPAWN_OFFSET));
                    listResult.Add(SpawnUnitWithoutEvent(transform.position + transform.right * SPAWN_OFFSET));
                    listResult.Add(SpawnUnitWithoutEvent(transform.position - transform.right * SPAWN_OFFSET));
                    break;
                }
        }
        OnUnitSpawn(listResult);
        return listResult.ToArray();
    }


    protected void OnUnitSpawn(List<GameObject> baseControlsList)
    {
        // Without subscribers no components are looked up; otherwise the event runs once per unit
        // in creation order.
        if (SpawnEvent != null)
        {
            foreach (GameObject obj in baseControlsList)
            {
                SpawnEvent(obj.GetComponent<IBaseControl>());
            }
        }
    }
    #endregion

    #region Auto_Spawn
    protected int alreadySpawnUnits;

    private void AutoSpawnUnit()
    {
        // The limit is checked before each batch, so a batch can pass it: with FIVE and a limit of
        // 6, the count goes 0, 5, 10.
        if (alreadySpawnUnits >= MaxSpawnUnits)
        {
            return;
        }
        SpawnUnit(path);
        _autoSpan = StartCoroutine(SpawnWaiting());
    }

    /// <summary>
    /// Each wait ends by calling AutoSpawnUnit, which starts a fresh wait, so _autoSpan holds the
    /// latest coroutine.
    /// </summary>
    private IEnumerator SpawnWaiting()
    {
        yield return new WaitForSeconds(SpawnDelay);
        AutoSpawnUnit();
    }

    private Path path;

    private Coroutine _autoSpan;

    private void StopAutoSpawn()
    {
        if (_autoSpan != null)
        {
            StopCoroutine(_autoSpan);
        }
    }

    #endregion
}
