/*
 * A clickable list entry. Init fills its label, key and callback. Select sets its highlight and
 * hides the new-item marker. A click passes the stored key to the callback.
 */
using System;
using UnityEngine;

public class EncyclopediaListItem : MonoBehaviour
{
	[SerializeField]
	private GameObject notice;

	[SerializeField]
	private GameObject selector;

	[SerializeField]
	private UILabel title;

	private Action<string> action;

	public string key = string.Empty;

	public void Init(string itemName, string key, Action<string> action = null, bool isnew = true)
	{
		this.key = key;
		notice.SetActive(isnew);
		title.text = itemName;
		// A null action keeps whatever callback an earlier Init stored.
		if (action != null)
		{
			this.action = action;
		}
	}

	public void Select(bool select)
	{
		selector.SetActive(select);
		notice.SetActive(false);
	}

	private void OnClick()
	{
		UnityEngine.Debug.LogError("Click");
		if (action != null)
		{
			UnityEngine.Debug.LogError("action");
			action(key);
		}
	}
}
