/*
 * Shows tower cards for the available prototypes on a fading panel. InitView binds one card per
 * prototype, hides the spare cards, resizes the card strip for the number shown and routes each
 * card's click to the creator's OnTowerViewClick. Activate and DeActivate switch card colliders on
 * or off. Show and Hide fade the panel's alpha on unscaled time and raise ShowEvent when they
 * finish.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class TowerCreatorView : MonoBehaviour
{
    #region Public
    public event Action<bool> ShowEvent;

    public void InitView(ITowerCreator creator, List<Prototype> prototypeList)
    {
        int showTowerCount = 0;
        this.creator = creator;
        // Runs over the longer of the two lists so that views beyond the prototype count are
        // hidden too. A prototype with no MyBasis or no matching view gets no card.
        for (int i = 0; i < Mathf.Max(prototypeList.Count, towersViews.Count) ; i++)
        {
            if (prototypeList.Count > i && towersViews.Count > i && prototypeList[i].MyBasis != null)
            {
                towersViews[i].gameObject.SetActive(true);
                towersViews[i].Init(prototypeList[i]);
                showTowerCount++;
            }
            else
            {
                if (towersViews.Count > i)
                {
                    towersViews[i].gameObject.SetActive(false);
                }
            }
        }

        // The offsets shrink as more cards show: with 4 cards the first is manualWidth − 700 and
        // the third is (9 − 4) × 150 = 750, and each extra card takes 150 from both.
        towersPack.SetAnchor(towersPack.root.gameObject,
                                towersPack.root.manualWidth - showTowerCount * 150 - 100,
                                0,
                                (9 - showTowerCount) * 150,
                                -towersPack.root.manualHeight + 235);

        foreach (var item in towersViews)
        {
            if (item != null)
            {
                item.towerClick += ClickOnTower;
            }
        }
    }
    #endregion

    #region MonoBehaviour implementation
    public void OnDestroy()
    {
        foreach (var item in towersViews)
        {
            if (item != null)
            {
                // Removes the handler InitView added, so the cards stop calling into this
                // destroyed view.
                item.towerClick -= this.ClickOnTower;
            }
        }
    }
    #endregion

    #region View Click event handling
    void ClickOnTower(string towerId)
    {
        
        // Clicks that arrive before InitView has set creator are ignored.
        if (creator != null)
        {
            creator.OnTowerViewClick(towerId);
        }
    }
    #endregion

    #region Unblock-Blok
    public void Activate()
    {
        foreach (var item in towersViews)
        {
            if(item != null)
            {
                // A card is clickable only while the current energy covers its cost.
                item.ColliderEnabled(EnergyGenerator.Link.CanBuy(item.Cost));
            }            
        }
    }
    public void DeActivate()
    {
        foreach (var item in towersViews)
        {
            if (item != null)
            {
                item.ColliderEnabled(false);
            }
                       
        }
    }
    #endregion 
    

    #region Private
    // show-hide panel
    const string TAG = "TowerCreatorView";
    ITowerCreator creator;

    public void Show()
    {
        // Alpha is reset to 0 before the fade-in, so Show always starts from invisible; a fade-out
        // still running is stopped, or its end would hide the panel again.
        hideTween.Kill();
        towerCreatorPanel.alpha = 0;
        gameObject.SetActive(true);
        DOTween.To(() => { return towerCreatorPanel.alpha; }, x => { towerCreatorPanel.alpha = x; }, 1, timeToAnimate).SetUpdate(true).OnComplete(() =>
        {
            if (ShowEvent != null)
                ShowEvent(true);
        });

    }

    public void Hide()
    {
        // The object is deactivated only after the fade, and the fade runs on unscaled time. An
        // earlier fade-out gives way to this one, so Show has one to stop.
        hideTween.Kill();
        hideTween = DOTween.To(() => { return towerCreatorPanel.alpha; }, x => { towerCreatorPanel.alpha = x; }, 0, timeToAnimate).SetUpdate(true).OnComplete(() =>
        {
            gameObject.SetActive(false);
            if (ShowEvent != null)
                ShowEvent(false);
        });

    }
    [SerializeField]
    UIWidget towersPack;
    [SerializeField]
    UIPanel towerCreatorPanel;
    [SerializeField]
    List<TowerProtatypeView> towersViews = new List<TowerProtatypeView>();
    float timeToAnimate = 0.3f;
    Tweener hideTween;
    #endregion
}
