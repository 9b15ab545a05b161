/*
 * Raises Droped, when anything has subscribed, each time an OnDrop message reaches this object.
 */
using System;
using UnityEngine;

public class DefaultDropArea : MonoBehaviour
{
    public event Action Droped;

    private void OnDrop()
    {
        Debug.LogError("dropped");
        if (Droped != null)
        {
            Droped();
        }
    }

}
