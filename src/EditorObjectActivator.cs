/*
 * Keeps this GameObject active in debug builds and the editor, and turns it off in release builds.
 */
using UnityEngine;

public class EditorObjectActivator : MonoBehaviour
{
    private void Awake()
    {
        if (Debug.isDebugBuild)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
