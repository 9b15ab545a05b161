using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Направляет движущийся объект на новую цель
/// </summary>
public class PointOfPath : MonoBehaviour {
	/// <summary>
	/// While this is true, units that arrive wait in movementList until OpenGate is called.
	/// </summary>
	[SerializeField]protected bool WaitClick;
	protected List<IMovement> movementList = new List<IMovement> ();
	 
	public void OpenGate () {
		WaitClick = false;
	}

	public void CloseGate () {
		WaitClick = true;
	}

	/// <summary>
	/// Нужен для того, чтоб отправить объект дальше. 
	/// </summary>
	/// <param name="other">Other.</param>
	void OnTriggerEnter (Collider other) {
		var totem = other.GetComponent<IMovement> ();
		//Если объект не является тригером и есть скрипт, который управляет движением
		if (!other.isTrigger && (totem != null)) {
			//Если в данный момент обрабатывается объект
			if (totem.IsMoving && totem.GetLastVisitPoint != gameObject&&totem.IsFollowPath) {
				//Начинается путь
				
				if (!WaitClick) {
					StartCoroutine (ContinuePath (totem));
				} else {
					//Или если мы ждем сигнала, то ждем
					movementList.Add (totem);
				}

			} else {
				//Если объект не обрабатывается, то он становиться обработанным
				totem.GetLastVisitPoint = gameObject;
			}
		}

	}

	internal Vector3 GetRandomPoint(){
		Collider collider = GetComponent<Collider> ();
		if (collider is BoxCollider) {
			var boxCollider = (BoxCollider)collider;
			// Picks a random spot within the box's X/Z footprint in local space at y = 0, then
			// converts it to world space. Other collider types return the point's own position.
			float randomX = Random.Range (-boxCollider.size.x/2 +boxCollider.center.x, boxCollider.size.x/2 + boxCollider.center.x);
			float randomZ = Random.Range (-boxCollider.size.z/2 +boxCollider.center.z, boxCollider.size.z/2 + boxCollider.center.z);
			return transform.TransformPoint (new Vector3 (randomX,0,randomZ));
		}
		return transform.position;
	}

	/// <summary>
	/// Когда объект выходил за границу
	/// </summary>
	/// <param name="other">Other.</param>
	public void OnTriggerExit (Collider other) {
		var totem = other.GetComponent<IMovement> ();
		// A unit that leaves while held is dropped and never resumed from here.
		if (totem != null && movementList.Contains (totem)) {
			movementList.Remove (totem);
		}
	}

	/// <summary>
	/// Тут мы обрабатываем коллекцию движущихся объектов, которые ждут сигнала
	/// </summary>
	protected virtual void Update () {
		// Once the gate is open, every held unit is released at once and the list is cleared.
		if (!WaitClick && movementList.Count > 0) {
			foreach (var totem in movementList) {
				if (totem != null)
					StartCoroutine (ContinuePath (totem));
			}
			movementList.Clear ();
		}
	}

	/// <summary>
	/// Для того чтоб отдать новую точку и запустить движение
	/// </summary>
	/// <returns>The path.</returns>
	/// <param name="movement">Movement.</param>
	protected virtual IEnumerator ContinuePath (IMovement movement) {
		// Waits until the end of the frame, then marks this point as visited and resumes the unit.
		yield return new WaitForEndOfFrame ();
		movement.GetLastVisitPoint = gameObject;
		movement.ContinuePath ();
	}
}
