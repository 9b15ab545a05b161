/*
 * Builds a scrollable list of encyclopedia entries unlocked by completed missions and shows the
 * chosen entry's localized text and image. Read state is a PlayerPrefs int per entry, stored under
 * the entry key itself, plus the last-read key under "encyclopedia_save". Show builds the list
 * once and reopens the last-read entry, or the first one. ReadKey marks the entry read, updates
 * the detail view and broadcasts the new read state.
 */
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using UnityEngine;
#pragma warning disable 414

public class EncyclopediaPanel : MonoBehaviour
{
    [SerializeField]
    private GameObject prefab;
    [SerializeField]
    private UIScrollView scrollView;
    [SerializeField]
    private GameObject grid;
    [SerializeField]
    private UILabel descLabel;
    [SerializeField]
    private UITexture mainTexture;
    [SerializeField]
    private UISprite mainSprite;
    [SerializeField]
    private UIScrollView scrollDesck;
    [SerializeField]
    private List<encyclopediaData> listEncyclopediaData = new List<encyclopediaData>();
    [SerializeField]
    private List<EncyclopediaListItem> listEncyclopediaItems = new List<EncyclopediaListItem>();
    private EncyclopediaListItem encyclopediaListItem;

   readonly string SaveEncyclopediaKey = "encyclopedia_save";
   readonly string en_key = "first";

    string encyclopediaTAG = "Encyclopedia/";

    void Awake()
    {
        Hide();
    }

    void Init()
    {
        // Sorting by position sets both the list order and which item Show picks first.
        listEncyclopediaData = listEncyclopediaData.OrderBy(o => o.position).ToList();

        foreach (encyclopediaData e in listEncyclopediaData)
        {
            // An entry unlocks only when its level is below the completed-mission count. For
            // example, with 3 missions done, levels 0 to 2 appear and level 3 does not.
            if (e.level >= MissionManager.Link.GetCountMissionComplite()) continue;

            EncyclopediaListItem item = NGUITools.AddChild(grid, prefab).GetComponent<EncyclopediaListItem>();
            item.gameObject.SetActive(true);
            // The last argument is true for entries not yet read.
            item.Init(ScriptLocalization.Get(encyclopediaTAG + e.encyclopediaKey), e.encyclopediaKey, new System.Action<string>(Click), !isReadEncyclopedia(e.encyclopediaKey));
            listEncyclopediaItems.Add(item);
        }

        scrollView.ResetPosition();
    }

    void Click(string key)
    {
        ReadKey(key);
    }

    /// <summary>
    /// Only keys in listEncyclopediaData count, so an unknown key returns false even if a flag of 1
    /// is stored for it.
    /// </summary>
    public bool isReadEncyclopedia(string key)
    {
        bool res = false;

        foreach (encyclopediaData e in listEncyclopediaData)
        {
            if (e.encyclopediaKey == key)
            {
                if (PlayerPrefs.GetInt(e.encyclopediaKey, 0) == 1)
                {
                    res = true;
                }
                break;
            }
        }

        return res;
    }

    /// <summary>
    /// True when any unlocked entry still has flag 0. Locked entries are ignored, as in Init.
    /// </summary>
    public bool haveNewEncyclopediaData()
    {
        bool res = false;

        foreach (encyclopediaData e in listEncyclopediaData)
        {
            if (PlayerPrefs.GetInt(e.encyclopediaKey, 0) == 0 && e.level < MissionManager.Link.GetCountMissionComplite())
            {
                res = true;
                break;
            }
        }

        return res;
    }

    public encyclopediaData GetEData(string key)
    {
        encyclopediaData data = null;

        foreach (encyclopediaData e in listEncyclopediaData)
        {
            if (e.encyclopediaKey == key)
            {
                data = e;
                break;
            }
        }

        return data;
    }

    public EncyclopediaListItem GetListItem(string key)
    {
        EncyclopediaListItem data = null;

        foreach (EncyclopediaListItem e in listEncyclopediaItems)
        {
            if (key == e.key)
            {
                data = e;
                break;
            }
        }

        return data;
    }

    /// <summary>
    /// The key is saved as last-read and flagged 1 before it is checked. If either the data or the
    /// list item is missing, the panel hides instead.
    /// </summary>
    public void ReadKey(string key)
    {
        encyclopediaData e = GetEData(key);

        if (encyclopediaListItem != null)
        {
            encyclopediaListItem.Select(false);
        }

        encyclopediaListItem = GetListItem(key);

        PlayerPrefs.SetString(SaveEncyclopediaKey, key);
        PlayerPrefs.SetInt(key, 1);
        PlayerPrefs.Save();

        if (e != null && encyclopediaListItem != null)
        {
            descLabel.text = ScriptLocalization.Get(encyclopediaTAG + e.encyclopediaMessage);
            encyclopediaListItem.Select(true);
            mainTexture.gameObject.SetActive(e.encyclopediaTexture != null);
            mainSprite.gameObject.SetActive(e.atlas != null);

            // An atlas takes priority: if both an atlas and a texture are set, only the sprite is
            // shown. Only the texture branch applies the entry's position offset.
            if (e.atlas != null)
            {
                mainTexture.gameObject.SetActive(false);
                mainSprite.atlas = e.atlas;
                mainSprite.spriteName = e.sprite_name;
                mainSprite.transform.localScale = e.scale;
                // Setting height to width keeps the image square.
                mainSprite.height = mainSprite.width;
            }
            else if (e.encyclopediaTexture != null)
            {
                mainSprite.gameObject.SetActive(false);
                mainTexture.mainTexture = e.encyclopediaTexture;
                mainTexture.transform.localPosition = e.vector3;
                mainTexture.transform.localScale = e.scale;
                mainTexture.height = mainTexture.width;
            }

            scrollDesck.ResetPosition();
        }
        else
        {
            Hide();
        }

        Messenger.Broadcast("CheckEncyclopedia", MessengerMode.DONT_REQUIRE_LISTENER);

        int count = 0;

        // This counts read entries across all data, locked entries included.
        foreach (encyclopediaData en in listEncyclopediaData)
        {
            if (isReadEncyclopedia(en.encyclopediaKey)) count++;
        }

        Messenger<int>.Broadcast("read_encyclopedia", count, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    public void Show()
    {
        // Init runs only while no items exist, so with nothing unlocked it runs again on every
        // Show.
        if (listEncyclopediaItems.Count == 0) Init();

        gameObject.SetActive(true);
        string key = PlayerPrefs.GetString(SaveEncyclopediaKey, en_key);

        // "first" is the default meaning nothing saved yet, and it is swapped for the first sorted
        // item. With no items the key stays "first", ReadKey finds no entry, and the panel hides
        // straight after being activated.
        if (key == en_key && listEncyclopediaItems.Count > 0)
        {
            key = listEncyclopediaItems[0].key;
        }

        ReadKey(key);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
