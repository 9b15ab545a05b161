// Stand-in for NGUI's UILabel (with its Effect enum): a text with its font size, alignment and outline effect.
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Effect
    {
        None,
        Outline,
        Outline8
    }

    public string text { get; set; } = "";

    public int fontSize { get; set; } = 16;

    public NGUIText.Alignment alignment { get; set; }

    public Effect effectStyle { get; set; }

    public Color effectColor { get; set; } = Color.black;

    public Vector2 effectDistance { get; set; } = new Vector2(1f, 1f);

    // No font is laid out here: each character is half the font size wide and each line the font
    // size high.
    public Vector2 printedSize
    {
        get
        {
            string[] lines = text.Split('\n');
            int longest = 0;
            foreach (string line in lines)
                longest = Mathf.Max(longest, line.Length);
            return new Vector2(longest * fontSize * 0.5f, lines.Length * fontSize);
        }
    }
}
