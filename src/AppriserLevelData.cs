using UnityEngine;

/// <summary>
/// An asset wrapper so LevelDiffcultyData can be stored as a ScriptableObject.
/// </summary>
public class AppriserLevelData : ScriptableObject
{
    public WaveDiffcultyAppriser.LevelDiffcultyData data;
}
