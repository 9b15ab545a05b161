/// <summary>
/// A plain NGUI button (the ad button of StatusPanelView swaps its onClick handlers).
/// </summary>
public class SimpleButton : UIButton
{
}
