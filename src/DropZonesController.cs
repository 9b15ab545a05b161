/*
 * Collects every DropArea under this object at Awake, sets itself as Link, and each frame spins
 * sprites 1 to 3 of every cell that is not unavailable. ShowAvaleble activates the available
 * cells, or hides all cells if they are already shown, so repeated calls toggle.
 */
using System.Collections.Generic;
using UnityEngine;

public class DropZonesController : MonoBehaviour
{

    private const string TAG = "DropZonesController";
    public static DropZonesController Link;
    public List<DropArea> dropAreaList = new List<DropArea>();
    private GameObject DropAreaPanel;

    private bool isShow;

	/// <summary>
	/// Degrees per second about the z axis for each sprite index: 1 and 3 turn one way at 100, 2
	/// the other way. Index 0 is never read, because the loop starts at 1.
	/// </summary>
	List<Vector3> RotationSpeed = new List<Vector3>(){ 
		Vector3.zero,
		Vector3.forward*100,
		-Vector3.forward*100,
		Vector3.forward*100,
	};


    void Awake()
    {

        Link = this;


        DropAreaPanel = this.gameObject;
        dropAreaList.Clear();
        dropAreaList = new List<DropArea>(DropAreaPanel.GetComponentsInChildren<DropArea>());
    }

	void Update(){
		foreach(var d in dropAreaList){
			if(d.myState == DropAreaViewState.UNAVALEBLE){
				continue;
			}
			for (int i = 1; i<d.sprites.Length; i++) {
				if(RotationSpeed.Count>i){
					// Unscaled delta time keeps the rotation going while Time.timeScale is 0.
					d.sprites[i].transform.Rotate(RotationSpeed[i]*Time.unscaledDeltaTime);
				}
			}
		}
        
	}

	public void ShowAvaleble()
	{
        if(isShow)
        {
            Hide();
            return;
        }
        foreach (var c in dropAreaList)
        {
            if (c != null && c.Availiable)
            {
                c.TurnOn(true);
            }
        }
        isShow = true;
	}



    public void Hide()
    {
        foreach (var c in dropAreaList)
        {
            if (c != null)
            {
                c.TurnOn(false);
            }
        }
        isShow = false;
    }
}
