/*
 * Runs the panel for configuring one prototype: its basis upgrades, its module slots and its
 * element. It opens when a select_prototype message arrives and fills the module slot views from
 * that prototype. It then moves between three modes: basis, module and element. Each mode is
 * reached by clearing everything with HideAll and then selecting one, and the field select records
 * the mode so BuyModule and gold events can redraw it. Element changes move elements between the
 * inventory and the prototype through messages. Every element tap is also checked against three
 * fixed element sequences that grant a one-time reward.
 */
using MyAssetTad;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PrototypeConfigure : MonoBehaviour
{
    private Prototype prototype;

    [SerializeField]
    private UnityEngine.GameObject helpObject;

    /// <summary>
    /// Mode last set by SelectBasis, SelectModule or SelectElemen, which BuyModule replays. Every
    /// one of those calls sets it, deselect calls included, so the mode is whichever of them ran
    /// last.
    /// </summary>
    private THO_SELECT select;

    [SerializeField]
    private Texture selectBaseTexture;

    [SerializeField]
    private Texture deSelectBaseTexture;

    private const string select_element_sprite_name = "tuw_element_active_frame";

    private const string de_select_element_sprite_name = "tuw_element_inactive_frame";

    private const string select_module_sprite_name = "";

    private const string de_select_module_sprite_name = "";

    [SerializeField]
    private UILabel basisNameLabel;

    [SerializeField]
    private UITexture selectBasisBorder;

    [SerializeField]
    private UITexture selectBasisLine;

    [SerializeField]
    private UpgradePanel upgradePanel;

    [SerializeField]
    private UISprite basisSprite;

    /// <summary>
    /// Module slot view last clicked, kept so BuyModule can reopen the module panel on the same
    /// slot.
    /// </summary>
    private ModuleItemView saveItem;

    private ModulePrototype temp;

    [SerializeField]
    private ModulePanel modulePanel;

    [SerializeField]
    private List<ModuleItemView> listModules = new List<ModuleItemView>();

    /// <summary>
    /// Highlight lines indexed by slot number, so SelectModule(i) needs at least as many entries
    /// here as listModules has.
    /// </summary>
    [SerializeField]
    private List<GameObject> selectModuleLines = new List<GameObject>();

    /// <summary>
    /// Entries from GetModuleCompound for the selected module. SelectModule matches Second against
    /// each other slot's module type, passes Third to SetCompound, and removes each entry once it
    /// is used.
    /// </summary>
    private List<MTrine<Type, Type, bool>> compounds = new List<MTrine<Type, Type, bool>>();

    /// <summary>
    /// Scratch list of the modules in filled slots, in slot order, rebuilt by SelectModule and
    /// InfoClick.
    /// </summary>
    private List<ModulePrototype> prototypes = new List<ModulePrototype>();

    /// <summary>
    /// Index into listModules of the selected slot, or -1 when none is selected. InfoClick does
    /// nothing while it is -1 or the slot is empty.
    /// </summary>
    private int selectedIndex = -1;

    [SerializeField]
    private GameObject SelectElementLine;

    [SerializeField]
    private SelectElementView selectElementView;

    [SerializeField]
    private UISprite selectElementSprite;

    [SerializeField]
    private List<UISprite> elementSprite = new List<UISprite>();

    /// <summary>
    /// One input buffer per sequence in elementsCode. CheckBreakCode appends each element tap to
    /// all three and clears a buffer as soon as it stops matching.
    /// </summary>
    private List<List<Element>> elements = new List<List<Element>>()
    {
        new List<Element>(),
        new List<Element>(),
        new List<Element>()
    };

    /// <summary>
    /// Three target sequences of element taps, with 6, 7 and 8 entries. Index j here matches index
    /// j in elements, goldList and crystalList.
    /// </summary>
    private List<List<ElementType>> elementsCode = new List<List<ElementType>>()
    {
        new List<ElementType>()
        {
            ElementType.Water,
            ElementType.Air,
            ElementType.Fire,
            ElementType.Earth,
            ElementType.Air,
            ElementType.None
        },
        new List<ElementType>()
        {
            ElementType.Air,
            ElementType.Fire,
            ElementType.Water,
            ElementType.Fire,
            ElementType.Earth,
            ElementType.Air,
            ElementType.None
        },
        new List<ElementType>()
        {
            ElementType.Air,
            ElementType.Air,
            ElementType.Water,
            ElementType.Water,
            ElementType.Fire,
            ElementType.Earth,
            ElementType.None,
            ElementType.Air
        }
    };

    /// <summary>
    /// Gold granted by TakeGift for sequence 0, 1 or 2, so there must be one entry for each
    /// sequence in elementsCode.
    /// </summary>
    private int[] goldList = new int[3]
    {
        1000,
        5000,
        10000
    };

    /// <summary>
    /// Crystals granted by TakeGift, indexed like goldList.
    /// </summary>
    private int[] crystalList = new int[3]
    {
        100,
        500,
        1000
    };

    /// <summary>
    /// The panel subscribes here and then hides itself. ShowPrototypePanel, which reactivates it,
    /// is reached only through one of these subscriptions. OnDestroy removes the same set.
    /// </summary>
    private void Awake()
    {
        Messenger.AddListener("BuyModule", BuyModule);
        Messenger<Prototype, int>.AddListener("select_prototype", ShowPrototypePanel);
        Messenger<int, ResourceOrigin>.AddListener("add_gold_event", OnAddGold);
        Messenger.AddListener("CLOSE_PROTOTYPE", HidePanel);
        foreach (ModuleItemView listModule in listModules)
        {
            listModule.moduleItemClick += OnModePositionClick;
        }
        HidePanel();
    }

    /// <summary>
    /// The amount and origin are ignored: a gold gain only asks BuyModule to redraw the selected
    /// mode, and BuyModule does nothing while the panel is inactive.
    /// </summary>
    private void OnAddGold(int gold, ResourceOrigin resourceOrigin)
    {
        BuyModule();
    }

    public void ClosePrototypeConfigure()
    {
        // Broadcast rather than a direct HidePanel call, so every CLOSE_PROTOTYPE listener, this
        // one included, reacts.
        Messenger.Broadcast("CLOSE_PROTOTYPE", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    /// <summary>
    /// Clears all three highlights. SelectModule(-1) runs last, so afterwards select is MODULE and
    /// selectedIndex is -1 until a caller selects something again.
    /// </summary>
    private void DeSelectAll()
    {
        if (selectElementSprite != null)
        {
            selectElementSprite.color = Color.white;
        }
        SelectBasis(false);
        SelectElemen(false);
        SelectModule(-1);
        foreach (ModuleItemView listModule in listModules)
        {
            if (listModule != null)
            {
                listModule.Select = false;
            }
        }
    }

    public void HideHelpPanel()
    {
        helpObject.SetActive(false);
        // The stored flag 1 keeps ShowPrototypePanel from showing the help again.
        PlayerPrefs.SetInt("help_is_show", 1);
    }

    private void HidePanel()
    {
        HideAll();
        base.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shared reset that BasisClick, OnModePositionClick and OnElementClick run first, so only the
    /// sub-panel and highlight chosen afterwards remain.
    /// </summary>
    private void HideAll()
    {
        DeSelectAll();
        CloseElementPanelClick();
        modulePanel.Hide();
        upgradePanel.Hide();
    }

    /// <summary>
    /// Ignores prototypes with no basis, which are the blocked slots, so the panel stays closed for
    /// them and keeps the prototype it shows.
    /// </summary>
    private void ShowPrototypePanel(Prototype prototype, int index)
    {
        if (prototype.MyBasis != null)
        {
            this.prototype = prototype;
            basisNameLabel.text = MyAssetStaticManager.GetTitleBasis(prototype.MyBasis);
            base.gameObject.SetActive(true);
            // Each slot view gets the module at its position, or null when MyModes is shorter or
            // the entry is empty. For example, with 4 views and MyModes of length 3, view 3 is
            // shown empty.
            for (int i = 0; i < listModules.Count; i++)
            {
                if (prototype != null && prototype.MyModes.Length > i && prototype.MyModes[i] != null)
                {
                    listModules[i].InitModule(prototype.MyModes[i], i, index);
                }
                else
                {
                    listModules[i].InitModule(null, i, index);
                }
            }
            basisSprite.spriteName = MyAssetStaticManager.GetSpriteName(prototype);
            SetElementColor(prototype.MyElement.EType);
            Messenger<PANEL_TYPE>.Broadcast("switch_panel", PANEL_TYPE.UPGRADE, MessengerMode.DONT_REQUIRE_LISTENER);
            // The panel always opens in basis mode, which also redraws the upgrade panel for the
            // newly stored prototype.
            BasisClick();
            // Help keeps appearing on every open until HideHelpPanel stores the flag.
            if (PlayerPrefs.GetInt("help_is_show", 0) == 0)
            {
                helpObject.SetActive(true);
                NGUITools.BringForward(helpObject);
            }
            else
            {
                helpObject.SetActive(false);
            }
        }
        else
        {
            return;
        }
    }

    private void OnDestroy()
    {
        Messenger.RemoveListener("CLOSE_PROTOTYPE", HidePanel);
        Messenger.RemoveListener("BuyModule", BuyModule);
        Messenger<int, ResourceOrigin>.RemoveListener("add_gold_event", OnAddGold);
        Messenger<Prototype, int>.RemoveListener("select_prototype", ShowPrototypePanel);
        foreach (ModuleItemView listModule in listModules)
        {
            listModule.moduleItemClick -= OnModePositionClick;
        }
    }

    /// <summary>
    /// Upgrades are refreshed for the current prototype before HideAll. SelectBasis(true) then runs
    /// last, so select ends as BASIS rather than the MODULE that HideAll leaves.
    /// </summary>
    public void BasisClick()
    {
        Messenger<WindowType, bool>.Broadcast("window_open", WindowType.UPGRADE, true, MessengerMode.DONT_REQUIRE_LISTENER);
        upgradePanel.UpdateUpgrades(prototype);
        HideAll();
        upgradePanel.Show();
        SelectBasis(true);
    }

    private void SelectBasis(bool select)
    {
        this.select = THO_SELECT.BASIS;
        selectBasisBorder.mainTexture = (select ? selectBaseTexture : deSelectBaseTexture);
        selectBasisLine.gameObject.SetActive(select);
    }

    /// <summary>
    /// Redraws the active mode after a purchase or gold change by repeating its click handler.
    /// While the panel is inactive nothing happens, so messages that arrive while it is hidden are
    /// dropped.
    /// </summary>
    private void BuyModule()
    {
        if (base.gameObject.activeInHierarchy)
        {
            switch (select)
            {
                case THO_SELECT.BASIS:
                    BasisClick();
                    break;
                case THO_SELECT.MODULE:
                    // saveItem is the slot last opened; this re-runs HideAll and reopens the
                    // module panel on it.
                    OnModePositionClick(saveItem);
                    break;
                case THO_SELECT.ELEMENT:
                    SelectElemen(true);
                    break;
            }
        }
    }

    /// <summary>
    /// Order matters here. HideAll resets selectedIndex and all highlights, then SelectModule marks
    /// the clicked slot and its compound partners before the module panel opens on it. An item not
    /// in listModules gives index -1, which selects nothing.
    /// </summary>
    public void OnModePositionClick(ModuleItemView item)
    {
        saveItem = item;
        HideAll();
        SelectModule(listModules.IndexOf(item));
        modulePanel.Show();
        modulePanel.SelectModule(item);
    }

    /// <summary>
    /// Moves the highlight and compound marks without HideAll, so the module panel stays open and
    /// saveItem is unchanged.
    /// </summary>
    public void SelectDopModule(ModuleItemView item)
    {
        SelectModule(listModules.IndexOf(item));
    }

    /// <summary>
    /// Builds the data for the module interaction window of the selected slot: a compound
    /// description and two resonance counts, sent with show_iteraction_module_window.
    /// </summary>
    public void InfoClick()
    {
        if (selectedIndex != -1 && listModules[selectedIndex].module != null)
        {
            prototypes.Clear();
            foreach (ModuleItemView listModule in listModules)
            {
                if (listModule.module != null)
                {
                    prototypes.Add(listModule.module);
                }
            }
            // A copy is passed by ref below, so that call cannot replace prototypes, which the
            // counts still read.
            List<ModulePrototype> list = new List<ModulePrototype>(prototypes);
            string modulesDescr = string.Empty;
            // Finds the first module that shares the selected module's sprite name and describes
            // it against all filled modules. GetRealIndex converts the slot index into the
            // selected module's position in that compact list.
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].SpriteName == listModules[selectedIndex].module.SpriteName)
                {
                    modulesDescr = MyAssetStaticManager.Link.GetModuleCompoundString(list[i], list, GetRealIndex(selectedIndex));
                    break;
                }
            }
            LevelUp.LevelUpModules(ref list);
            int multiplierResonancesCount = 0;
            int multiplierComplexResonancesCount = 0;
            // A selected Mirror gets a resonance count of 1 and no complex resonances.
            if (listModules[selectedIndex].module.SpriteName == "Mirror")
            {
                multiplierResonancesCount = 1;
            }
            else
            {
                // Otherwise, this counts every filled module with the same sprite name, the
                // selected one included. It also counts each Mirror whose GetMirrorValue index (-1
                // for none) points at such a module. Example: modules X, X, Mirror, with the
                // mirror pointing at 0, give counts of 2 and 1.
                for (int j = 0; j < prototypes.Count; j++)
                {
                    if (prototypes[j].SpriteName == listModules[selectedIndex].module.SpriteName)
                    {
                        multiplierResonancesCount++;
                    }
                    if (prototypes[j].SpriteName == "Mirror")
                    {
                        int mirrorValue = ((Mirror)prototypes[j]).GetMirrorValue(prototypes.ToArray(), j);
                        if (mirrorValue != -1 && prototypes[mirrorValue].SpriteName == listModules[selectedIndex].module.SpriteName)
                        {
                            multiplierComplexResonancesCount++;
                        }
                    }
                }
            }
            Messenger<string, int, int>.Broadcast("show_iteraction_module_window", modulesDescr, multiplierResonancesCount, multiplierComplexResonancesCount, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    /// <summary>
    /// Turns a slot index into an index among filled slots by subtracting each empty slot at or
    /// before it. Example: slots A, empty, B with index 2 give 1, which is B's position in the list
    /// A, B.
    /// </summary>
    private int GetRealIndex(int indexInViewsList)
    {
        for (int i = indexInViewsList; i >= 0; i--)
        {
            if (listModules[i].module == null)
            {
                indexInViewsList--;
            }
        }
        return indexInViewsList;
    }

    /// <summary>
    /// Sets module mode, hides all highlight lines, clears compound data and stores i as
    /// selectedIndex. For a real slot it also recomputes the compounds of that slot's module
    /// against all filled modules. It then clears Select on every other slot and gives each filled
    /// one the flag of the first remaining compound whose Second equals its module type. Removing
    /// the used entry lets a second slot of the same type take the next entry. With i = -1,
    /// compounds stays empty, so only deselection happens.
    /// </summary>
    private void SelectModule(int i = -1)
    {
        select = THO_SELECT.MODULE;
        foreach (GameObject selectModuleLine in selectModuleLines)
        {
            selectModuleLine.SetActive(false);
        }
        compounds.Clear();
        prototypes.Clear();
        selectedIndex = i;
        if (i != -1)
        {
            selectModuleLines[i].gameObject.SetActive(true);
            foreach (ModuleItemView listModule in listModules)
            {
                if (listModule.module != null)
                {
                    prototypes.Add(listModule.module);
                }
            }
            if (listModules[i].module != null)
            {
                compounds = new List<MTrine<Type, Type, bool>>(MyAssetStaticManager.Link.GetModuleCompound(listModules[i].module, prototypes));
            }
        }
        for (int j = 0; j < listModules.Count; j++)
        {
            if (i != j)
            {
                listModules[j].Select = false;
                if (!(listModules[j].module != null))
                {
                    continue;
                }
                foreach (MTrine<Type, Type, bool> item in compounds)
                {
                    if (listModules[j].module.GetType() == item.Second)
                    {
                        listModules[j].SetCompound(item.Third);
                        compounds.Remove(item);
                        break;
                    }
                }
            }
        }
    }

    public void CloseElementPanelClick()
    {
    }

    /// <summary>
    /// Toggles the element highlight and sub-view. On select, the view gets the current element and
    /// the inventory count of each of the four elements.
    /// </summary>
    private void SelectElemen(bool select)
    {
        this.select = THO_SELECT.ELEMENT;
        SelectElementLine.SetActive(select);
        selectElementSprite.spriteName= (select ? select_element_sprite_name : de_select_element_sprite_name);
        if (select)
        {
            selectElementView.Show();
            selectElementView.InitData(prototype.MyElement, InventoryHolder.Link.GetElementCountByType(ElementType.Fire), InventoryHolder.Link.GetElementCountByType(ElementType.Air), InventoryHolder.Link.GetElementCountByType(ElementType.Water), InventoryHolder.Link.GetElementCountByType(ElementType.Earth));
        }
        else
        {
            selectElementView.Hide();
        }
    }

    /// <summary>
    /// Every glow sprite takes the tower colour for the given element.
    /// </summary>
    private void SetElementColor(ElementType type)
    {
        foreach (UISprite item in elementSprite)
        {
            item.color = MyAssetStaticManager.GetEmmisionTowerColor(type);
        }
    }

    /// <summary>
    /// HideAll runs first, then SelectElemen(true), so select ends as ELEMENT.
    /// </summary>
    public void OnElementClick()
    {
        HideAll();
        SelectElemen(true);
    }

    /// <summary>
    /// Appends the tapped element to every buffer and checks each buffer against its sequence. A
    /// buffer of equal length is compared in full and pays out through TakeGift on a match. A
    /// longer buffer is cleared, and a shorter one is compared as a prefix. Any mismatch clears the
    /// buffer, new element included, so the tap that broke the sequence does not start a new
    /// attempt. A null element never matches.
    /// </summary>
    private void CheckBreakCode(Element element)
    {
        for (int i = 0; i < elements.Count; i++)
        {
            elements[i].Add(element);
        }
        for (int j = 0; j < elements.Count; j++)
        {
            if (elementsCode[j].Count == elements[j].Count)
            {
                for (int k = 0; k < elementsCode[j].Count; k++)
                {
                    if (elements[j][k] == null || elements[j][k].EType != elementsCode[j][k])
                    {
                        elements[j].Clear();
                        break;
                    }
                }
                // A buffer that survived the full comparison still has entries, which marks a
                // complete match.
                if (elements[j].Count != 0)
                {
                    TakeGift(j);
                    elements[j].Clear();
                }
            }
            else if (elements[j].Count > elementsCode[j].Count)
            {
                elements[j].Clear();
            }
            else
            {
                for (int l = 0; l < elements[j].Count; l++)
                {
                    if (elements[j][l] == null || elements[j][l].EType != elementsCode[j][l])
                    {
                        elements[j].Clear();
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// A PlayerPrefs flag per sequence makes each reward pay out once; later matches only clear the
    /// buffer.
    /// </summary>
    private void TakeGift(int codType = 0)
    {
        if (PlayerPrefs.GetInt("GetCode_" + codType, 0) != 1)
        {
            Messenger<System.Action, string>.Broadcast("show_confirm_window", null, I2.Loc.ScriptLocalization.Get("cheat_activated"), MessengerMode.DONT_REQUIRE_LISTENER);
            PlayerPrefs.SetInt("GetCode_" + codType, 1);
            // This gold broadcast also reaches OnAddGold, which redraws the current mode.
            Messenger<int, ResourceOrigin>.Broadcast("add_gold_event", goldList[codType], ResourceOrigin.Earned, MessengerMode.DONT_REQUIRE_LISTENER);
            Messenger<int, ResourceOrigin>.Broadcast("add_crystal_event", crystalList[codType], ResourceOrigin.Earned, MessengerMode.DONT_REQUIRE_LISTENER);
            Messenger<Element>.Broadcast("add_element_to_inventory", ScriptableObjectDatabase.Link.GetElement(ElementType.Air), MessengerMode.DONT_REQUIRE_LISTENER);
            Messenger<Element>.Broadcast("add_element_to_inventory", ScriptableObjectDatabase.Link.GetElement(ElementType.Water), MessengerMode.DONT_REQUIRE_LISTENER);
            Messenger<Element>.Broadcast("add_element_to_inventory", ScriptableObjectDatabase.Link.GetElement(ElementType.Fire), MessengerMode.DONT_REQUIRE_LISTENER);
            Messenger<Element>.Broadcast("add_element_to_inventory", ScriptableObjectDatabase.Link.GetElement(ElementType.Earth), MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    /// <summary>
    /// Every call, accepted or not, is passed to CheckBreakCode first. A None element clears the
    /// prototype's element. Any other element is refused with a red tap sound when the inventory
    /// holds none of it or it is already set.
    /// </summary>
    public void SetElement(Element element = null)
    {
        CheckBreakCode(element);
        if (!(prototype != null) || !(element != null))
        {
            return;
        }
        if (element.EType != ElementType.None && (InventoryHolder.Link.GetElementCountByType(element.EType) < 1 || element.EType == prototype.MyElement.EType))
        {
            Messenger<string, float>.Broadcast("Play_sound", "bubble_red_tap", 0.2f, MessengerMode.DONT_REQUIRE_LISTENER);
            return;
        }
        // The new element leaves the inventory and the old one goes back unless it is None or
        // null, so the inventory counts stay balanced.
        if (element.EType != ElementType.None)
        {
            Messenger<Element>.Broadcast("remove_element_in_inventory", element, MessengerMode.DONT_REQUIRE_LISTENER);
        }
        if (prototype.MyElement != null && prototype.MyElement.EType != ElementType.None)
        {
            Messenger<Element>.Broadcast("add_element_to_inventory", prototype.MyElement, MessengerMode.DONT_REQUIRE_LISTENER);
        }
        // Broadcast before the assignment, so listeners see the prototype still holding the old
        // element alongside the new one.
        Messenger<Prototype, Element>.Broadcast("element_in_prototype_updated", prototype, element, MessengerMode.DONT_REQUIRE_LISTENER);
        prototype.MyElement = element;
        Messenger<string, float>.Broadcast("Play_sound", "button", 0.2f, MessengerMode.DONT_REQUIRE_LISTENER);
        // Refreshes the open element view with the new inventory counts.
        selectElementView.InitData(prototype.MyElement, InventoryHolder.Link.GetElementCountByType(ElementType.Fire), InventoryHolder.Link.GetElementCountByType(ElementType.Air), InventoryHolder.Link.GetElementCountByType(ElementType.Water), InventoryHolder.Link.GetElementCountByType(ElementType.Earth));
        SetElementColor(prototype.MyElement.EType);
    }
}
