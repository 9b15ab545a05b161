/*
 * Represents one cell where a tower can be placed. It has a bonus type, an availability flag, a
 * view state and a busy flag tied to a path point. Awake caches the collider and NavMeshObstacle,
 * and Start shows the bonus visuals once. SetVisibleState switches sprites, collider and particle
 * object between the visible, selected and unavailable looks, and the Availiable setter drives it.
 * A click or drop on an available cell broadcasts "drop_area_click" with the cell, and SetObstacle
 * toggles nav mesh carving and broadcasts "build_tower_on_path".
 */
using System;
using UnityEngine;
using UnityEngine.AI;

public class DropArea : MonoBehaviour
{
    

    public event Action<Vector3> Clicked;
 
    protected bool _availiable = true;


    [ExposeProperty]
    public bool Availiable { get { return _availiable; }
                           
        // Changes the view only across the unavailable boundary. Becoming available from
        // UNAVALEBLE shows VISIBLE, and becoming unavailable hides the cell; a SELECT cell that is
        // set available stays SELECT.
        set {
             _availiable = value;

            if (_availiable && myState == DropAreaViewState.UNAVALEBLE)
            {
                SetVisibleState(DropAreaViewState.VISIBLE);
            }
            else if (!_availiable && myState != DropAreaViewState.UNAVALEBLE)
            {

                SetVisibleState(DropAreaViewState.UNAVALEBLE);
            }



        } }


    public int Ypos;
    public int Xpos;
    public bool IsDefaultDropZone;
    public  CurrentDropAreaBonus bonus;

    [SerializeField]
    public PathPoint lockPathPoint;
    [SerializeField]
    public GameObject ps;
    [SerializeField]
    public GameObject damageBonus;
    [SerializeField]
    public GameObject rangeBonus;
    [SerializeField]
    public GameObject speedBonus;
    [SerializeField]
    public SpriteRenderer[] noneBonus;

    public bool IsVisited;


    private NavMeshObstacle obstacle;

    internal void TurnOn(bool v=true)
    {
        gameObject.SetActive(v);
    }

    public DropAreaViewState myState;

    /// <summary>
    /// With no lockPathPoint, the cell always reports busy. The setter writes the path point when
    /// one is present and always mirrors the value into IsBusy.
    /// </summary>
    public bool Busy { get { return   lockPathPoint == null ? true :  lockPathPoint.IsBusy; } 
        set {
            if(lockPathPoint!=null){
                lockPathPoint.IsBusy = value;
            }
            IsBusy = value;
        } }
    [SerializeField]
    public SpriteRenderer[] sprites;
    /// <summary>
    /// Turns the obstacle and its carving on or off together, so the nav mesh is cut around the
    /// cell only while it is enabled. Passing sendMessage as false skips the "build_tower_on_path"
    /// broadcast.
    /// </summary>
    public virtual void SetObstacle(bool enable,bool sendMessage=true)
    {
        if (obstacle != null)
        {
            obstacle.enabled = enable;
			obstacle.carving = enable;
        }
       
        IsBusy = enable;
        Busy = enable;

		if(sendMessage){
			Messenger.Broadcast("build_tower_on_path", MessengerMode.DONT_REQUIRE_LISTENER);
		}
    }

    protected bool _isBusy;
    public bool IsBusy { get {
            return _isBusy;
        } set { _isBusy = value; } }

    void Start()
    {
        SetVisual();
    }
    /// <summary>
    /// Reads the obstacle's carving flag, so it needs a NavMeshObstacle on this object.
    /// </summary>
    public bool IsObstacle
    {
        get
        {
            return obstacle.carving;
        }
    }

    /// <summary>
    /// Caches the components used by SetVisibleState and SetObstacle; mCol must be set before
    /// SetVisibleState runs.
    /// </summary>
    public virtual void Awake()
    {
       
		mCol = GetComponent<Collider>();
        obstacle = GetComponent<NavMeshObstacle>();
       



    }


    /// <summary>
    /// Skipped for unavailable cells. Hides every bonus object, then shows only the one that
    /// matches bonus.
    /// </summary>
    void SetVisual()
    {



        if (!Availiable)
            return;
        if (damageBonus != null)
        {
            damageBonus.gameObject.SetActive(false);
        }
        if (speedBonus != null)
        {
            speedBonus.gameObject.SetActive(false);
        }
        if (rangeBonus != null)
        {
            rangeBonus.gameObject.SetActive(false);
        }
        if (noneBonus != null)
        {
            foreach (SpriteRenderer sr in noneBonus)
            {
                sr.gameObject.SetActive(false);
            }
        }

        switch (bonus)
        {
            case CurrentDropAreaBonus.Damage:
                if (damageBonus != null)
                {
                    damageBonus.gameObject.SetActive(true);
                   
                }
                break;
            // With no bonus, the first two noneBonus sprites join the first two entries of
            // sprites, so later state changes tint and toggle them with the rest. Clearing
            // noneBonus makes this run once and keeps the UNAVALEBLE branch from handling them
            // separately. Both arrays need at least two entries.
            case CurrentDropAreaBonus.None:
                if (noneBonus != null&&noneBonus .Length>0)
                {
                    sprites = new SpriteRenderer[]{sprites[0],sprites[1],noneBonus[0],noneBonus[1]};
                    noneBonus[0].gameObject.SetActive(true);
                    noneBonus[1].gameObject.SetActive(true);
                    noneBonus = null;
                }
                break;
            case CurrentDropAreaBonus.Range:
                if (rangeBonus != null)
                {
                    rangeBonus.gameObject.SetActive(true);

                }
                break;
            case CurrentDropAreaBonus.Speed:
                if (speedBonus != null)
                {
                    speedBonus.gameObject.SetActive(true);

                }
                break;

        }

    }


    public virtual  void SetVisibleState(DropAreaViewState state)
    {



        // A call with the current state returns at once, so the sprite work is not repeated.
        if (state == myState)
        {

            return;
        }
        myState = state;
        switch (state)
        {
            // Visible: the bonus object is shown, sprites turn half-transparent white, the
            // collider is on for clicks and the particle object is off.
            case DropAreaViewState.VISIBLE:

                switch (bonus)
                {
                    case CurrentDropAreaBonus.Damage:
                        if (damageBonus != null)
                        {
                            damageBonus.gameObject.SetActive(true);

                        }
                        break;
                
                    case CurrentDropAreaBonus.Range:
                        if (rangeBonus != null)
                        {
                            rangeBonus.gameObject.SetActive(true);

                        }
                        break;
                    case CurrentDropAreaBonus.Speed:
                        if (speedBonus != null)
                        {
                            speedBonus.gameObject.SetActive(true);

                        }
                        break;

                }



                foreach (SpriteRenderer sr in sprites)
                {
                    sr.gameObject.SetActive(true);
                    sr.color = new Color(1, 1, 1, 0.5f);
                }
                mCol.enabled = true;
                ps.SetActive(false);
                break;
            // Selected: sprites turn opaque green-cyan and the particle object is on; bonus
            // objects keep their current state.
            case DropAreaViewState.SELECT:
                foreach (SpriteRenderer sr in sprites)
                {
                    sr.gameObject.SetActive(true);
                    sr.color = new Color(0.2f, 1f, 0.717f, 1f);
                }
                ps.SetActive(true);
                mCol.enabled = true;
                break;
            // Unavailable: everything is hidden and the collider is off, so no click or drop
            // reaches the cell.
            case DropAreaViewState.UNAVALEBLE:
                if (damageBonus != null)
                {
                    damageBonus.gameObject.SetActive(false);
                }
                if (speedBonus != null)
                {
                    speedBonus.gameObject.SetActive(false);
                }
                if (rangeBonus != null)
                {
                    rangeBonus.gameObject.SetActive(false);
                }
                if (noneBonus != null)
                {
                    if (noneBonus != null)
                    {
                        foreach (SpriteRenderer sr in noneBonus)
                        {
                            sr.gameObject.SetActive(false);
                        }
                    }
                }

                foreach (SpriteRenderer sr in sprites)
                {
                    sr.gameObject.SetActive(false);
                }
                mCol.enabled = false;
                ps.SetActive(false);
                break;
            default:
                break;
        }
    }

    protected virtual void OnClick()
    {
        if (Availiable)
        {
            Messenger<DropArea>.Broadcast("drop_area_click", this, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    /// <summary>
    /// A drop is handled the same way as a click.
    /// </summary>
    protected virtual void OnDrop()
    {
        OnClick();
    }

    private Collider mCol;
}
