/*
 * Panel listing the prototype cards. Show fills the localized titles and initializes card i with
 * DataHolder.Link.prototypes[i], so that list needs at least as many entries as there are cards. A
 * save_prototype_event redraws only the card at the given index.
 */
using System.Collections.Generic;
using UnityEngine;

public class PrototypeScene : PanelView
{
    [SerializeField]
    private UILabel title1;

    [SerializeField]
    private UILabel title2;

    [SerializeField]
    private List<PrototypeItemView> prototyps = new List<PrototypeItemView>();

    private void Awake()
    {
        Messenger<int>.AddListener("save_prototype_event", UpdatePrototypeEvent);
        Hide();
    }

    private void OnDestroy()
    {
        Messenger<int>.RemoveListener("save_prototype_event", UpdatePrototypeEvent);
    }

    private void UpdatePrototypeEvent(int index)
    {
        prototyps[index].Init(this, index, DataHolder.Link.prototypes[index]);
    }

    public void CloseButtonClick()
    {
        // Closing hands control to the mission panel through switch_panel instead of hiding
        // directly.
        Messenger<PANEL_TYPE>.Broadcast("switch_panel", PANEL_TYPE.MISSION, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    public override void Hide()
    {
        base.gameObject.SetActive(false);
    }

    public override void Show()
    {
        base.gameObject.SetActive(true);
        title1.text = I2.Loc.ScriptLocalization.Get("basis/prototype_panal_title_1");
        title2.text = I2.Loc.ScriptLocalization.Get("basis/prototype_panal_title_2");
        for (int i = 0; i < prototyps.Count; i++)
        {
            prototyps[i].Init(this, i, DataHolder.Link.prototypes[i]);
        }
    }
}
