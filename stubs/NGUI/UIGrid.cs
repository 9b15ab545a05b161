// Stand-in for NGUI's UIGrid: lays out its active children by name in rows of maxPerLine cells.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    // Cells in a row; 0 puts every cell in one row.
    public int maxPerLine = 0;

    public void Reposition()
    {
        List<Transform> cells = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
            if (transform.GetChild(i).gameObject.activeSelf)
                cells.Add(transform.GetChild(i));
        int n = 0;
        foreach (Transform t in cells.OrderBy(t => t.name, System.StringComparer.Ordinal))
        {
            int x = maxPerLine > 0 ? n % maxPerLine : n;
            int y = maxPerLine > 0 ? n / maxPerLine : 0;
            t.localPosition = new Vector3(x * cellWidth, -y * cellHeight, t.localPosition.z);
            n++;
        }
    }
}
