/*
 * Keeps up to nine tower prototypes across scenes and mirrors each one into PlayerPrefs as an XML
 * string under "prototype_data_" plus its slot index. The first instance to wake, unless it is in
 * a challenge mission outside the main menu, becomes the static Link, survives scene loads and
 * loads the saved slots over several frames. Later instances destroy themselves, and in a
 * challenge mission a new instance first copies its own prototypes into the persistent holder.
 * Messenger events change a prototype in memory and then broadcast "save_prototype_event" with its
 * index, which leads back to SavePrototype. Only the main instance reacts to those edits or writes
 * saves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DataHolder : MonoBehaviour
{

    /// <summary>
    /// True when this start should ignore the saved slots; it is set false once the scene's
    /// prototypes have been written out.
    /// </summary>
    private bool clearStart = false;
    [SerializeField]
    private bool startAtScene;
    /// <summary>
    /// PlayerPrefs counter that is set to 0 on a loading start and raised by one at the end of each
    /// full load pass.
    /// </summary>
    const string COUNT_START_GAME = "COUNT_START";
    public static DataHolder Link;
    private bool isMain;
    private const string Prototype_key = "prototype_data";
    /// <summary>
    /// Number of save slots read and written. The load coroutine indexes prototypes by slot
    /// directly, so the list needs at least this many entries before a load that finds saved data.
    /// </summary>
    private const int MAX_COUN_PROTOTYPE = 9;
    public List<Prototype> prototypes = new List<Prototype>();

    [SerializeField]
    private int MaxSoul = 10;
    [SerializeField]
    public int StartEnergy = 90;

    /// <summary>
    /// The serializer and data are shared across slots during a load; data keeps the last
    /// deserialized value until a later slot replaces it.
    /// </summary>
    private System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(PrototypeData));
    private PrototypeData data = new PrototypeData();

    private string data_strign = string.Empty;
    /// <summary>
    /// Scratch list reused for every slot during a load; its contents are copied into a new list
    /// before being stored on a prototype.
    /// </summary>
    private List<Upgrade> upList = new List<Upgrade>();

    [SerializeField]
    private List<Basis> allBasis = new List<Basis>();

    // Use this for initialization
    void Awake()
    {


        // A holder created in a challenge mission outside the main menu hands its prototype setup
        // to the persistent holder and then removes itself, so the mission plays with this scene's
        // prototypes.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "MainMenuScene" && MissionManager.Link != null && MissionManager.Link.MissionT == MissionType.CHALIENGE)
        {
			 
			
			Debug.LogError("Awake data holder");
            // Renaming first keeps GameObject.Find from matching this object instead of the holder
            // that is named exactly "DataHolder".
            gameObject.name = "delete" + gameObject.name;
            DataHolder tmp = GameObject.Find("DataHolder").GetComponent<DataHolder>();

            // Copies field by field, matched by slot index; the upgrade list is rebuilt as a new
            // List, so the holder does not share this object's list.
            for (int i = 0; i < tmp.prototypes.Count; i++)
            {
                tmp.prototypes[i].MyBasis = prototypes[i].MyBasis;
                tmp.prototypes[i].MyUpgrades = new List<Upgrade>(prototypes[i].MyUpgrades);
                tmp.prototypes[i].MyElement = prototypes[i].MyElement;
                tmp.prototypes[i].PrototypeId = prototypes[i].PrototypeId;
                tmp.prototypes[i].MyModes = prototypes[i].MyModes;

                tmp.prototypes[i].StartDamage = prototypes[i].StartDamage;
                tmp.prototypes[i].StartDamage = prototypes[i].StartDamage;
                tmp.prototypes[i].StartAtkSpeed = prototypes[i].StartAtkSpeed;
                tmp.prototypes[i].StartAoe = prototypes[i].StartAoe;
            }

            PlayerPrefs.SetInt("new_game", 1);
            GameObject.Destroy(gameObject);
        }
        else
        {
            

            // Stops the device screen from dimming while the game runs.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            // Listeners are added before the Link check, so a duplicate instance also receives
            // events until its deferred Destroy takes effect. The isMain checks in the handlers
            // keep it from changing or saving anything.
            Messenger<int, int, ModulePrototype>.AddListener("module_in_prototype_updated", ModuleUpdated);
            Messenger<Prototype, Element>.AddListener("element_in_prototype_updated", ElementUpdated);
            Messenger<Prototype, Upgrade>.AddListener("add_upgrade_to_prototype", AddUpgrade);
            Messenger<int, int>.AddListener("set_misssion_start_data", SetMissionStartData);

            Messenger<Basis>.AddListener("open_basis", OpenBasis);
            Messenger<int>.AddListener("save_prototype_event", SavePrototypeEvent);


            if (Link == null)
            {

                PlayerPrefs.SetInt("new_game", 0);
                isMain = true;
                // A missing "clear_start" key reads as 1, so a first launch counts as a clear
                // start; startAtScene forces one as well.
                clearStart = PlayerPrefs.GetInt("clear_start", 1) == 1 || startAtScene;

                if (!clearStart)
                {
                    // The coroutine waits for end of frame before it reads any slot, so the
                    // upgrade scan below sees the prototypes as they are before loading.
                    LoadAllPrototype();

                    foreach (Prototype p in prototypes)
                    {
                        // Index 4 is the fifth upgrade. A list like [a, b, c, d, HighDamage] sets
                        // the persistent OldPlayer flag and ends the scan.
                        if (p.MyUpgrades.Count > 4)
                        {
                            if (p.MyUpgrades[4].name == "HighDamage" || p.MyUpgrades[4].name == "HighAtkSpeed")
                            {
                                OldPlayer=true;
                                break;
                            }
                        }
                    }
                    PlayerPrefs.SetInt(COUNT_START_GAME, 0);
                }
                Link = this;


                 

                // Keeps the holder alive across scene loads so Link stays valid.
                GameObject.DontDestroyOnLoad(this);

                // On a clear start, the prototypes set up in the scene overwrite every saved slot.
                // With startAtScene nothing is written, so the saved slots stay as they are while
                // the scene's prototypes are used.
                if (clearStart && !startAtScene)
                {
                    SaveAllPrototype(false);
                    // The saves now hold this start's prototypes, so a later reload reads them.
                    clearStart = false;
                }
            } else {

              
                 
                // Back in the main menu after a challenge, the mission type returns to NORMAL and
                // the persistent holder reloads its slots from PlayerPrefs, so its in-memory
                // prototypes match the saves again.
                if ( UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MainMenuScene" && MissionManager.Link != null && MissionManager.Link.MissionT == MissionType.CHALIENGE)
                {
                    MissionManager.Link.MissionT = MissionType.NORMAL;
                    gameObject.name = "delete" + gameObject.name;
                    DataHolder tmp = GameObject.Find("DataHolder").GetComponent<DataHolder>();
                    tmp.LoadAllPrototype();
                }
               

                PlayerPrefs.SetInt("new_game", 1);
                GameObject.Destroy(gameObject);
            }



        }

    }

    /// <summary>
    /// Puts a newly opened basis into the first prototype that has none and saves that slot; if
    /// every prototype already has a basis, nothing changes. Example: slots 0 to 2 are filled and
    /// slot 3 is empty, so slot 3 gets the basis and the save event carries 3.
    /// </summary>
    private void OpenBasis(Basis basis)
    {
        if (!isMain)
        {
            return;
        }
        int i = 0;
        foreach (Prototype p in prototypes)
        {
            if (p.MyBasis == null)
            {
                p.MyBasis = basis;
                Messenger<int>.Broadcast("save_prototype_event", i, MessengerMode.DONT_REQUIRE_LISTENER);
                return;
            }
            else
            {
                i++;
            }
        }
    }


    /// <summary>
    /// Handler for "save_prototype_event". Every edit handler in this class reaches SavePrototype
    /// through this broadcast rather than by a direct call.
    /// </summary>
    private void SavePrototypeEvent(int index)
    {
        SavePrototype(index);
    }




    /// <summary>
    /// Matches prototypes by basis, not by object, so every stored prototype that shares the given
    /// prototype's basis gets the upgrade and is saved. i tracks the slot index for the save event.
    /// When the given basis is null, every prototype without a basis matches.
    /// </summary>
    private void AddUpgrade(Prototype prototype, Upgrade upgrade)
    {
        if (!isMain)
        {
            return;
        }
        int i = 0;
        foreach (Prototype p in prototypes)
        {
            if (p.MyBasis == prototype.MyBasis && p.MyUpgrades != null)
            {
                p.MyUpgrades.Add(upgrade);
                Messenger<int>.Broadcast("save_prototype_event", i, MessengerMode.DONT_REQUIRE_LISTENER);
            }
            i++;
        }
    }

    /// <summary>
    /// Writes the module straight into MyModes at moduleIndex, so the caller must pass an index
    /// that lies inside MyModes.
    /// </summary>
    private void ModuleUpdated(int prototypeIndex, int moduleIndex, ModulePrototype module)
    {
        if (!isMain)
        {
            return;
        }
        if (prototypeIndex < prototypes.Count && prototypes[prototypeIndex] != null)
        {
            prototypes[prototypeIndex].MyModes[moduleIndex] = module;
            Messenger<int>.Broadcast("save_prototype_event", prototypeIndex, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    /// <summary>
    /// Like AddUpgrade, sets the element on every prototype whose basis equals the given one and
    /// saves each matching slot.
    /// </summary>
    private void ElementUpdated(Prototype prototype, Element element)
    {
        if (!isMain)
        {
            return;
        }
        int i = 0;
        foreach (Prototype p in prototypes)
        {
            if (p.MyBasis == prototype.MyBasis)
            {
                p.MyElement = element;
                Messenger<int>.Broadcast("save_prototype_event", i, MessengerMode.DONT_REQUIRE_LISTENER);
            }
            i++;
        }
    }

    /// <summary>
    /// Unregisters the handlers added in Awake so a destroyed holder is no longer called.
    /// </summary>
    private void OnDestroy()
    {
        Messenger<int, int, ModulePrototype>.RemoveListener("module_in_prototype_updated", ModuleUpdated);
        Messenger<Prototype, Element>.RemoveListener("element_in_prototype_updated", ElementUpdated);
        Messenger<Prototype, Upgrade>.RemoveListener("add_upgrade_to_prototype", AddUpgrade);
        Messenger<int>.RemoveListener("save_prototype_event", SavePrototypeEvent);
        Messenger<int, int>.RemoveListener("set_misssion_start_data", SetMissionStartData);
        Messenger<Basis>.RemoveListener("open_basis", OpenBasis);
    }

    /// <summary>
    /// Handler for "set_misssion_start_data"; the values are read back through GetMaxSoul and
    /// GetStartEnergy.
    /// </summary>
    private void SetMissionStartData(int maxSoul, int startEnergy)
    {
        MaxSoul = maxSoul;
        StartEnergy = startEnergy;
    }

    public int GetMaxSoul
    {
        get
        {
            return MaxSoul;
        }
    }

    public int GetStartEnergy
    {
        get
        {
            return StartEnergy;
        }
    }

    /// <summary>
    /// Stored in PlayerPrefs as 1 or 0 under "is_old_player", so the flag survives restarts; a
    /// missing key reads as false.
    /// </summary>
    public static bool OldPlayer { get { return PlayerPrefs.GetInt("is_old_player",0)==1; } set { if (value) PlayerPrefs.SetInt("is_old_player", 1); else PlayerPrefs.SetInt("is_old_player", 0); } } 

    private void  LoadAllPrototype()
    {
       StartCoroutine( LoadAllPrototypeCorotinue());
    }
    /// <summary>
    /// Waits for end of frame before the first slot and after each slot, which spreads the nine
    /// slots over nine frames. For each slot with a saved string, it deserializes a PrototypeData,
    /// assigns it, then takes the basis, element and upgrades from ScriptableObjectDatabase by name
    /// or type.
    /// </summary>
    IEnumerator LoadAllPrototypeCorotinue()
    {
        yield return new WaitForEndOfFrame();
        for (int i = 0; i < MAX_COUN_PROTOTYPE; i++)
        {
            // An empty or missing slot leaves its prototype as it is; data still holds the previous
            // slot's value.
            data_strign = clearStart?string.Empty:PlayerPrefs.GetString(Prototype_key + "_" + i);
            if (data_strign.Length > 0)
            {
                using (System.IO.StringReader reader = new System.IO.StringReader(data_strign))
                {
                    data = serializer.Deserialize(reader) as PrototypeData;
                }
            }
            // The OR keeps OldPlayer true once it is set; later slots can only turn it on.
            OldPlayer=OldPlayer|| CheckIfOldPlayer(data);
            if (data_strign.Length > 0 && prototypes != null && prototypes[i] != null)
            {
                prototypes[i].Data = data;

                if (prototypes[i].Data.MyBasis != null)
                {

                    // Replaces the basis with the object the database returns for the same name.
                    prototypes[i].MyBasis = ScriptableObjectDatabase.GetBasisByNameS(prototypes[i].MyBasis.name);

                }
                prototypes[i].MyElement = ScriptableObjectDatabase.GetElementS(prototypes[i].MyElement.EType);
                upList.Clear();
                foreach (Upgrade up in prototypes[i].MyUpgrades)
                {
                    // For old players, the plain Damage and AtkSpeed upgrades are swapped for
                    // HighDamage and HighAtkSpeed, e.g. [Damage, X] becomes [HighDamage, X].
                    if (OldPlayer)
                    {
                        switch (up.name)
                        {
                            case "Damage":
                            upList.Add(ScriptableObjectDatabase.GetUpgradeByNameS("HighDamage"));
                            break;

                            case "AtkSpeed":
                            upList.Add(ScriptableObjectDatabase.GetUpgradeByNameS("HighAtkSpeed"));
                            break;

                            default:
                            upList.Add(ScriptableObjectDatabase.GetUpgradeByNameS(up.name));
                            break;
                        }
                    }
                    else
                    {
                        upList.Add(ScriptableObjectDatabase.GetUpgradeByNameS(up.name));
                    }

                }
                // Stores a copy because upList is cleared and refilled for the next slot.
                prototypes[i].MyUpgrades = new List<Upgrade>(upList);
            }
            yield return new WaitForEndOfFrame();
        }
        // Runs once, after all slots have been processed.
        PlayerPrefs.SetInt(COUNT_START_GAME, PlayerPrefs.GetInt(COUNT_START_GAME, 0) + 1);
    }

    /// <summary>
    /// Checks only the first three upgrades: [X, Damage] returns true, while [X, Y, Z, Damage]
    /// returns false because index 3 is never read.
    /// </summary>
    private bool CheckIfOldPlayer(PrototypeData data)
    {
        for (int i = 0; i < 3 && i < data.MyUpgrades.Count; i++)
        {
            if(data.MyUpgrades[i].name=="AtkSpeed"|| data.MyUpgrades[i].name=="Damage")
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Linear search of allBasis by asset name; the first match wins if names repeat, and the
    /// result is null when none match.
    /// </summary>
    public Basis GetBasis(string name)
    {
        foreach (Basis b in allBasis)
        {
            if (b.name == name)
            {
                return b;
            }
        
        
        }
        return null;
    }

    /// <summary>
    /// With isClear true, each slot gets an empty PrototypeData instead of the prototype's own
    /// data.
    /// </summary>
    private void SaveAllPrototype(bool isClear=false)
    {
        if (!isMain)
        {
            return;
        }
        for (int i = 0; i < MAX_COUN_PROTOTYPE; i++)
        {
            SavePrototype(i,isClear);
        }
    }

    /// <summary>
    /// Returns null instead of throwing when index is past the end or the slot is null.
    /// </summary>
    public Prototype GetPrototype(int index)
    {
        if (prototypes.Count > index && prototypes[index] != null)
        {
            return prototypes[index];
        }
        return null;
    }

    /// <summary>
    /// Serializes the slot's Data, or an empty PrototypeData when isClear is set, to XML and stores
    /// it under "prototype_data_" plus the index. PlayerPrefs.Save writes it to disk right away.
    /// Indexes past the list and null slots are skipped.
    /// </summary>
    private void SavePrototype(int index, bool isClear=false)
    {
        if (!isMain)
        {
            return;
        }
        if (prototypes.Count > index && prototypes[index] != null)
        {

            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(PrototypeData));

            PrototypeData d =isClear?new PrototypeData():  prototypes[index].Data;

            using (var writer = new System.IO.StringWriter())
            {
          


                serializer.Serialize(writer, d);
                PlayerPrefs.SetString(Prototype_key + "_" + index, writer.ToString());
                PlayerPrefs.Save();
            }
        }

    }

    /// <summary>
    /// Static, so it runs without an instance and without the isMain check. It writes nine default
    /// slots named "prototype_" plus the index, with the bases Arrows, Laser and Rocket in slots 0
    /// to 2 and none in the rest. If a holder exists, its in-memory Data is updated to match.
    /// </summary>
    public static void SetDefaultPrototypes()
    {
        for (int i = 0; i < MAX_COUN_PROTOTYPE; i++)
        {
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(PrototypeData));
            
            using (var writer = new System.IO.StringWriter())
            {
                Basis b;

                switch(i)
                {
                    case 0:
                    b = ScriptableObjectDatabase.GetBasisByNameS("Arrows");
                    break;

                    case 1:
                    b = ScriptableObjectDatabase.GetBasisByNameS("Laser");
                    break;

                    case 2:
                    b = ScriptableObjectDatabase.GetBasisByNameS("Rocket");
                    break;

                    default:
                    b = null;
                    break;
                }
              
                PrototypeData d = new PrototypeData("prototype_" + i, b);


                serializer.Serialize(writer, d);
                PlayerPrefs.SetString(Prototype_key+"_"+i, writer.ToString());
                PlayerPrefs.Save();

                if (Link != null)
                {
                    Link.prototypes[i].Data = d;
                }
            }
        }
    }



}
