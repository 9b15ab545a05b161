/*
 * Lets the player select a drop area and build a tower on it, and tracks which areas may still be
 * built on without cutting the enemy route. Awake subscribes to Messenger events and reads the
 * path graph under MainPathPoint. Clicks on areas and towers drive the selection and whether the
 * view is shown. Card clicks come back through OnTowerViewClick to BuildTower. A
 * build_tower_on_path message makes CheckDropAreas test each free area with two depth-first
 * searches, which share the visited flags on the PathPoint objects and reset them before each run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TowerCreator : MonoBehaviour, ITowerCreator
{
    const string TAG = "TowerCreator";
    [SerializeField]
    TowerCreatorView view;

    #region PathFinding
    [SerializeField]
    PathPoint startPathPoint;
    [SerializeField]
    PathPoint basePathPoint;
    [SerializeField]
    DropArea defaultDropArea;
    [SerializeField]
    DropZonesController zone;
    /// <summary>
    /// The selected area; null means nothing is selected and the view is hidden.
    /// </summary>
    DropArea activDropArea;

    [SerializeField]
    GameObject UnitsMap;
    
    [SerializeField]
    List<Prototype> prototypeList = new List<Prototype>();
    List<PathPoint> allPoints = new List<PathPoint>();
    List<PathPoint> PathPointList = new List<PathPoint>();
    float DamageBoost = 0.2f;
    float SpeedBoost = 0.2f;
    float RangeBoost = 0.2f;
    #endregion 

    void Awake()
    {
        Messenger<DropArea>.AddListener("drop_area_click", new Action<DropArea>(DropAreaClick));
        Messenger.AddListener("build_tower_on_path", new Action(this.CheckDropAreas));

        Messenger<TowerBase>.AddListener("tower_click", new Action<TowerBase>(this.TowerClick));
        Messenger<float>.AddListener("energy_updated", new Action<float>(EnergyUpdated));
        Messenger<List<Prototype>>.AddListener("prototype_ready", new Action<List<Prototype>>(TakePrototype));

        Messenger<int, int>.AddListener("end_game_event", new Action<int, int>(this.EndGame));

        // The point list is built only here, so the path searches depend on Awake having run.
        allPoints.Clear();
        ReadAllPoint();
    }

    void EndGame(int arg1, int arg2)
    {
        view.Hide();
    }

    void TakePrototype(List<Prototype> list)
    {
        // A copy, so later changes to the sender's list do not alter the cards.
        prototypeList = new List<Prototype>(list);
        if (view != null)
        {
            foreach (var item in prototypeList)
            {
                // Cards report clicks by this id, and BuildTower matches it against PrototypeId,
                // so it must be set before InitView.
                item.PrototypeId = item.name;
            }
            view.InitView(this, prototypeList);
            view.Hide();
        }
    }

    void EnergyUpdated(float energy)
    {
        // Rechecks which cards the current energy can pay for; the energy value passed in is not
        // used.
        view.Activate();
    }

    // Use this for initialization
    void Start()
    {
    }

    void DropAreaClick(DropArea drop)
    {

        // Clicking the selected area again, the default area or null clears the selection, so a
        // second click on an area toggles it off.
        if (activDropArea == drop || drop == defaultDropArea || drop == null)
        {
            
            activDropArea = null;
            view.Hide();
        }
        else
        {
          
            activDropArea = drop;
            view.Show();

        }
        // Visuals are refreshed for every area on each click, not only for the old and new
        // selection.
        SetSelectDropArea(activDropArea);

    }
    void SetSelectDropArea(DropArea selectDrop)
    {
        foreach (var item in DropZonesController.Link.dropAreaList)
        {
            // An unavailable area shows as UNAVALEBLE even when it is the selected one.
            if (item == selectDrop && item.Availiable == true)
            {
                item.SetVisibleState(DropAreaViewState.SELECT);
            }
            else if (item.Availiable == true)
            {
                item.SetVisibleState(DropAreaViewState.VISIBLE);
            }
            else
            {
                item.SetVisibleState(DropAreaViewState.UNAVALEBLE);
            }
        }
    }

    public void CheckDropAreas()
    {
        foreach (var item in DropZonesController.Link.dropAreaList)
        {
            if (item.Busy==false)
            {
                // The area is flagged Busy only while its path check runs and is cleared
                // afterwards. Areas that are already Busy are skipped and keep their Availiable
                // value.
                item.Busy = true;
                bool canCalculetePath = CheckCalculete();

                if (canCalculetePath==false)
                {
                    item.Availiable = false;

                }
                else
                {
                    item.Availiable = true;
                }
                item.Busy = false;
            }
        }
        // Broadcast whether or not anyone listens, once every free area has been rechecked.
        Messenger.Broadcast("reloadMovement", MessengerMode.DONT_REQUIRE_LISTENER);
    }
    /// <summary>
    /// Depth-first search from point for any point of the given type. Busy and already visited
    /// points end a branch, and a point is marked visited before its type is checked, so each point
    /// is entered at most once per search. Example: start → A → base returns true as soon as base
    /// is entered, and A's other neighbours are skipped.
    /// </summary>
    bool CalculetePath(PathPoint point, PathPointType type)
    {
        if (point.IsVisited || point.IsBusy)
            return false;

        point.IsVisited = true;

        if (point.Type == type)
        {
            return true;
        }
        else
        {
            bool find = false;
            foreach (var item in point.MoveList)
            {
                if (item == null)
                    continue;

                if (item.IsVisited)
                    continue;

                find = CalculetePath(item, type);
                // Stops at the first route found; a branch that fails stays marked visited.
                if (find )
                    break;
            }
            return find;
        }
    }

    /// <summary>
    /// A layout is valid only if the start reaches the base and the base reaches the finish.
    /// Visited flags are cleared before each search because CalculetePath never resets them.
    /// </summary>
    bool CheckCalculete()
    {
        foreach (var item in allPoints)
        {
            item.IsVisited = false;
        }
        if (CalculetePath(startPathPoint, PathPointType.BASE_POINT) == false)        {
            return false;
        }
        foreach (var item in allPoints)
        {
            item.IsVisited = false;
        }
        if (CalculetePath(basePathPoint, PathPointType.FINISH_POINT) == false)
        {
            return false;
        }

        return true;
    }

    void ReadAllPoint()
    {

        GameObject mainPoint =  GameObject.Find("MainPathPoint");
        if (mainPoint !=null)
        {
            // If MainPathPoint is missing, the list stays empty and all three not-found errors
            // below are logged.
            PathPointList = new List<PathPoint>(mainPoint.GetComponentsInChildren<PathPoint>());
        }
        else
        {
            Debug.LogError("Main Path Point does not found!!!");
        }
        
        bool findFinishPoint = false;
        bool findStartPoint = false;
        bool findBasePoint = false;

        foreach (var item in PathPointList)
        {

            // Each non-null neighbour gets this point through AddPathPoint before the point joins
            // allPoints.
            foreach (var point in item.MoveList)
            {
                if (point != null)
                {
                    point.AddPathPoint(item);
                }
            }
            allPoints.Add(item);
            
            if (item.Type == PathPointType.BASE_POINT)
            {
                if (findBasePoint == true)
                {
                    Debug.LogError("too many base points");
                    // A duplicate special point is downgraded to NONE; the later points are still
                    // read.
                    item.Type = PathPointType.NONE;
                    continue;
                }
                // The first base and start points found overwrite the serialized basePathPoint and
                // startPathPoint. The finish point is only counted, since the search finds it by
                // its type.
                basePathPoint = item;
                findBasePoint = true;
            }
            if (item.Type == PathPointType.START_POINT)
            {
                if (findStartPoint == true)
                {
                    Debug.LogError("too many start points");
                    item.Type = PathPointType.NONE;
                    continue;
                }
                startPathPoint = item;
                findStartPoint = true;
            }
            if (item.Type == PathPointType.FINISH_POINT)
            {
                if (findFinishPoint == true)
                {

                    Debug.LogError("too many finish points");
                    item.Type = PathPointType.NONE;
                    continue;
                }
                findFinishPoint = true;
            }
        }
        if (findFinishPoint == false)
        {
            Debug.LogError(" findFinishPoint does not found!!! ");

        }
        if (findStartPoint == false)
        {
            Debug.LogError(" findStartPoint does not found!!! ");

        }
        if (findBasePoint == false)
        {
            Debug.LogError(" findBasePoint does not found!!! ");

        }
    }
    void ReadAllPoints(PathPoint path)
    {
        allPoints.Add(path);
        foreach (var item in path.MoveList)
        {
            item.AddPathPoint(path);
        }
        foreach (var item in path.MoveList)
        {
            if (allPoints.Contains(item) == false)
            {
                ReadAllPoints(item);
            }
        }

    }
    /// <summary>
    /// The delegates built here compare equal to those added in Awake, because they wrap the same
    /// method and target, so each subscription is removed.
    /// </summary>
    public void OnDestroy()
    {


        Messenger.RemoveListener("build_tower_on_path", new Action(this.CheckDropAreas));
        Messenger<DropArea>.RemoveListener("drop_area_click", new Action<DropArea>(DropAreaClick));
        Messenger<TowerBase>.RemoveListener("tower_click", new Action<TowerBase>(this.TowerClick));
        Messenger<float>.RemoveListener("energy_updated", new Action<float>(EnergyUpdated));
        Messenger<List<Prototype>>.RemoveListener("prototype_ready", new Action<List<Prototype>>(TakePrototype));

        Messenger<int, int>.RemoveListener("end_game_event", new Action<int, int>(this.EndGame));
    }

    void TowerClick(TowerBase twBase)
    {
        // Clicking a tower clears any area selection and hides the view.
        DropAreaClick(null);
    }

    void OnDropAreaClick(DropArea drop)
    {
       Debug.LogError(drop.Xpos + ":" + drop.Ypos);
    }

    void ActivateTowerCards()
    {
        view.Activate();
    }

    void DeActivateTowerCards()
    {
        view.DeActivate();
    }

    #region  Working with Tower Cards
    public void OnTowerViewClick(string towerId)
    {
        BuildTower(towerId);


    }

    void BuildTower(string towerId)
    {

        
        Prototype prot = null;
        // The first prototype with a matching id is used.
        foreach (var towerItem in prototypeList)
        {
            if (towerItem.PrototypeId == towerId)
            {
                prot = towerItem;
                break;
            }
        }
        // The prefab is loaded from Resources under the name MyAssetStaticManager gives for the
        // prototype; if nothing loads, nothing is built.
        GameObject towerPrefab = Resources.Load(MyAssetStaticManager.GetPrefabName(prot), typeof(GameObject)) as GameObject;
        if (towerPrefab != null)
        {

            float towerCost = prot.GetBaseCost();

            if (activDropArea != null)

            {
                // CanBuy is checked first, and the tower is placed only if SpendEnergy also
                // succeeds.
                if (EnergyGenerator.Link.CanBuy(towerCost))
                {

                    if (EnergyGenerator.Link.SpendEnergy(towerCost))
                    {

                        // The area is closed to further building and made an obstacle before the
                        // tower appears.
                        activDropArea.Availiable = false;
                        activDropArea.SetObstacle(true, true);
                        TowerBase tb = Instantiate(towerPrefab, activDropArea.transform.position, activDropArea.transform.rotation).GetComponent<TowerBase>();

                        if (UnitsMap == null)
                        {
                            UnitsMap = GameObject.Find("UnitsMap");
                        }
                        tb.transform.SetParent(UnitsMap.transform);
                        // Init receives the prototype and the area's bonus, and the tower also
                        // keeps a reference to its area.
                        tb.Init(prot, activDropArea .bonus );
                        tb.DropAreaPosition = activDropArea;
                        tb.gameObject.SetActive(true);
                    }
                }
            }
        }


        // Whatever the outcome, the selection is cleared and the view hidden, since the default
        // area always counts as a deselect.
        DropAreaClick(defaultDropArea);
    }
    #endregion
}
