/*
 * Shows the module details window when a show_iteraction_module_window message arrives. The text
 * is split into lines, and the first line gives the title, the description and the icon sprite.
 * Each later distinct line goes to a pooled ModuleIteractionLabelData row, and the grid lays the
 * rows out.
 */
using System.Collections.Generic;
using UnityEngine;

public class ModuleIteractionWindow : PanelView
{
    [SerializeField]
    private UILabel tittleLabel;

    [SerializeField] private GameObject statsPrefab;

    [SerializeField] private UIGrid grid;
    [SerializeField] private List<UISprite> mods = new List<UISprite>();
    [SerializeField] private List<ModuleIteractionLabelData> list = new List<ModuleIteractionLabelData>();
    public string testString = "AOEBurn\nCreationChance: 0, 03\nDuration: 15\nDamagePercentage: 1:0, 3 | DamageHeatUp:0, 5 | DamageUp:1 | AOEBurn\nPoolAOE: 3";
    private List<string> shownLines = new List<string>();


    private void Awake()
    {
        Messenger<string, int, int>.AddListener("show_iteraction_module_window", ShowModsWindow);
    }

    private void OnDestroy()
    {
        Messenger<string, int, int>.RemoveListener("show_iteraction_module_window", ShowModsWindow);
    }

    public void CloseButtonClick()
    {
        Hide();
    }

    private void Start()
    {
        Hide();
    }

    private void ShowModsWindow(string modData, int count = 1, int mirrorCount = 0)
    {
        gameObject.SetActive(true);
        foreach (var sprite in mods)
        {
            sprite.gameObject.SetActive(false);
        }
        var data = modData.Split(new[] { "\n" }, System.StringSplitOptions.RemoveEmptyEntries);
        if (data.Length == 0)
        {
            Hide();
            return;
        }

        tittleLabel.text = I2.Loc.ScriptLocalization.Get("modules/module_title_" + data[0]) + "\n" + I2.Loc.ScriptLocalization.Get("modules/module_description_" + data[0]);
        int lastCount = 0;
        // Shows count module icons, then mirrorCount Mirror icons after them, all capped by the
        // number of slots. With count 2, mirrorCount 1 and 4 slots, slots 0 and 1 show the module
        // and slot 2 shows Mirror.
        for (int i = 0; i < Mathf.Min(mods.Count, count); i++)
        {
            mods[i].spriteName = data[0];
            mods[i].gameObject.SetActive(true);
            lastCount = i + 1;
        }

        for (int i = lastCount; i < Mathf.Min(mods.Count, mirrorCount + lastCount); i++)
        {
            mods[i].spriteName = "Mirror";
            mods[i].gameObject.SetActive(true);
        }

        // Every row is hidden and freed first, so rows from the previous module are reused.
        foreach (var row in list)
        {
            row.Hide();
            row.IsFree = true;
        }

        shownLines.Clear();
        for (int i = 1; i < data.Length; i++)
        {
            // A repeated line is shown only once.
            if (shownLines.Contains(data[i]))
            {
                continue;
            }

            shownLines.Add(data[i]);
            var label = GetFreeModStats();
            label.Init(data[i]);
        }

        grid.Reposition();
    }

    /// <summary>
    /// Returns the first free row, or adds a new one from statsPrefab under the grid. This only
    /// works because Init marks a row as taken; otherwise every line would get the same row.
    /// </summary>
    ModuleIteractionLabelData GetFreeModStats()
    {
        foreach (var row in list)
        {
            if (row.IsFree)
            {
                return row;
            }
        }

        var l = NGUITools.AddChild(grid.gameObject, statsPrefab).GetComponent<ModuleIteractionLabelData>();
        list.Add(l);
        return l;
    }

    public override void Hide()
    {
        gameObject.SetActive(false);
    }

    public override void Show()
    {
        gameObject.SetActive(true);
    }

}
