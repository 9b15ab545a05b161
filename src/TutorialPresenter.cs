/*
 * Keeps one persistent TutorialPresenter and creates MyTooltip copies on request. ShowTooltip
 * returns the new tooltip's Hide method, so the caller can close it later.
 */
using UnityEngine;
using System;

public class TutorialPresenter : MonoBehaviour
{

    public UIPanel TooltipPanel;
    public MyTooltip tooltip;

    public static TutorialPresenter Link;

    public void Awake()
    {
        // The first instance survives scene loads. A later duplicate removes only its component,
        // not its GameObject.
        if (Link == null)
        {
            DontDestroyOnLoad(this);
            Link = this;
        }
        else
            Destroy(this);

    }

	public Action ShowTooltip (UIWidget.Pivot pivot, GameObject obj,string str, int characterSize=20,bool AlwaysVisible=false,int layer=5)
    {
        try
        {
            // Creates the panel under the NGUI main camera on first use, at layer 5, with zero
            // position and unit scale.
            if (TooltipPanel == null)
            {
                TooltipPanel = new GameObject("TooltipPanel").AddComponent<UIPanel>();
                TooltipPanel.transform.SetParent(UICamera.mainCamera.transform);
                TooltipPanel.transform.localPosition = Vector3.zero;
                TooltipPanel.transform.localScale = Vector3.one;
                TooltipPanel.gameObject.layer = 5;
            }
            NGUITools.BringForward(TooltipPanel.gameObject);
            // Each call makes a new tooltip, so every shown tooltip needs its own Hide call. The
            // layer is applied to all of its children.
            var newTooltip = Instantiate(tooltip, TooltipPanel.transform);
            newTooltip.gameObject.layer = layer;
            NGUITools.SetChildLayer(newTooltip.transform, layer);
            newTooltip.SetText(pivot, obj, str, characterSize,AlwaysVisible);
            return newTooltip.Hide;
        }
        catch(Exception e)
        {
            Debug.LogError(e.ToString());
            return null;
        }
    
    }
}
