/*
 * One inventory cell in the module picker: Init draws a module's icon, level and frame, and a
 * click reports that module through ModulePrototypeClick. A null module draws the "mod_out" cell,
 * whose click passes null so the listener can clear a slot.
 */
using System;
using UnityEngine;

public class ModuleInventoryItem : MonoBehaviour 
{
    [SerializeField]
    private UISprite sprite;

    [SerializeField]
    private UILabel levelLabel;

    [SerializeField]
    private UISprite borderSprite;

    public Action<ModulePrototype> ModulePrototypeClick;

    private ModulePrototype module;

    public void Init(ModulePrototype module, bool select = false)
    {
        this.module = module;
        borderSprite.spriteName = select ? "stw_active_mod_frame" : "stw_empty_mod_frame";
        if (module != null)
        {
            if (levelLabel != null)
            {
                levelLabel.text = module.level + string.Empty;
            }

            if (sprite != null)
            {
                sprite.spriteName = module.SpriteName;
            }
        }
        else
        {
            levelLabel.text = string.Empty;
            borderSprite.spriteName = "mod_out";

            sprite.spriteName = "mod_out";
        }
    }

    /// <summary>
    /// Called by NGUI on click; passes the stored module, which may be null.
    /// </summary>
    private void OnClick()
    {
        if (ModulePrototypeClick != null)
        {
            ModulePrototypeClick(module);
        }
    }
}
