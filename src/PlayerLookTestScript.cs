/*
 * Moves the object each frame from the horizontal and vertical input axes at speed units per
 * second.
 */
using UnityEngine;

public class PlayerLookTestScript : MonoBehaviour {

	public float speed;
	
	public Vector3 MyMove;

	public PlayerLookTestScript()
	{

	}

	void Start () {
	
	}

	void Update () {
		MoveInput ();
	}

	void MoveInput(){
		float x = Input.GetAxis("Horizontal");
		float y = Input.GetAxis("Vertical");
		// The horizontal axis moves along forward and the vertical axis against right.
		MyMove = x*transform.forward-y*transform.right;
		
		// Normalizing keeps diagonal input from moving faster; no input normalizes to zero, so the
		// object stays put.
		MyMove.Normalize ();
		transform.position += MyMove * speed * Time.deltaTime;
	}

}
