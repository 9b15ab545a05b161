/*
 * Shows which module types combine well or badly with a module, using two fixed pools of icon
 * sprites that are moved into a positive or a negative grid. HideAll parks every sprite back under
 * this object, and SetRelationships fills the pools in list order and then repositions both grids.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ModRelationshipsVisual : MonoBehaviour {

    [SerializeField] private UIGrid positiveModsGrid;
    [SerializeField] private UIGrid negativeModsGrid;

    [SerializeField] private List<UISprite> positiveSprites;
    [SerializeField] private List<UISprite> negativeSprites;

    [SerializeField] private UIWidget myWidget;

    void Awake()
    {
        // The widget width is split evenly over each pool, and maxPerLine equal to the pool size
        // keeps all icons on one row; a 400-wide widget with 5 sprites gives cells of 80.
        positiveModsGrid.cellWidth = myWidget.width / positiveSprites.Count;
        negativeModsGrid.cellWidth = myWidget.width / negativeSprites.Count;

        positiveModsGrid.maxPerLine = positiveSprites.Count;
        negativeModsGrid.maxPerLine = negativeSprites.Count;

        // Only cells narrower than 81 shrink the sprites to fit; wider cells leave sprite widths
        // as set in the scene.
        if (positiveModsGrid.cellWidth < 81)
        {
            for (int i = 0; i < positiveSprites.Count; i++)
            {
                positiveSprites[i].width = (int)positiveModsGrid.cellWidth;
                negativeSprites[i].width = (int)positiveModsGrid.cellWidth;
            }
        }
    }

    public void HideAll()
    {
        for (int i = 0; i < positiveSprites.Count; i++)
        {
            positiveSprites[i].gameObject.SetActive(false);
            negativeSprites[i].gameObject.SetActive(false);

            // Moving sprites out of the grids keeps hidden ones from taking a slot when the grids
            // reposition.
            positiveSprites[i].transform.parent = this.transform;
            negativeSprites[i].transform.parent = this.transform;
        }
    }

    public void SetRelationships(List<MTrine<Type, Type, bool>> relations)
    {
        int posIndex = 0;
        int negIndex = 0;

        HideAll();
        foreach (var rel in relations)
        {
            // Third marks the relationship as positive, and the name of the Second type is used as
            // the sprite name; relations beyond a pool's size are dropped.
            if (rel.Third)
            {
                if (posIndex < positiveSprites.Count)
                {
                    positiveSprites[posIndex].transform.parent = positiveModsGrid.transform;
                    positiveSprites[posIndex].spriteName = rel.Second.ToString();
                    positiveSprites[posIndex].gameObject.SetActive(true);
                    posIndex++;
                }
            }
            else
            {
                if (negIndex < negativeSprites.Count)
                {
                    negativeSprites[negIndex].transform.parent = negativeModsGrid.transform;
                    negativeSprites[negIndex].spriteName = rel.Second.ToString();
                    negativeSprites[negIndex].gameObject.SetActive(true);
                    negIndex++;
                }
            }
        }

        // Reposition runs after all reparenting so each grid lays out only the sprites placed in
        // it this call.
        positiveModsGrid.Reposition();
        negativeModsGrid.Reposition();
    }
}
