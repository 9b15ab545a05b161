// Stand-in for NGUI's NGUITools: adding UI children, bringing UI to the front and layer helpers.
using System;
using System.Linq;
using StandIn;
using UnityEngine;

public static class NGUITools
{
    // A copy of the prefab under parent, at the parent's origin with no rotation and scale 1, on the
    // parent's layer.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = UnityEngine.Object.Instantiate(prefab, parent.transform);
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        go.layer = parent.layer;
        return go;
    }

    // Raises the panels under go (or, with none, its widgets) above all other panels (widgets).
    public static void BringForward(GameObject go)
    {
        UIPanel[] panels = go.GetComponentsInChildren<UIPanel>(true);
        if (panels.Length > 0)
            Raise(panels, p => p.depth, (p, d) => p.depth = d);
        else
            Raise(go.GetComponentsInChildren<UIWidget>(true), w => w.depth, (w, d) => w.depth = d);
    }

    static void Raise<T>(T[] mine, Func<T, int> get, Action<T, int> set) where T : Component
    {
        int[] others = Engine.AllObjects().SelectMany(o => o.GetComponents<T>()).Where(c => !mine.Contains(c)).Select(get).ToArray();
        if (mine.Length == 0 || others.Length == 0)
            return;
        int shift = others.Max() + 1 - mine.Min(get);
        if (shift > 0)
            foreach (T c in mine)
                set(c, get(c) + shift);
    }

    // The first camera that draws the layer.
    public static Camera FindCameraForLayer(int layer)
    {
        foreach (Camera c in Camera.allCameras)
            if ((c.cullingMask & (1 << layer)) != 0)
                return c;
        return null;
    }

    // Puts every object below t (not t itself) on the layer.
    public static void SetChildLayer(Transform t, int layer)
    {
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            child.gameObject.layer = layer;
            SetChildLayer(child, layer);
        }
    }
}
