/*
 * Broadcasts the TowerBase on this object as a tower_click message when clicked; TowerManager
 * listens for it to select the tower and open its panel.
 */
using UnityEngine;

public class TowerClick : MonoBehaviour {

	private TowerBase baseControl;

	private void Awake()
	{
		baseControl = GetComponent<TowerBase>();		
	}

	void OnClick()
	{
		Messenger<TowerBase>.Broadcast("tower_click", baseControl, MessengerMode.DONT_REQUIRE_LISTENER);
	}

}
