/*
 * Checks whether a path of free cells leads from the top-left cell of a 9×6 grid of DropAreas down
 * to the grid's last row. Awake fills the grid from the children of DropAreaPanel and publishes
 * the instance as Link. CheckCalculete clears the visit marks and runs a recursive depth-first
 * search.
 */
using UnityEngine;

public class CheckCalculetePath : MonoBehaviour
{
    const string TAG = "CheckCalculetePath";
    [SerializeField]
    Transform startPosition;
    [SerializeField]
    Transform stopPosition;
    [SerializeField]
    GameObject DropAreaPanel;

    public bool isCalculated;

    /// <summary>
    /// Indexed [row, column], which is [Ypos, Xpos]: 9 rows and 6 columns.
    /// </summary>
    DropArea[,] dropAreas = new DropArea[9, 6];

    public static CheckCalculetePath Link;


    void Awake()
    {
        Link = this;

        foreach (var drop in DropAreaPanel.GetComponentsInChildren<DropArea>())
        {
            // Areas with coordinates outside the grid are ignored rather than throwing.
            if (dropAreas.GetLength(0) > drop.Ypos && dropAreas.GetLength(1) > drop.Xpos)
                dropAreas[drop.Ypos, drop.Xpos] = drop;
        }
    }

    /// <summary>
    /// A cell counts as passable only when it is Availiable, not IsBusy and not yet visited.
    /// Marking a cell before recursing stops the search from looping.
    /// </summary>
    bool CalculetePath(int i, int j)
    {
        if (i < 0 || i >= dropAreas.GetLength(0) || j < 0 || j >= dropAreas.GetLength(1))
            return false;

        var curArea = dropAreas[i, j];
        if (!curArea.Availiable || curArea.IsBusy || curArea.IsVisited)
            return false;
        curArea.IsVisited = true;
        // A free cell of the last row is reached.
        if (i == dropAreas.GetLength(0) - 1)
            return true;//reached
        // Tries down, up, left, then right. Short-circuiting stops at the first route that reaches
        // the last row.
        return CalculetePath(i + 1, j) || CalculetePath(i - 1, j) || CalculetePath(i, j - 1) || CalculetePath(i, j + 1);
    }

    public bool CheckCalculete()
    {

        // Visit marks live on the DropArea objects, so they must be cleared before each search.
        foreach (var area in dropAreas)
        {
            area.IsVisited = false;
        }
        return CalculetePath(0, 0);

    }
}
