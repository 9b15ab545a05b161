using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Содержит точки пути
/// </summary>
public class Path : MonoBehaviour {
	public int line;
	[SerializeField]
	private List<PathPointGroup> pathPointGroup;

	public Transform[] Points = new Transform[]{ };

	/// <summary>
	/// Высчитывает размер пути
	/// </summary>
	/// <value>The size of the max.</value>
	public int MaxSize {
		get {
			// The path is as long as the longer list. At any index that both lists cover, the
			// group wins.
			return Mathf.Max (Points.Length, pathPointGroup.Count);
		}
	}

	/// <summary>
	/// Высчитывает и возвращает коллекцию
	/// </summary>
	/// <value>The get transform list.</value>
	public List<Transform> getTransformList {
		get {
			List<Transform> list = new List<Transform> ();
			for (int i = 0; i < MaxSize; i++) {
				// Groups pick a point at random, so two calls can return different lists.
				list.Add (GetPoint (i));
			}
			return list;
		}
	}

	public Transform GetPoint (int position) {
		Transform t = null;
		// A group with no transforms yields null and does not fall back to Points. An index past
		// both lists also yields null.
		if (pathPointGroup.Count > position) {
			var group = pathPointGroup [position];
			if (group.transformList.Count > 0) {
				t = group.transformList [Random.Range (0, group.transformList.Count)];
			}
		} else if (Points.Length > position) {
			t = Points [position];
		}

		return t;
	}
}


[System.Serializable]
public class PathPointGroup {
	public List<Transform> transformList;
}
