/*
 * One news list entry: it shows the title and a marker while the entry is unread, and keeps the
 * title and description strings for other code to read.
 */
using UnityEngine;

public class NewsElement : MonoBehaviour
{
	[SerializeField]
	private UILabel titlle;
	[SerializeField]
	private GameObject readChecker;
	
	public string titlleString = string.Empty;
	public string descritprion = string.Empty;
	
	public void SetData(string text, bool isRead, string description )
	{
		// The marker is visible while the entry is unread.
		readChecker.SetActive(!isRead);
		this.titlle.text = text;
		this.titlleString = text;
		this.descritprion = description;
	}
}
