/*
 * Pans a camera by mouse or one-finger drag while keeping it within world x and z bounds. Start
 * turns those bounds into limits for the camera position, using pixel size for an orthographic
 * camera or ground raycasts at the screen corners for a perspective one. Update runs the drag:
 * OnDragStart records where it begins, and OnDrag moves the camera through ConstrainCamera. A zero
 * lastPosition marks that no drag is active.
 */
using UnityEngine;

public class TouchCamera : MonoBehaviour
{
	public Animator animatorToDisable;

	public float LeftPoint;
	public float RightPoint;
	public float TopPoint;
	public float BotPoint;

	private float aLeftPoint;
	private float aRightPoint;
	private float aTopPoint;
	private float aBotPoint;

	private Vector2?[]	oldTouchPositions =
	{
		null,
		null
	};
	private Vector2		oldTouchVector;
	private Vector3		lastPosition = Vector3.zero;
	private float		oldTouchDistance;

	public Camera camera1;
	private float pixelToWorld;

	public Vector3 delta;

	public void StartUp()
	{
		animatorToDisable.enabled = false;
	}

	private LayerMask lm = 30;

	public void Start()
	{
		if(camera1.orthographic)
		{
			var tmp0 = camera1.ScreenToWorldPoint(new Vector3(0, 0));
			var tmp1 = camera1.ScreenToWorldPoint(new Vector3(1, 0));
			// World size of one screen pixel, used to turn pixel drags into world moves.
			pixelToWorld = Vector3.Distance(tmp0, tmp1);

			// Moves each bound inward by half a screen so the view edge stops at it: 0.01 world
			// per pixel, 800 pixels wide and LeftPoint -10 give -6.
			aLeftPoint = LeftPoint + (camera1.pixelWidth / 2) * pixelToWorld;
			aRightPoint = RightPoint - (camera1.pixelWidth / 2) * pixelToWorld;
			aTopPoint = TopPoint - (camera1.pixelHeight / 2) * pixelToWorld;
			aBotPoint = BotPoint + (camera1.pixelHeight / 2) * pixelToWorld;
		}
		else
		{
			var p0 = GetHitPoint(new Vector3(0, 0));
			var p1 = GetHitPoint(new Vector3(camera1.pixelWidth, 0));
			var p2 = GetHitPoint(new Vector3(0, camera1.pixelHeight));
			var p3 = GetHitPoint(new Vector3(camera1.pixelWidth, camera1.pixelHeight));

			var left = Mathf.Min(p0.x, p1.x, p2.x, p3.x);
			var right = Mathf.Max(p0.x, p1.x, p2.x, p3.x);
			var bot = Mathf.Min(p0.z, p1.z, p2.z, p3.z);
			var top = Mathf.Max(p0.z, p1.z, p2.z, p3.z);

			// Offsets each bound by the gap between the camera and the matching view edge on the
			// ground: camera x 0 with the view spanning -8 to 8 and LeftPoint -20 gives -12.
			aTopPoint = TopPoint + camera1.transform.position.z - top;
			aBotPoint = BotPoint + camera1.transform.position.z - bot;
			aLeftPoint = LeftPoint + camera1.transform.position.x - left;
			aRightPoint = RightPoint + camera1.transform.position.x - right;
		}
	}

	void OnDragStart()
	{
		if(camera1.orthographic)
		{
			if(Input.touchCount == 1)
			{
				if(Input.GetTouch(0).phase == TouchPhase.Began)
					lastPosition = Input.GetTouch(0).position;
			}
			if(Input.GetMouseButton(0))
			{
				lastPosition = Input.mousePosition;
			}
		}
		else
		{
			if(Input.touchCount == 1)
			{
				if(Input.GetTouch(0).phase == TouchPhase.Began)
					lastPosition = GetHitPoint(Input.GetTouch(0).position);
			}
			if(Input.GetMouseButton(0))
			{
				lastPosition = GetHitPoint(Input.mousePosition);
			}
		}
	}

	Vector3 hitPoint;
	Ray ray;
	RaycastHit hit;
	Vector3 origin;

	Vector3 GetHitPoint(Vector3 v3)
	{
		ray = camera1.ScreenPointToRay(v3);
		// Casts against only the layer whose index is held in lm, so the ground must be on that
		// layer.
		Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << (int)lm);

		return hit.point;
	}

	public GameObject hitIndicator;
	public void Update()
	{
		// A lastPosition of Vector3.zero means no drag is active, so only the start is looked for
		// until one is recorded.
		if(lastPosition == Vector3.zero)
		{
			OnDragStart();
			return;
		}

		hitPoint = Vector3.zero;

		if(Input.GetMouseButton(0)) { hitPoint = GetHitPoint(Input.mousePosition); }
		if(Input.touches.Length > 0) { hitPoint = GetHitPoint(Input.GetTouch(0).position); }

		// With no button or touch the hit point stays zero, which ends the drag.
		if(hitPoint == Vector3.zero && lastPosition != Vector3.zero)
		{
			OnDragEnd();
		}
		else
		{
			OnDrag(new Vector3(hitPoint.x, hitPoint.y));
		}
	}
	void OnDrag(Vector2 unusedParameter)
	{
		if(camera1.orthographic) // Orthographic
		{
			switch(Input.touchCount)
			{
				case 1: // 1 Finger
					if(Input.GetTouch(0).phase == TouchPhase.Began)
						lastPosition = Input.GetTouch(0).position;

					if(Input.GetTouch(0).phase == TouchPhase.Moved)
					{
						// Screen y maps to world z, and the camera moves against the finger so the
						// ground follows it.
						delta = (Vector3) Input.GetTouch(0).position - lastPosition;
						lastPosition = Input.GetTouch(0).position;

						ConstrainCamera(camera1.transform.position - new Vector3(delta.x * pixelToWorld, 0, delta.y * pixelToWorld));
					}
					if(Input.GetTouch(0).phase == TouchPhase.Ended)
					{
						lastPosition = Vector3.zero;
					}

					break;

				case 2: // 2 Fingers
					lastPosition = Vector3.zero;
					break;
			}

			if(Input.GetMouseButton(0))
			{
				if(lastPosition == Vector3.zero)
				{
					lastPosition = Input.mousePosition;
				}
				else
				{
					delta = Input.mousePosition - lastPosition;
					lastPosition = Input.mousePosition;

					ConstrainCamera(camera1.transform.position - new Vector3(delta.x * pixelToWorld, 0, delta.y * pixelToWorld));
				}
			}

			if(Input.GetMouseButtonUp(0))
			{
				lastPosition = Vector3.zero;
			}
		}
		else // Perspective
		{
			switch(Input.touchCount)
			{
				case 1: // 1 Finger
					if(Input.GetTouch(0).phase == TouchPhase.Began)
						lastPosition = GetHitPoint(Input.GetTouch(0).position);

					if(Input.GetTouch(0).phase == TouchPhase.Moved)
					{
						// The delta is between ground hit points, so moving the camera by its
						// negative keeps the grabbed ground point under the finger.
						delta = GetHitPoint(Input.GetTouch(0).position) - lastPosition;

						ConstrainCamera(camera1.transform.position - new Vector3(delta.x, 0, delta.z));

						// Re-casts after the move, since the camera has shifted and the old hit
						// point no longer matches the screen position.
						lastPosition = GetHitPoint(Input.GetTouch(0).position);
					}
					if(Input.GetTouch(0).phase == TouchPhase.Ended)
					{
						lastPosition = Vector3.zero;
					}

					break;

				case 2: // 2 Fingers
					break;
			}

			if(Input.GetMouseButtonDown(0))
			{
				lastPosition = GetHitPoint(Input.mousePosition);
			}

			if(Input.GetMouseButton(0))
			{
				delta = GetHitPoint(Input.mousePosition) - lastPosition;

				ConstrainCamera(camera1.transform.position - new Vector3(delta.x, 0, delta.z));

				lastPosition = GetHitPoint(Input.mousePosition);
			}

			if(Input.GetMouseButtonUp(0))
			{
				lastPosition = Vector3.zero;
			}
		}
	}


	void OnDragEnd()
	{
		lastPosition = Vector3.zero;
	}

	public void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.yellow;
		// Draws the bound rectangle at height 0 in the editor, centred between the bounds.
		Gizmos.DrawWireCube(new Vector3((RightPoint + LeftPoint) / 2, 0, (TopPoint + BotPoint) / 2),
							new Vector3((RightPoint - LeftPoint), 1, (TopPoint - BotPoint)));
	}

	void ConstrainCamera(Vector3 v3)
	{
		// Clamps only x and z; y passes through, so the camera's height never changes.
		if(v3.x < aLeftPoint)
			v3.x = aLeftPoint;
		if(v3.x > aRightPoint)
			v3.x = aRightPoint;

		if(v3.z > aTopPoint)
			v3.z = aTopPoint;
		if(v3.z < aBotPoint)
			v3.z = aBotPoint;

		camera1.transform.position = v3;
	}

}
