using UnityEngine;

/// <summary>
/// One story: the dialogue screens shown in order (GiftByLevelView).
/// </summary>
[CreateAssetMenu(fileName = "NewPlot", menuName = "Create Plot", order = 6)]
public class PlotItem : ScriptableObject
{
    [SerializeField]
    private PlotDataItem[] data = new PlotDataItem[0];

    public PlotDataItem[] GetData()
    {
        return data;
    }
}
