using UnityEngine;

/// <summary>
/// Billboard: keeps the object turned the way the battle camera looks.
/// </summary>
public class MaintainRotation : MonoBehaviour
{
    /// <summary>
    /// Set by SpawnManager when a battle starts; until then (and in scenes without it) nothing turns.
    /// </summary>
    public static Transform cameraObj;

    void LateUpdate()
    {
        if (cameraObj != null)
        {
            transform.rotation = cameraObj.rotation;
        }
    }
}
