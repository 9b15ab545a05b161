using UnityEngine;

/// <summary>
/// One dialogue screen: the two portraits (null hides one), who speaks and the I2 terms of the name
/// and the text, looked up under "plots/".
/// </summary>
[System.Serializable]
public class PlotDataItem
{
    public Texture leftCharacter;
    public Texture rightCharacter;
    public CHARACTER_POSITION speakerPosition;
    public string speakerName;
    public string speakerText;
}
