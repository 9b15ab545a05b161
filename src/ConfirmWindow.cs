/*
 * A reusable confirm dialog opened through the "show_confirm_window" message, which carries an
 * optional callback and the text to show. With a callback it shows both buttons, and confirming
 * runs the callback before hiding. Without one it is a single-button notice. Closing plays a tap
 * sound and hides without running anything.
 */
using System;
using UnityEngine;

public class ConfirmWindow : PanelView
{
    [SerializeField]
    private UILabel messageLabel;
    [SerializeField]
    private GameObject negativButton;
    [SerializeField]
    private Transform positivButton;
    private Action confirmAction;

    /// <summary>
    /// Clearing the callback here means a later ConfirmClick cannot run an action left over from an
    /// earlier request.
    /// </summary>
    public override void Hide()
    {
        confirmAction = null;
        gameObject.SetActive(false);
    }

    public override void Show()
    {
        gameObject.SetActive(true);
    }

    private void ShowConfirm(Action action,string message)
    {
        // A null action means a plain notice, so the negative button is hidden and the positive
        // one is centred at x 0. Otherwise the positive button moves to x -192 to sit beside the
        // negative one.
        negativButton.SetActive(!(action == null));
        positivButton.localPosition = new Vector3(action != null ? -192f : 0f, positivButton.localPosition.y, positivButton.localPosition.z);
        messageLabel.text = message;
        confirmAction = action;
        Show();
    }

    private void Awake()
    {
        Messenger<Action, string>.AddListener("show_confirm_window", ShowConfirm);
        // Awake ends by hiding, so the window starts closed until a message opens it.
        Hide();
    }

    private void OnDestroy()
    {
        Messenger<Action, string>.RemoveListener("show_confirm_window", ShowConfirm);
    }

    public void ConfirmClick()
    {
        if (confirmAction == null)
        {
        }
        else
        {
            confirmAction();
        }
        // Hide runs after the callback, so the callback still sees the window active.
        Hide();
    }

    public void CloseClick()
    {
        Messenger<string, float>.Broadcast("Play_sound", "bubble_red_tap", 0.2f, MessengerMode.DONT_REQUIRE_LISTENER);
        Hide();
    }
}
