/*
 * Keeps the player's gold, crystals, owned module prototypes, owned elements and the names of
 * opened modules for the whole session, and stores them as one XML string in PlayerPrefs. The
 * first instance to wake becomes the static Link, survives scene loads and subscribes to Messenger
 * events that add or spend currency and add or remove modules and elements. Each of those handlers
 * changes the in-memory state and then calls SaveData, which copies everything into the shared
 * InventorySerializableItem and writes it. LoadData does the reverse and rebuilds modules from
 * "name_level" strings through ScriptableObjectDatabase. Assigning Gold or Crystals broadcasts an
 * update event so views can refresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public class InventoryHolder : MonoBehaviour
{
    [SerializeField] int _gold = 0;

    /// <summary>
    /// Every assignment broadcasts the new value, including assignments made by loading and
    /// resetting, and DONT_REQUIRE_LISTENER lets the broadcast go out when no view is listening.
    /// </summary>
    public int Gold {
        get {
            return _gold;
        }
        set {
            _gold = value;
            Messenger<int>.Broadcast("gold_updated_event", _gold, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    /// <summary>
    /// Resets to a fresh profile with zero currency, no elements, no opened module names and three
    /// starting modules at level 1, then saves so the reset survives a restart. It clears
    /// inventory.moduleOpenNames, so Awake must already have created inventory on this instance.
    /// </summary>
    internal void SetDefault() {
        Gold = 0;
        Crystals = 0;
        inventoryModule.Clear();
        inventoryElements.Clear();
        inventory.moduleOpenNames.Clear();
        inventoryModule.Add(ScriptableObjectDatabase.GetModuleS("DamageUp", 1));
        inventoryModule.Add(ScriptableObjectDatabase.GetModuleS("RangeUp", 1));
        inventoryModule.Add(ScriptableObjectDatabase.GetModuleS("AttackSpeedUp", 1));
        SaveData();
    }


    [SerializeField] int _crystal = 0;
    /// <summary>
    /// Reused snapshot that SaveData fills and writes; it is also the only place the opened module
    /// names live, and it is created in Awake.
    /// </summary>
    InventorySerializableItem inventory;
    public List<ModulePrototype> inventoryModule = new List<ModulePrototype>();
    public List<Element> inventoryElements = new List<Element>();

    public int Crystals { get { return _crystal; } set { _crystal = value; Messenger<int>.Broadcast("crystal_updated_event", _crystal, MessengerMode.DONT_REQUIRE_LISTENER); } }

    public static InventoryHolder Link = null;
    bool clearStart;

    void Awake()
    {
        if(Link == null)
        {
            // When the key is missing, the default of 1 makes clearStart true, so the stored XML
            // is not loaded.
            clearStart = PlayerPrefs.GetInt("clear_start", 1) == 1;
            Link = this;
            inventory = new InventorySerializableItem();
            if(!clearStart)
            {
                LoadData();
            }
            // Keeping the object across scene loads keeps the static Link valid for menus and
            // missions alike.
            DontDestroyOnLoad(this);

            Messenger<int, ResourceOrigin>.AddListener("add_gold_event", AddGold);
            Messenger<int>.AddListener("spend_gold_event", SpendGold);
            Messenger<int, ResourceOrigin>.AddListener("add_crystal_event", AddCrystal);
            Messenger<int>.AddListener("spend_crystal_event", SpendCrystal);
            Messenger.AddListener("call_start_data", CallStartData);
            Messenger<ModulePrototype>.AddListener("add_module_prototype", AddModulePrototype);
            Messenger<ModulePrototype>.AddListener("use_module_prototype", UseModulePrototype);
            Messenger<Element>.AddListener("add_element_to_inventory", AddElementToInventory);
            Messenger<Element>.AddListener("remove_element_in_inventory", RemoveElementInInventory);
            Messenger<string>.AddListener("open_module", OpenModule);

            #region for new users
            // On a clear start, the empty state is written at once and replaces whatever XML was
            // stored under InventoryKey.
            if (clearStart) {
                SaveData();
            }
            #endregion
        }
        else
        {
            // A later instance removes only this component and leaves the first one as Link.
            Destroy(this);
        }
    }

    IEnumerator LateLoad() {
        yield return new WaitForEndOfFrame();
        LoadData();
    }

    /// <summary>
    /// Each name is recorded once; a name that is already present causes neither a change nor a
    /// save.
    /// </summary>
    void OpenModule(string spriteName) {
        if (!inventory.moduleOpenNames.Contains(spriteName)) {
            inventory.moduleOpenNames.Add(spriteName);
            SaveData();
        }
    }

    public bool CheckModuleInShop(string spriteName) {
        return inventory.moduleOpenNames.Contains(spriteName);
    }

    private void AddModulePrototype(ModulePrototype module)
    {
        inventoryModule.Add(module);
        SaveData();
    }

    const string Prototype_key = "prototype_data";
    const int MAX_COUN_PROTOTYPE = 9;
    /// <summary>
    /// PlayerPrefs key under which the whole inventory XML is stored, shared by the static and
    /// instance save paths.
    /// </summary>
    const string InventoryKey = "inventory_key";
    /// <summary>
    /// PlayerPrefs key holding the last level number whose gift was taken.
    /// </summary>
    const string GIFT_BY_LEVEL = "level_gift_gotten";
    System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(InventorySerializableItem));
    string data_strign = string.Empty;
    InventorySerializableItem data = new InventorySerializableItem();

    /// <summary>
    /// Works without an instance: it reads the stored XML directly, adds the given amounts and
    /// writes it back. Example: stored gold 100 and gold 50 give 150 in PlayerPrefs, and if Link
    /// exists Link.Gold becomes 150, which broadcasts the update. The instance's module and element
    /// lists are not touched.
    /// </summary>
    public static void SetEditorDataS(int gold, int crystal)
    {
        System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(InventorySerializableItem));
        string data_strign = PlayerPrefs.GetString(InventoryKey);
        InventorySerializableItem data = new InventorySerializableItem();
        if (data_strign.Length > 0)
        {
            using (StringReader stringReader = new StringReader(data_strign))
            {
                data = serializer.Deserialize(stringReader) as InventorySerializableItem;
            }
        }
        Debug.LogError(string.Format("saved gold{0} addedGold: {1}", data.gold, gold));
        data.gold += gold;
        data.crystals += crystal;
        SaveData(data);
        if (Link != null)
        {
            Link.Gold = data.gold;
            Link.Crystals = data.crystals;
        }
    }
    /// <summary>
    /// Unlike SetEditorDataS, this replaces the totals instead of adding to them.
    /// </summary>
    public void SetEditorData(int gold, int crystal) {
        Gold = gold;
        Crystals = crystal;
        SaveData();
    }

    /// <summary>
    /// Removes the first module whose SpriteName and level both match. The break right after Remove
    /// is needed, because changing a list while enumerating it makes the next MoveNext throw. A
    /// null argument removes nothing but still saves.
    /// </summary>
    void UseModulePrototype(ModulePrototype module) {
        foreach (ModulePrototype c in inventoryModule) {
            if (module != null && c.SpriteName == module.SpriteName && c.level == module.level) {
                inventoryModule.Remove(c);
                break;
            }
        }
        SaveData();
    }

    /// <summary>
    /// Lets views that appear later, such as the main menu on Start, get the current totals without
    /// changing them.
    /// </summary>
    void CallStartData()
    {
        Messenger<int>.Broadcast("gold_updated_event", Gold, MessengerMode.DONT_REQUIRE_LISTENER);
		Messenger<int>.Broadcast("crystal_updated_event", Crystals, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    private void OnDestroy()
    {
        Messenger.RemoveListener("call_start_data", CallStartData);
        Messenger<int, ResourceOrigin>.RemoveListener("add_gold_event", AddGold);
        Messenger<int>.RemoveListener("spend_gold_event", SpendGold);
        Messenger<int, ResourceOrigin>.RemoveListener("add_crystal_event", AddCrystal);
        Messenger<int>.RemoveListener("spend_crystal_event", SpendCrystal);
        Messenger<ModulePrototype>.RemoveListener("add_module_prototype", AddModulePrototype);
        Messenger<ModulePrototype>.RemoveListener("use_module_prototype", UseModulePrototype);
        Messenger<Element>.RemoveListener("add_element_to_inventory", AddElementToInventory);
        Messenger<Element>.RemoveListener("remove_element_in_inventory", RemoveElementInInventory);
        Messenger<string>.RemoveListener("open_module", OpenModule);
    }
    /// <summary>
    /// Null elements and elements of ElementType.None are ignored and do not cause a save.
    /// </summary>
    private void AddElementToInventory(Element element)
    {
        if (element != null && element.EType != ElementType.None) {
            inventoryElements.Add(element);
            SaveData();
        }
    }

    /// <summary>
    /// Matches by name and removes only the first hit; the break avoids changing the list during
    /// enumeration. No match means no save.
    /// </summary>
    private void RemoveElementInInventory(Element element) {
        foreach (Element item in inventoryElements) {
            if (item.name == element.name) {
                inventoryElements.Remove(item);
                SaveData();
                break;
            }
        }
    }

    public int GetElementCountByType(ElementType type) {
        int i = 0;
        foreach (Element item in inventoryElements) {
            if (item.EType == type) {
                i++;
            }
        }
        return i;
    }

    /// <summary>
    /// True when the balance covers the amount: with Gold 30, an amount of 30 gives 0 &gt;= 0 and
    /// passes, while 31 gives -1 and fails.
    /// </summary>
    public bool CanSpendGold(int gold)
    {
        return (Gold - gold) >= 0;
    }

	public bool CanSpendCrystal(int crystal)
	{
        return (Crystals - crystal) >= 0;
	}
    /// <summary>
    /// An unaffordable amount is dropped silently, with no broadcast and no save.
    /// </summary>
    void SpendGold(int gold)
    {
		if((Gold - gold) >= 0)
		{
            Gold -= gold;
            SaveData();
		}
    }
	void SpendCrystal(int crystal)
	{
		if((Crystals - crystal) >= 0)
		{
			Crystals -= crystal;
            SaveData();
		}
		
	}

	/// <summary>
	/// The origin argument plays no part in the result here.
	/// </summary>
	void AddGold(int gold, ResourceOrigin origin)
	{
		Gold += gold;
        SaveData();
	}

	void AddCrystal(int crystal, ResourceOrigin origin)
	{
		Crystals += crystal;
        SaveData();
	}

    /// <summary>
    /// An empty stored string leaves the current values as they are. Each module entry is split on
    /// "_", so "DamageUp_2" becomes ["DamageUp","2"] and loads GetModuleS("DamageUp", 2). Entries
    /// with fewer than two parts are skipped, and Convert.ToInt32 throws when the second part is
    /// not a number.
    /// </summary>
    void LoadData()
    {
        data_strign = PlayerPrefs.GetString(InventoryKey);
        if (data_strign.Length > 0) {
            using (StringReader stringReader = new StringReader(data_strign)) {
                data = serializer.Deserialize(stringReader) as InventorySerializableItem;
            }
            inventoryModule.Clear();
            string[] strTmp = new string[0];
            foreach (string st in data.inventoryModule) {
                strTmp = st.Split(new string[] {"_"}, StringSplitOptions.RemoveEmptyEntries);
                if (strTmp.Length > 1) {
                    inventoryModule.Add(ScriptableObjectDatabase.GetModuleS(strTmp[0],Convert.ToInt32(strTmp[1])));
                }
            }
            inventory.moduleOpenNames = new List<string>(data.moduleOpenNames);
            // Going through the properties broadcasts the loaded totals.
            Gold = data.gold;
            Crystals = data.crystals;
            inventoryElements = new List<Element>(data.inventoryElements);
            StartCoroutine(lateInit());
        }
    }

    private IEnumerator lateInit() {
        yield return new WaitForEndOfFrame();
    }


    /// <summary>
    /// Serializes the given snapshot to XML and calls PlayerPrefs.Save so the write reaches disk at
    /// once.
    /// </summary>
    static void SaveData(InventorySerializableItem invent)
    {
        System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(InventorySerializableItem));
        using(StringWriter textWriter = new StringWriter())
        {
            serializer.Serialize(textWriter, invent);
            PlayerPrefs.SetString(InventoryKey, textWriter.ToString());
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// Module references are stored as "SpriteName_level" strings and null entries are skipped; the
    /// element list is copied so that later edits to inventoryElements do not change the snapshot.
    /// </summary>
    void SaveData()
    {
        inventory.inventoryModule = new List<string>();
        foreach (ModulePrototype m in inventoryModule) {
            if (m != null) {
                inventory.inventoryModule.Add(m.SpriteName + "_" + m.level);
            }
        }
        inventory.gold = Gold;
        inventory.crystals = Crystals;
        inventory.inventoryElements = new List<Element>(inventoryElements);
        SaveData(inventory);
    }

    /// <summary>
    /// With no stored value the key reads as -1, so any level of 0 or more reports a gift.
    /// </summary>
    public bool HaseGifts(int newLevel) {
       return GetLastOpenedLevel != newLevel;
    }

    public int GetLastOpenedLevel {
        get {
            return PlayerPrefs.GetInt(GIFT_BY_LEVEL, -1);
        }
    }

    /// <summary>
    /// PlayerPrefs.Save is not called here, so the value is written by the next save, such as the
    /// one in SaveData.
    /// </summary>
    public void SaveLevelGiftGotten(int newLevel) {
        PlayerPrefs.SetInt(GIFT_BY_LEVEL, newLevel);
    }
}
