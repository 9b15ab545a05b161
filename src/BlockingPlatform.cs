/*
 * Moves this platform to a blocking or unblocking height with a DOTween local Y tween. When the
 * tween finishes, it updates the linked drop areas and raises BlockComplete or UnBlockComplete.
 * The first move is instant and later ones take timeToAnimation seconds. Unblocking also
 * deactivates the platform.
 */
using System.Collections.Generic;
using UnityEngine;
using DG;
using DG.Tweening;

public class BlockingPlatform : MonoBehaviour, IBrige
{
    [SerializeField]
    private DropArea[] dropAreas;
    [SerializeField]
    private GameObject movePlatform;

    private float timeToAnimation = 1f;
    /// <summary>
    /// This flag is cleared only when a tween completes, so a second call made before that point is
    /// also instant.
    /// </summary>
    private bool isFirstTime = true;
    public event System.Action BlockComplete;
    public event System.Action UnBlockComplete;

    public void Block()
    {
        transform.DOLocalMoveY(-0.1f, isFirstTime?0:timeToAnimation).OnComplete(() => StartCoroutine(BlockCorotine(true)));
    }

    public void UnBlock()
    {
        transform.DOLocalMoveY(-2.3f, isFirstTime ? 0 : timeToAnimation).OnComplete(() => StartCoroutine(BlockCorotine(false)));
    }

    System.Collections.IEnumerator BlockCorotine(bool block)
    {
        isFirstTime = false;

        if (dropAreas != null && dropAreas.Length > 0)
        {
            foreach (var item in dropAreas)
            {
                item.Availiable = !block;

                item.SetObstacle(block, false);
            }
        }

        if (block)
        {
            BlockComplete?.Invoke();
        }
        else
        {
            gameObject.SetActive(false);

            UnBlockComplete?.Invoke();
        }

        yield return null;
    }
}
