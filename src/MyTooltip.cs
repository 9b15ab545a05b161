/*
 * A tooltip that follows a world object rendered by some other camera. Each frame it projects the
 * target to the screen and converts the result to a position under the NGUI camera. SetText(pivot,
 * obj, str, ...) sets the target, text size and pivot, then sizes the background around the text.
 * Hide destroys the whole tooltip object.
 */
using UnityEngine;

public class MyTooltip : UITooltip
{
	GameObject target;
	Camera CameraForObject;
	bool alwaysVisable;
	private void Awake()
	{
		uiCamera = UICamera.mainCamera;
	}

	void Start()
	{
		mWidgets = GetComponentsInChildren<UIWidget>();
		mPos = transform.localPosition;

		if (uiCamera == null)
			uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
	}

	void Update()
	{
		SetPosition();
	}

	/// <summary>
	/// If no camera renders the target's layer, the tooltip destroys itself. An empty string
	/// instead fades it out by setting mTarget to 0.
	/// </summary>
	void SetText(string str)
	{
		if(CameraForObject==null)
		{
			Hide();
			return;
		}
		if (text != null && !string.IsNullOrEmpty(str))
		{
			mTarget = 1f;
			mTooltip = UICamera.tooltipObject;

			// Set the label text
			text.text = str;
			mPos = CameraForObject.WorldToScreenPoint(target.transform.position);
			mPos.z = 0f;

			Transform t = text.transform;
			Vector3 lp = t.localPosition;
			Vector3 ls = t.localScale;
			mSize = text.printedSize;
			// Adds 75 extra width to the printed text size before scaling. Below, the background
			// grows by the border plus twice the label's inset on each axis.
			mSize += new Vector3(75, 0);
			mSize.x *= ls.x;
			mSize.y *= ls.y;

			if (background != null)
			{
				Vector4 padding = background.border;
				mSize.x += (padding.x + padding.z) + (lp.x - padding.x) * 2f;
				mSize.y += (padding.y + padding.w) + (-lp.y - padding.y) * 2f;
				background.width = Mathf.RoundToInt(mSize.x);
				background.height = Mathf.RoundToInt(mSize.y);

			}
			SetPosition();
			transform.localPosition = mPos;
			// Refreshes anchors, so widgets anchored to the resized background follow it.
			if (tooltipRoot != null)
				tooltipRoot.BroadcastMessage("UpdateAnchors");
			else
				text.BroadcastMessage("UpdateAnchors");
		}
		else
		{
			mTooltip = null;
			mTarget = 0f;
		}
	}
	/// <summary>
	/// Converts the target's screen position to a 0–1 viewport position under the UI camera. With
	/// alwaysVisable, the value is clamped to 0–1, so the tooltip stays on screen. The resulting
	/// local position is rounded to whole units.
	/// </summary>
	void SetPosition()
	{
		if (uiCamera != null&&target!=null&&CameraForObject!=null)
		{
			mPos = CameraForObject.WorldToScreenPoint(target.transform.position);
			mPos.z = 0f;
			if (alwaysVisable)
			{
				mPos.x = Mathf.Clamp01(mPos.x / Screen.width);
				mPos.y = Mathf.Clamp01(mPos.y / Screen.height);

			}
			else
			{
				mPos.x = (mPos.x / Screen.width)  ;
				mPos.y = (mPos.y / Screen.height);
			}

			float scale = uiCamera.orthographicSize / transform.parent.lossyScale.y;
			float res = Screen.height * 0.5f / scale;
			transform.position = uiCamera.ViewportToWorldPoint(mPos);
			mPos = transform.localPosition;
			mPos.x = Mathf.Round(mPos.x);
			mPos.y = Mathf.Round(mPos.y);
		}
	}
	
	/// <summary>
	/// The pivot is applied to both the background and the text, so they align on the same side of
	/// the target.
	/// </summary>
	internal void SetText(UIWidget.Pivot tPos, GameObject obj, string str, int characterSize = 20, bool alwaysVisable = false)
	{
		this.alwaysVisable = alwaysVisable;
		background.rawPivot = tPos;
		text.rawPivot = tPos;
		text.fontSize = characterSize;
		target = obj;
		if (obj == null)
		{
			Debug.LogError("wtf");
		}
		// Picks the first camera whose culling mask covers the target's layer.
		CameraForObject = FindCameraForLayer(obj.layer);
		NGUITools.BringForward(gameObject);
		SetText(str);
	}

	public void Hide()
	{
		// Returned by TutorialPresenter.ShowTooltip as the caller's way to close this tooltip.
		if(this!=null && gameObject!=null)
			Destroy(gameObject);
	}


	Camera FindCameraForLayer(int Layer)
	{
		var cams = Camera.allCameras;
		for (int i = 0; i < cams.Length; ++i)
		{
			// For example, layer 5 tests bit 32 of the mask.
			if ((cams[i].cullingMask & (1 << Layer)) != 0)
				return cams[i];
		}
		return null;
	}
}
