/*
 * Shows and hides a loading overlay in answer to the "show_loading_view" and "hide_loading_view"
 * Messenger events, and picks a random localized tip each time it appears.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using Random = UnityEngine.Random;


public class LoadingPanelView : MonoBehaviour
{
    [SerializeField] private UILabel messageOfSpeaker;
    private readonly List<string> messagesKeys = new List<string> {"loading_message_data_0", "loading_message_data_1", "loading_message_data_2", "loading_message_data_3",
        "loading_message_data_4", "loading_message_data_5", "loading_message_data_6", "loading_message_data_7",
        "loading_message_data_8", "loading_message_data_9"};

    private readonly string LoadingKey = "loading_title";
    private readonly string LoadingTabKey = "loading/";

    /// <summary>
    /// The listeners are added in Awake, which Unity runs only once the object has been active.
    /// </summary>
    private void Awake() {
        Messenger.AddListener("show_loading_view", ShowLoadingView);
        Messenger.AddListener("hide_loading_view", HideLoadingView);
    }
    private void OnDestroy() {
        Messenger.RemoveListener("show_loading_view", ShowLoadingView);
        Messenger.RemoveListener("hide_loading_view", HideLoadingView);
    }

    public void HideLoadingView()
	{
        gameObject.SetActive(false);
    }
    public void ShowLoadingView() {
        gameObject.SetActive(true);
        NGUITools.BringForward(gameObject);
        // LoadingTabKey is prefixed to the key, so "loading_message_data_3" is looked up as
        // "loading/loading_message_data_3"; the integer Random.Range excludes its maximum, giving
        // indices 0 to 9 for ten keys.
        messageOfSpeaker.text = ScriptLocalization.Get(LoadingTabKey + messagesKeys[Random.Range(0, messagesKeys.Count)]);
    }
}
