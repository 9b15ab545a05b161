using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One page of the mission map: its nodes, one per mission slot of the page (MissionPanel slides
/// the pages).
/// </summary>
public class MissionPack : MonoBehaviour
{
    [SerializeField]
    private List<MissionItemViewNew> items = new List<MissionItemViewNew>();

    /// <summary>
    /// A null item (slot past the last mission) leaves the node as the scene made it.
    /// </summary>
    public void Init(int index, MissionItem item, MissionPanel panel)
    {
        items[index].Init(item, panel);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
