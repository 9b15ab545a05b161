// Stand-in for NGUI's NGUIText (with its Alignment enum): the text settings used by UILabel.
public static class NGUIText
{
    public enum Alignment
    {
        Center,
        Right
    }
}
