/*
 * Draws up to 40 soul orbs circling the core in stacked rings. It also shows the count in a
 * TextMesh. Setting SoulCount adds or destroys orbs to match the count, and Update places each orb
 * on a ring every frame. GetFreeSoul removes one orb from the list for a unit to take.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class CoreView : MonoBehaviour
{
    [SerializeField]
    private TextMesh text;
    [SerializeField]
    private SoulAI soul;
    private int _soulCount;

    [SerializeField]
    float currentAlpha;
    float alphaStep;

    /// <summary>
    /// A cap on the number of orbs created, however high SoulCount goes.
    /// </summary>
    private int maxSoulsToShow = 40;

    public float AlphaChangePerLevel;
    public float[] Radius;
    public float Speed;
    public float Speed2;
    public float[] Height;
    public int[] LevelCountMax;

    List<SoulAI> souls = new List<SoulAI>();

    public int SoulCount
    {
        get
        {
            return _soulCount;
        }
        set
        {
            _soulCount = value;
            UpdateSoulsView();
        }
    }

    private void UpdateSoulsView()
    {
        var shownCount = souls.Count;

        // For example, with 3 orbs shown and SoulCount 5, two clones are added. With 45 orbs and
        // SoulCount 10, the orbs at index 10 and above are destroyed and removed.
        var count = System.Math.Min(SoulCount, maxSoulsToShow);
        if (shownCount > count)
        {
            for (int i = count; i < shownCount; i++)
            {
                Destroy(souls[i].gameObject);

            }
            souls.RemoveRange(count, shownCount - count);
        }
        else if (shownCount < SoulCount)
        {
            for (int i = 0; i < count - shownCount; i++)
            {
                // Each orb is a child clone of the template "soul". The clone is activated, since
                // the template may be inactive.
                var s = NGUITools.AddChild(gameObject, soul.gameObject).GetComponent<SoulAI>();
                s.gameObject.SetActive(true);
                s.name = souls.Count + "_soul";

                souls.Add(s);
            }
        }

        alphaStep = 360f / souls.Count;
    }

    void Update()
    {
        currentAlpha += Speed * Time.smoothDeltaTime;
        int countForLevel = 0;
        int remaining = SoulCount;
        int index = 0;
        // Fills the rings in order, each up to LevelCountMax[i]. For example, with [10, 20] and 25
        // souls, ring 0 holds 10 orbs spaced 36° apart and ring 1 holds 15 spaced 24° apart. Each
        // ring is offset by AlphaChangePerLevel * i.
        for (int i = 0; i < Height.Length; i++)
        {
            countForLevel = Mathf.Min(LevelCountMax[i], remaining);
            if (countForLevel == 0)
                break;
            remaining -= countForLevel;

            // Integer division, so uneven counts leave a gap: 7 orbs are spaced 51° apart.
            float alpha = 360 / countForLevel;
            for (int j = 0; j < countForLevel; j++, index++)
            {
                SetPosition(souls[index], currentAlpha + alpha * j + AlphaChangePerLevel * i, Radius[i], Height[i], transform.position);
            }
        }
    }

    void SetPosition(SoulAI soul, float alpha, float radius, float height, Vector3 center)
    {
        // Rotates the x axis by alpha around y, scales it by radius, and lifts the orb by height
        // above the centre.
        soul.transform.position = center + Quaternion.Euler(0, alpha, 0) * Vector3.right * radius + new Vector3(0, height, 0);
    }
    /// <summary>
    /// Removes and returns the first orb, then redraws one soul less than the count drawn (more than
    /// 40 souls still show 40 orbs).
    /// </summary>
    public SoulAI GetFreeSoul(UnitBase bas)
    {
        SoulAI soul = null;
        if (souls.Count > 0)
        {
            soul = souls[0];
            souls.Remove(soul);
        }
        UpdateSoul(Mathf.Max(SoulCount - 1, 0));
        return soul;
    }
    /// <summary>
    /// Updates the label first. Setting SoulCount then rebuilds the orbs.
    /// </summary>
    public void UpdateSoul(int soul)
    {
        text.text = soul + string.Empty;
        SoulCount = soul;
    }
}
