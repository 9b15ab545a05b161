/*
 * Swaps the materials on a unit model's renderers: a base material, either slow or default, and a
 * short damage flash capped per burst. SetSlowMaterial and SetDefaultMaterial choose the base and
 * apply it, and RestoreMaterial puts the base back after a flash.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnitModelData : MonoBehaviour
{
    [SerializeField] private Material SlowMaterial;
    [SerializeField] private Material DefaultMaterial;
    [SerializeField] private Material currentMaterial;
    [SerializeField]
    public Vector3 ShildSize;

    [SerializeField]
    public List<Renderer> myRenderers;

    private static float delayBetweenDamageAnimation = 0.5f;
    private static int countDamageTics = 2;
    private int currentTic;
    float lastDamageTakeTime;

    public void SetSlowMaterial()
    {
        currentMaterial = SlowMaterial;
        RestoreMaterial();
    }

    public void SetUnknownMaterial(Material mat = null)
    {
        // At most two flashes per burst; a burst ends once more than 0.5 s have passed since the
        // last flash applied. Hits at 0, 0.2 and 0.4 s flash twice, and one at 0.8 s flashes again
        // because 0.6 s have passed since 0.2.
        if (Time.time - lastDamageTakeTime > delayBetweenDamageAnimation)
        {
            currentTic = 0;
        }

        if (currentTic < countDamageTics)
        {
            foreach (var item in myRenderers)
            {
                item.sharedMaterial = mat;
            }

            lastDamageTakeTime = Time.time;
            currentTic++;
        }
    }

    public void RestoreMaterial()
    {
        foreach (var item in myRenderers)
        {
            item.sharedMaterial = currentMaterial;
        }
    }

    public void SetDefaultMaterial()
    {
        currentMaterial = DefaultMaterial;
        RestoreMaterial();
    }
}
