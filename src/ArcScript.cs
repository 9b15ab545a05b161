/*
 * Draws a flickering arc with a LineRenderer. Start samples a quadratic Bézier curve whose control
 * point is the midpoint raised by height, and it sets texture tiling from the straight-line
 * distance. Update then randomises both widths, scrolls the texture and flips the end colours on
 * every frame.
 */
using System;
using UnityEngine;

public class ArcScript : MonoBehaviour
{
    [SerializeField]
    private Vector3 startPosition;

    [SerializeField]
    private Vector3 finishPosition;

    [SerializeField]
    private float height;

    [SerializeField]
    private LineRenderer lr;

    private void Start()
    {
        Vector3 v = new Vector3((startPosition.x + finishPosition.x) / 2f, (startPosition.y + finishPosition.y) / 2f + height, (startPosition.z + finishPosition.z) / 2f);
        lr.positionCount = 4;
        int index = 0;
        // t takes the values 0, 0.3, 0.6 and 0.9, which fills the four positions exactly; the step
        // to 1.2 fails the bound. The last point therefore lies at t = 0.9, just short of
        // finishPosition.
        for (float t = 0f; t <= 1.00001f; t += 0.3f)
        {
            lr.SetPosition(index, (1f - t) * (1f - t) * startPosition + 2f * t * (1f - t) * v + t * t * finishPosition);
            index++;
        }

        // The texture repeats once per 0.3 units of straight distance, so a distance of 3 gives a
        // scale of 10. The shared material changes for every renderer that uses it.
        lr.sharedMaterial.mainTextureScale = new Vector2(Vector3.Distance(startPosition, finishPosition) / 0.3f, 1f);
    }

    private void Update()
    {
        lr.endWidth = UnityEngine.Random.Range(0.1f, 0.9f);
        lr.startWidth = UnityEngine.Random.Range(0.1f, 0.9f);
        lr.sharedMaterial.mainTextureOffset -= new Vector2(Time.deltaTime * 1f, 0f);
        // The start colour alternates between red and white on each frame, and the end colour
        // between green and white.
        lr.startColor = ((lr.startColor == Color.red) ? Color.white : Color.red);
        lr.endColor = ((lr.endColor == Color.green) ? Color.white : Color.green);
    }
}
