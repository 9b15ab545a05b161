/*
 * A build button for one tower prototype. Init stores the prototype id, picks one of the
 * serialized preview models by the name of the prototype's basis, places it at this button's local
 * position, tints its emission by the prototype's element and shows the base cost. ColliderEnabled
 * greys the whole button and blocks clicks, and OnClick passes the id to whatever is set in
 * towerClick.
 */
using System;
using UnityEngine;



public class TowerProtatypeView : MonoBehaviour {

	/// <summary>
	/// Receives ProtatypeId on click; when unset, the click does nothing.
	/// </summary>
	public Action<string> towerClick;

	[SerializeField] private BoxCollider boxCollider;
	[SerializeField] private UILabel costLabel;
	[SerializeField] private UISprite energySprite;

	[SerializeField] private UISprite[] borders;

	[SerializeField] private VisualTowerForButtons gauss;
	[SerializeField] private VisualTowerForButtons gaussPremium;
	[SerializeField] private VisualTowerForButtons rocket;
	[SerializeField] private VisualTowerForButtons rocketPremium;
	[SerializeField] private VisualTowerForButtons laser;
	[SerializeField] private VisualTowerForButtons laserPremium;
	[SerializeField] private VisualTowerForButtons gatling;
	[SerializeField] private VisualTowerForButtons mortar;
	[SerializeField] private VisualTowerForButtons distruptor;

	private VisualTowerForButtons currModel;

	/// <summary>
	/// Empty until Init sets it from the prototype.
	/// </summary>
	private string _id = string.Empty;
	public string ProtatypeId{
		get{ 
			return _id;
		}
		set{ 
			_id = value;
		}
	}

	public void SetSprite(string name)
	{
		energySprite.spriteName =  name;
	}


	/// <summary>
	/// Base cost of the prototype, set by Init and shown in costLabel.
	/// </summary>
	public int Cost { get; internal set; }
	public void Init(Prototype prototype)
	{
		// A basis name not matched below leaves this null, so no model is placed and
		// ColliderEnabled skips it.
		currModel = null;

		ProtatypeId = prototype.PrototypeId;

		switch (prototype.MyBasis.name)
		{
			case "Gauss":
			{
				currModel = gauss;
			}
			break;

			case "GaussPremium":
			{
				currModel = gaussPremium;		
			}
			break;

			// The Arrows basis uses the gatling model.
			case "Arrows":
			{
				currModel = gatling;
			}
			break;

			case "Disruptor":
			{
				currModel = distruptor;
			}
			break;


			case "Laser":
			{
				currModel = laser;
			}
			break;
				
			case "LaserPremium":
			{
				currModel = laserPremium;
			}
			break;

				case "Rocket":
			{
				currModel = rocket;
			}
			break;

			case "RocketPremium":
			{
				currModel = rocketPremium;
			}
			break;

			case "Mortar":
			{
				currModel = mortar;
			}
			break;
		}

		

		if (currModel != null)
		{
			// Placed at this button's local position, then its meshes are combined and the
			// emission is set from the element colour before it is shown.
			currModel.transform.localPosition = transform.localPosition;
			currModel.CombineMeshes();
			currModel.SetEmmisionColor(MyAssetStaticManager.GetEmmisionTowerColor(prototype.MyElement.EType), true);
			currModel.gameObject.SetActive(true);
		}

		// Replaces the serialized collider with the one on this object; if there is none, it
		// becomes null and ColliderEnabled leaves the collider alone.
		boxCollider = GetComponent<BoxCollider>();

        Cost = prototype.GetBaseCost();
		costLabel.text = Cost.ToString();
 
    }

    /// <summary>
    /// When false, greys cost, energy icon, borders and model together and turns off the collider
    /// so clicks stop.
    /// </summary>
    public void ColliderEnabled(bool enabled)
    {
	    if (boxCollider != null)
	    {
		    boxCollider.enabled = enabled;	    
	    }

        costLabel.color = enabled ? Color.white : Color.gray;


	    if (currModel != null)
	    {
		    currModel.SetEnabled(enabled);
	    }

        energySprite.color = enabled ? Color.white : Color.gray;

        foreach (var item in borders)
        {
            item.color = enabled ? Color.white : Color.gray;
        }
    }

	void OnClick()
	{
		if (towerClick != null)
        {
			towerClick(ProtatypeId);
        }
	}

}
