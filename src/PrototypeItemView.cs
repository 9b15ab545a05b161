/*
 * Displays one prototype as a card: a base sprite, the basis title, four glow sprites chosen by
 * the prototype's element, and one view per module slot. PrototypeScene calls Init with the card's
 * index and the prototype stored at that index. A click broadcasts select_prototype with the same
 * prototype and index, which PrototypeConfigure handles. A card counts as blocked when it has no
 * prototype or no basis, and then its glow sprites are hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class PrototypeItemView : MonoBehaviour
{
    [SerializeField]
    private UISprite baseSprite;

    [SerializeField]
    private Prototype prototype;

    [SerializeField]
    private UILabel titleLabel;

    [SerializeField]
    private List<UISprite> elementSprites = new List<UISprite>();

    [SerializeField]
    private List<ModuleItemView> modolesView = new List<ModuleItemView>();

    private PrototypeScene prototypeScene;

    /// <summary>
    /// Position of this card in PrototypeScene's list and in the stored prototype list. It is
    /// passed to every module view and sent with select_prototype.
    /// </summary>
    private int index;

    /// <summary>
    /// None when there is no prototype or no element, so UpdateElement picks the none glow set.
    /// </summary>
    public ElementType ElementType
    {
        get
        {
            return (prototype == null || prototype.MyElement == null) ? ElementType.None : prototype.MyElement.EType;
        }
    }

    public bool IsBlock
    {
        get
        {
            if (!(prototype == null))
            {
                return prototype.MyBasis == null;
            }
            return true;
        }
    }

    public void Init(PrototypeScene scene, int index, Prototype prototype = null)
    {
        prototypeScene = scene;
        this.index = index;
        // A null argument keeps the serialized prototype, which the calls below read.
        if (prototype != null)
        {
            this.prototype = prototype;
        }
        baseSprite.spriteName = MyAssetStaticManager.GetSpriteName(this.prototype);
        titleLabel.text = string.Empty;
        UpdateElement();
        SetModules();
        titleLabel.text = MyAssetStaticManager.GetTitleBasis(this.prototype.MyBasis);
    }

    public void DeSelectModules()
    {
        foreach (ModuleItemView item in modolesView)
        {
            item.Select = false;
        }
    }

    public Element GetElement()
    {
        return prototype.MyElement;
    }

    /// <summary>
    /// Needs at least four glow sprites, indexed 0 to 3. An element type missing from the switch
    /// keeps the previous sprite names.
    /// </summary>
    private void UpdateElement()
    {
        foreach (UISprite elementSprite in elementSprites)
        {
            elementSprite.gameObject.SetActive(!IsBlock);
        }
        switch (ElementType)
        {
            case ElementType.None:
                elementSprites[0].spriteName = "stw_left_up_glow_none";
                elementSprites[1].spriteName = "stw_under_tower_name_glow_none";
                elementSprites[2].spriteName = "stw_right_glow_none";
                elementSprites[3].spriteName = "stw_left_down_glow_none";
                break;
            case ElementType.Fire:
                elementSprites[0].spriteName = "stw_left_up_glow_fire";
                elementSprites[1].spriteName = "stw_under_tower_name_glow_fire";
                elementSprites[2].spriteName = "stw_right_glow_fire";
                elementSprites[3].spriteName = "stw_left_down_glow_fire";
                break;
            case ElementType.Water:
                elementSprites[0].spriteName = "stw_left_up_glow_water";
                elementSprites[1].spriteName = "stw_under_tower_name_glow_water";
                elementSprites[2].spriteName = "stw_right_glow_water";
                elementSprites[3].spriteName = "stw_left_down_glow_water";
                break;
            case ElementType.Air:
                elementSprites[0].spriteName = "stw_left_up_glow_air";
                elementSprites[1].spriteName = "stw_under_tower_name_glow_air";
                elementSprites[2].spriteName = "stw_right_glow_air";
                elementSprites[3].spriteName = "stw_left_down_glow_air";
                break;
            case ElementType.Earth:
                elementSprites[0].spriteName = "stw_left_up_glow_earth";
                elementSprites[1].spriteName = "stw_under_tower_name_glow_earth";
                elementSprites[2].spriteName = "stw_right_glow_earth";
                elementSprites[3].spriteName = "stw_left_down_glow_earth";
                break;
        }
    }

    private void SetModules()
    {
        int slot = 0;
        // Reads MyModes[slot] for each view, so MyModes must have at least as many entries as
        // modolesView.
        foreach (ModuleItemView item in modolesView)
        {
            if (prototype != null && prototype.MyModes[slot] != null)
            {
                item.InitModule(prototype.MyModes[slot], slot, index);
            }
            else
            {
                item.InitModule(null, slot, index);
            }
            // Filled slots are shown selected and empty ones unselected.
            item.Select = (prototype != null && prototype.MyModes[slot] != null);
            slot++;
        }
    }

    public void OnElementClick()
    {
        OnClick();
    }

    /// <summary>
    /// window_open goes out before select_prototype. For a blocked card, the configure panel
    /// ignores select_prototype.
    /// </summary>
    private void OnClick()
    {
        Messenger<string, float>.Broadcast("Play_sound", "button", 0.2f, MessengerMode.DONT_REQUIRE_LISTENER);
        Messenger<WindowType, bool>.Broadcast("window_open", WindowType.UPGRADE, true, MessengerMode.DONT_REQUIRE_LISTENER);
        Messenger<Prototype, int>.Broadcast("select_prototype", prototype, index, MessengerMode.DONT_REQUIRE_LISTENER);
    }
}
