using UnityEngine;

/// <summary>
/// Window with a story title and text, opened from the map (MissionPanel.ShowStoryPanel).
/// </summary>
public class WindowStoryPanel : MonoBehaviour
{
    [SerializeField]
    private UILabel titleLabel;
    [SerializeField]
    private UILabel messageLabel;

    public void Show(string title, string message)
    {
        titleLabel.text = title;
        messageLabel.text = message;
        gameObject.SetActive(true);
    }
}
