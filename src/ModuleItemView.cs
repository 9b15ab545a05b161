/*
 * One module slot of a prototype, holding its module plus the slot and prototype indices.
 * SetNewModule reinitializes the slot and broadcasts the change, while Select and SetCompound
 * switch the frame sprite and particle effect to show selection or a positive or negative
 * combination.
 */
using System;
using UnityEngine;

public class ModuleItemView : MonoBehaviour
{
    [SerializeField]
    private UISprite modeSprite;

    [SerializeField]
    private UISprite borderSprite;

    [SerializeField]
    private ParticleSystemRenderer ps;

    [SerializeField]
    private Material positiveMaterial;

    [SerializeField]
    private Material negativeMaterial;


    /// <summary>
    /// Slot position inside the prototype; sent as the second index of
    /// "module_in_prototype_updated".
    /// </summary>
    private int moduleIndex = -1;
    public ModulePrototype module;
    private bool _isSelect;
    private int index;

    public Action<ModuleItemView> moduleItemClick;

    private void SetSprite(string spriteName)
    {
        modeSprite.spriteName = spriteName;
    }

    public void InitModule(ModulePrototype module, int moduleIndex, int prototypeIndex)
    {
        if (ps != null) ps.gameObject.SetActive(false);
        this.moduleIndex = moduleIndex;
        index = prototypeIndex;
        this.module = module;
        SetSprite(this.module == null ? "mod_empty" : module.SpriteName );
    }

    public void SetNewModule(ModulePrototype module)
    {
        // Keeps the current indices so only the module changes before listeners hear which
        // prototype and slot now hold it; a null module empties the slot.
        InitModule(module, moduleIndex, index);

        Messenger<ModulePrototype>.Broadcast("use_module_prototype", module, MessengerMode.DONT_REQUIRE_LISTENER);
        Messenger< int, int, ModulePrototype>.Broadcast("module_in_prototype_updated", index, moduleIndex, module, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    public bool Select
    {
        get
        {
            return _isSelect;
        }
        set
        {
            _isSelect = value;
            borderSprite.spriteName = _isSelect ? "stw_active_mod_frame" : "stw_empty_mod_frame";
        }
    }

    public void SetCompound(bool positive)
    {
        // A selected slot keeps its active frame and effect untouched.
        if (Select)
        {
            return;
        }
        // The effect object is turned off before the material swap and on again after it, so it
        // shows with the new material.
        ps.gameObject.SetActive(false);
        ps.material = positive? positiveMaterial : negativeMaterial;
        ps.gameObject.SetActive(true);

        borderSprite.spriteName = positive? "positive_mod_frame" : "negative_mod_frame";
    }

    public void OnClick()
    {
        if (moduleItemClick != null)
        {
            moduleItemClick(this);
        }
    }
}
