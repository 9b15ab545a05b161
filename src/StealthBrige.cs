/*
 * Drives a two-door gate that is hidden and shown through a stealth shader and DOTween. Awake
 * clones the stealth material so that fades change only this gate, and Start puts the clone on
 * every listed renderer. Block raises the doors, swaps in the stealth material, fades it in and
 * then starts an endless idle shimmer. UnBlock kills that shimmer, fades out, swaps to the normal
 * material and lowers the doors. Each sequence raises its event only when its last tween finishes.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class StealthBrige : MonoBehaviour, IBrige
{
    #region IBrige implementation
    public event Action BlockComplete;
    public event Action UnBlockComplete;
    public void UnBlock()
    {
        // Stops the idle tween so it cannot overwrite _Stealth while this fade runs.
        StopChange();
        matStealth.DOFloat(0.6f, "_Stealth", timeToShow).OnComplete(() =>
        {
            foreach (var item in myMeshesRenderers)
            {
                item.sharedMaterial = NormalMaterial;
            }

            door1.transform.DOLocalMoveY(-3.25f, 1);
            // Both doors move for 1 second, so door2 finishing stands for both, and only then is
            // UnBlockComplete raised.
            door2.transform.DOLocalMoveY(-3.25f, 1).OnComplete(() =>
            {
                if (UnBlockComplete != null)
                    UnBlockComplete();
            });
        });
    }

    public void Block()
    {
        door1.transform.DOLocalMoveY(-0.5f, 1);
        door2.transform.DOLocalMoveY(-0.5f, 1).OnComplete(() =>
        {
            foreach (var item in myMeshesRenderers)
            {
                item.sharedMaterial = matStealth;
            }
            matStealth.DOFloat(minIdle, "_Stealth", timeToShow).OnComplete(() =>
            {
                if (BlockComplete != null)
                    BlockComplete();
                // BlockComplete fires once _Stealth has reached minIdle and before the idle loop
                // begins.
                ChangeStealthIdleValue(maxIdle);
            });
        });
    }
    #endregion

    #region MonoBehaviour implementation
    void Awake()
    {
        // A per-instance copy, so tweening _Stealth on it leaves the shared StealthMaterial asset
        // unchanged.
        matStealth = Instantiate(StealthMaterial);
        matStealth.EnableKeyword("_Stealth");
    }

    void Start()
    {
        foreach (var item in myMeshesRenderers)
        {
            item.sharedMaterial = matStealth;
        }
    }
    #endregion

    #region Private
    [SerializeField]
    Material StealthMaterial;
    [SerializeField]
    Material NormalMaterial;
    [SerializeField]
    MeshRenderer[] myMeshesRenderers;
    Coroutine idle;
    Tweener StealthChange;
    Material matStealth;

    /// <summary>
    /// Idle bounds: Block fades to minIdle 0.82 over 2 s, then the loop moves to maxIdle 0.72 over
    /// 5 s, back to 0.82, and so on.
    /// </summary>
    float timeToIdle = 5f, timeToShow = 2f, minIdle = 0.82f, maxIdle = 0.72f;

    void StopChange()
    {
        if (StealthChange != null)
        {
            StealthChange.Kill();
            StealthChange = null;
        }
    }

    void ChangeStealthIdleValue(float value)
    {
        // Each step stores its tween so StopChange can kill the one running. The equality test
        // works because value is always one of the two fields, passed unchanged.
        StealthChange = matStealth.DOFloat(value, "_Stealth", timeToIdle).OnComplete(()=>{
            ChangeStealthIdleValue(value == maxIdle ? minIdle : maxIdle);
        });
    }

    [SerializeField]
    GameObject door1;
    [SerializeField]
    GameObject door2;
    #endregion
}
