/*
 * Shows one module slot in the shop and passes a click on it to the ModuleClick callback. Init
 * sizes the border, keeps the prototype, and shows either the prototype's sprite or a lock sprite,
 * depending on MyAssetStaticManager.CheckModuleActivation. Select switches the border frame.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class ShopModuleItem : MonoBehaviour {

	[SerializeField] private UISprite mainSprite;
	[SerializeField] private UISprite borderSprite;
	
	public Action<ModulePrototype> ModuleClick;
	public ModulePrototype modulePrototype;

	public void Init(ModulePrototype modulePrototype, float width, float height)
	{
		borderSprite.width = (int)width;
		borderSprite.height = (int) height;
		
		this.modulePrototype = modulePrototype;
	    if (MyAssetStaticManager.CheckModuleActivation(modulePrototype))
	    {
	        mainSprite.spriteName = modulePrototype.SpriteName;
	    }
	    else
	    {
	        mainSprite.spriteName = "lock_module";
	    }
    }
	
	public void Select(bool select)
	{
		borderSprite.spriteName = select ? "stw_active_mod_frame" : "stw_empty_mod_frame";
	}
	
	private void OnClick()
    {
		// The click is forwarded with the button sound only when both a subscriber and a prototype
		// are set; otherwise only the red tap sound plays. A locked module still passes this
		// check.
		if (ModuleClick != null && modulePrototype != null)
	    {
	        Messenger<string, float>.Broadcast("Play_sound", "button", 0.2f, MessengerMode.DONT_REQUIRE_LISTENER);
	        ModuleClick(modulePrototype);
		}
	    else
	    {
	        Messenger<string, float>.Broadcast("Play_sound", "bubble_red_tap", 0.2f, MessengerMode.DONT_REQUIRE_LISTENER);
	    }
	}
}
