/*
 * Hidden on Awake. Init fills the view and treats any nonzero star count as a win, and Show
 * activates the screen and starts the panel sweep.
 */
using UnityEngine;
using DG.Tweening;

public class EndGamePresenter : MonoBehaviour
{
	[SerializeField]
	EndGameView view;

	void Awake ()
	{
		Hide ();
	}

	public void OnDestroy(){
	}

    public void Init(int stars, int gold, int crystal)
    {
        view.Show(stars, stars!=0, gold, crystal);
    }
    
    public void Show()
    {
        gameObject.SetActive(true);
	    view.StartEffectAnimation();
    }

    void Hide()
    {
        gameObject.SetActive(false);
    }
}
