/*
 * Moves a NavMeshAgent marker from its spawn point to the core and, when showExit is set, on to
 * the exit, restarting from spawn on each cycle. Messenger events drive it. Game start begins the
 * first run two frames later. Tower builds and time scale changes recheck the path to the current
 * goal. reloadMovement recalculates the route from where the marker stands. Whenever no complete
 * path exists, it falls back to heading for the core from spawn.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class PathShower : MonoBehaviour
{
	[SerializeField]
	public NavMeshAgent agent;

	[SerializeField]
	private bool showExit;

	[SerializeField]
	private GameObject particleSystem;

	private Transform exitPosition;

	private Transform corePosition;

	private Transform toPosition;

	private bool toFinish;

	private Vector3 startPosition;

	private IEnumerator reloadEnum;

	private NavMeshPath path;

	private void Awake()
	{
		// This is a static NavMesh setting, so it applies to every agent in the scene, not just
		// this one.
		NavMesh.avoidancePredictionTime = 5f;
		Messenger.AddListener("game_start", OnGameStart);
		Messenger<TowerBase>.AddListener("TowerBuild", OnTowerCreate);
		Messenger<float>.AddListener("time_scale_update", OnTimeScaleUpdate);
		// Both path points are looked up by name once; if either object is missing, Awake throws.
		exitPosition = GameObject.Find("PointOfPath_upSpawn").transform;
		corePosition = GameObject.Find("PointOfPath_down").transform;
		startPosition = base.transform.position;
		toPosition = corePosition;
		Messenger.AddListener("reloadMovement", ReloadMovement);
	}

	private void OnDestroy()
	{
		Messenger.RemoveListener("game_start", OnGameStart);
		Messenger<TowerBase>.RemoveListener("TowerBuild", OnTowerCreate);
		Messenger<float>.RemoveListener("time_scale_update", OnTimeScaleUpdate);
		Messenger.RemoveListener("reloadMovement", ReloadMovement);
	}

	private IEnumerator ReloadCorotine()
	{
		if (agent.isActiveAndEnabled)
		{
			agent.isStopped = true;
			// The agent's current path object is reused as the buffer that the recalculated route
			// is written into.
			path = agent.path;
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			if (agent.enabled)
			{
				// On to the leg it is on now, over the agent's own areas.
				NavMesh.CalculatePath(base.transform.position, toPosition.position, agent.areaMask, path);
				agent.SetPath(path);
				agent.isStopped = false;
				if (path.status != NavMeshPathStatus.PathComplete)
				{
					UnityEngine.Debug.Log("NoPath");
					toPosition = corePosition;
					toFinish = false;
					ResetPosition();
					SetPosition();
				}
			}
		}
	}

	private void ReloadMovement()
	{
		if (base.gameObject.activeInHierarchy)
		{
			// A reload still waiting is stopped, so only the latest request recalculates.
			if (reloadEnum != null)
			{
				StopCoroutine(reloadEnum);
			}
			reloadEnum = ReloadCorotine();
			StartCoroutine(reloadEnum);
		}
	}

	private void OnTimeScaleUpdate(float noMatter)
	{
		CheckPath();
	}

	private void OnTowerCreate(TowerBase noMatter)
	{
		CheckPath();
	}

	private void CheckPath()
	{
		NavMeshPath navMeshPath = new NavMeshPath();
		// The path is tested on a throwaway object first. The destination is set only if that path
		// is complete; otherwise the marker restarts from spawn toward the core.
		agent.CalculatePath(toPosition.position, navMeshPath);
		if (navMeshPath.status != NavMeshPathStatus.PathComplete)
		{
			toPosition = corePosition;
			toFinish = false;
			ResetPosition();
			SetPosition();
		}
		else
		{
			agent.destination = toPosition.position;
		}
	}

	private void OnGameStart()
	{
		StartCoroutine(OnGameStartCorotine());
	}

	private IEnumerator OnGameStartCorotine()
	{
		yield return null;
		yield return null;
		SetPosition();
	}

	private void ResetPosition()
	{
		base.gameObject.SetActive(false);
		base.transform.position = startPosition;
		base.gameObject.SetActive(true);
	}

	private void Update()
	{
		// An off-mesh link is crossed in one step: the agent is placed at the link's end and the
		// link is completed, with the particles hidden for the jump.
		if (agent.isOnOffMeshLink)
		{
			agent.isStopped = true;
			particleSystem.SetActive(false);
			agent.nextPosition = agent.currentOffMeshLinkData.endPos;
			agent.CompleteOffMeshLink();
			particleSystem.SetActive(true);
			agent.isStopped = false;
			agent.transform.LookAt(agent.nextPosition);
		}
	}

	private void SetPosition()
	{
		// With showExit, calls alternate. When toFinish is false, the marker restarts from spawn
		// toward the core and toFinish is set; the next call sends it on to the exit and clears
		// the flag.
		if (showExit)
		{
			toPosition = (toFinish ? exitPosition : corePosition);
			if (!toFinish)
			{
				ResetPosition();
			}
			toFinish = !toFinish;
		}
		else
		{
			ResetPosition();
		}
		agent.enabled = true;
		agent.destination = toPosition.position;
	}

	private void OnTriggerEnter(Collider other)
	{
		// Arrival is matched by object name. The exit counts only when showExit is set and
		// toFinish is false, which is the state during the exit leg.
		if (other.name == corePosition.name)
		{
			SetPosition();
		}
		if (other.name == exitPosition.name && showExit && !toFinish)
		{
			SetPosition();
		}
	}
}
