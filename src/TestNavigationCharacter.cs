using UnityEngine;
using UnityEngine.AI;

public class TestNavigationCharacter : MonoBehaviour {
	public Transform start;
	public Transform end;
	public NavMeshAgent agent;

	public bool side;
	public bool complite;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

		// Turns back at either end unless the path is partial or still being made (its remaining
		// distance is stale then), so the agent keeps walking between start and end.
		if (!agent.pathPending &&
				agent.remainingDistance <=
				agent.stoppingDistance &&
				agent.pathStatus !=
				NavMeshPathStatus.PathPartial)
		{
			side = !side;
		}

		agent.destination = side ? end.position : start.position;

		
	}
}
