/*
 * Works the same stealth gate without completion events. Every tween is set to update on unscaled
 * time, so it keeps running while Time.timeScale is 0. The doors are scaled on Y rather than
 * moved. Start closes the gate at once by calling Block after the renderers get the cloned stealth
 * material.
 */
using UnityEngine;
using DG.Tweening;

public class StealthBrigeForHelper : MonoBehaviour
{
    #region Public
    public void UnBlock()
    {
        StopChange();
        // SetUpdate(true) makes the tween ignore Time.timeScale. The material swap and the door
        // shrink to 0.1 happen only after the fade ends.
        matStealth.DOFloat(0.6f, "_Stealth", timeToShow).SetUpdate(true).OnComplete(() =>
        {
            foreach (var item in myMeshesRenderers)
            {
                item.sharedMaterial = NormalMaterial;
            }

            door1.transform.DOScaleY(0.1f, 1).SetUpdate(true);
            door2.transform.DOScaleY(0.1f,1  ).SetUpdate(true);
        });
    }

    public void Block()
    {
        // The doors grow to 1.5 on Y over 1 second. The material swap and fade-in wait for door2,
        // since both doors share the duration.
        door1.transform.DOScaleY(1.5f, 1).SetUpdate(true);
        door2.transform.DOScaleY(1.5f, 1).SetUpdate(true).OnComplete(() =>
        {
            foreach (var item in myMeshesRenderers)
            {
                item.sharedMaterial = matStealth;
            }
            matStealth.DOFloat(minIdle, "_Stealth", timeToShow).SetUpdate(true).OnComplete(() =>
            {
                ChangeStealthIdleValue(maxIdle);
            });
        });
    }
    #endregion

    #region MonoBehaviour implementation
    void Awake()
    {
        matStealth = Instantiate(StealthMaterial);
        matStealth.EnableKeyword("_Stealth");
    }

    void Start()
    {
        foreach (var item in myMeshesRenderers)
        {
            item.sharedMaterial = matStealth;
        }
        // Start, not Awake, closes the gate, so matStealth from Awake already exists and the
        // renderers already use it.
        Block();
    }

    // The idle loop and the gate's own material go with the gate.
    void OnDestroy()
    {
        StopChange();
        Destroy(matStealth);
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
    /// A narrower idle band than the bridge's: with minIdle 0.7 and maxIdle 0.66 the loop swings
    /// 0.04 every 5 seconds.
    /// </summary>
    float timeToIdle = 5f, timeToShow = 2f, minIdle = 0.7f, maxIdle = 0.66f;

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
        // The loop reschedules itself from OnComplete without end; only StopChange, called by
        // UnBlock and OnDestroy, stops it.
        StealthChange = matStealth.DOFloat(value, "_Stealth", timeToIdle).SetUpdate(true).OnComplete(() => {

            ChangeStealthIdleValue(value == maxIdle ? minIdle : maxIdle);
        });
    }

    [SerializeField]
    GameObject door1;
    [SerializeField]
    GameObject door2;
    #endregion
}
