/*
 * Each frame, stretches a chain mesh between two points and tiles its texture to match the length.
 * It scales along local z and keeps the mesh hanging down from DefaultPos.
 */
using UnityEngine;

public class ChainScaleTest : MonoBehaviour
{

    public Renderer MyRenderer;
    public Material myMaterial;

    public float Length;

    public Transform hook;
    public Transform dulo;
   
    public float Ratio;

    public Vector3 DefaultPos;

    void Start()
    {

    }

    public float factor=0.3f;

    void Update()
    {
        // For example, with a distance of 10 and factor 0.3, Length is 3. With Ratio 2, the
        // texture scale becomes (1, 6) and the offset (0, -6). The scale z becomes 3 and the
        // position becomes DefaultPos - (0, 1.5, 0).
        Length =  Vector3.Distance(dulo.localPosition, hook.localPosition)*factor;
        if (myMaterial != null)
        {
            myMaterial.mainTextureScale = new Vector2(1, Length * Ratio);
            myMaterial.mainTextureOffset = new Vector2(0, -Length * Ratio);
        }
        transform.localScale = new Vector3(1, 1, Length);

        transform.localPosition = DefaultPos-new Vector3(0, Length/2, 0);
    }

}
