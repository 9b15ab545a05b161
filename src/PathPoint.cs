/*
 * A node in a movement graph: it keeps flags, a grid type and the neighbours reachable from it. It
 * also draws arrows to those neighbours in the editor when debugging is on.
 */
using UnityEngine;
using System.Collections.Generic;

public class PathPoint : MonoBehaviour
{
	public bool IsBlock = false;
	public bool Debugging = false;

	/// <summary>
	/// Type of point on the grid
	/// </summary>
	[SerializeField]
	private PathPointType type;
	public bool IsVisited = false;
	public bool IsBusy = false;
    [SerializeField]
	public List<PathPoint> listMovePoints = new List<PathPoint> ();
	public PathPointType Type
	{
		get
		{
			return type;
		}
		set
		{
			type = value;
		}
	}

	/// <summary>
	/// Points that can be moved to from this point
	/// </summary>
	public System.Collections.Generic.List<PathPoint> MoveList
	{
		get
		{
			return listMovePoints;
		}
	}

	/// <summary>
	/// Adding a neighbour that is already listed does nothing, so each edge appears once.
	/// </summary>
	public void AddPathPoint(PathPoint value)
	{
		if (this.listMovePoints.Contains(value))
		{
			return;
		}
		this.listMovePoints.Add(value);
	}

	void OnDrawGizmos()
	{
		if (Debugging)
		{
			foreach (PathPoint point in this.listMovePoints)
			{
				if (point == null)
				{
					continue;
				}
				Vector3 dir = point.transform.position - this.transform.position;
				// The arrow stops 0.4 units short of the neighbour: one 2 units away gets a
				// 1.6-unit arrow.
				DrawArrow.ForGizmo(this.transform.position, dir - dir.normalized * 0.4f, Color.green, 1f, 20.0f);
			}
		}
	}
}
