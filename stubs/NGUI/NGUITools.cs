// Stand-in for NGUI (UI library not available here): NGUITools helpers, NGUIMath widget bounds and RealTime.
using UnityEngine;

public static class NGUITools
{
    // true activates the object and everything below it; false deactivates the object.
    public static void SetActive(GameObject go, bool state)
    {
        if (go == null)
            return;
        if (state)
            Activate(go.transform);
        else
            go.SetActive(false);
    }

    private static void Activate(Transform t)
    {
        t.gameObject.SetActive(true);
        for (int i = 0; i < t.childCount; ++i)
            Activate(t.GetChild(i));
    }

    // The first live camera that draws the layer.
    public static Camera FindCameraForLayer(int layer)
    {
        Camera[] cameras = new Camera[Camera.allCamerasCount];
        Camera.GetAllCameras(cameras);
        return System.Array.Find(cameras, c => (c.cullingMask & (1 << layer)) != 0);
    }

    public static GameObject AddChild(GameObject parent)
    {
        GameObject go = new GameObject();
        Attach(parent, go);
        return go;
    }

    // A copy of the prefab under the parent, with an identity local transform and the parent's layer.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = (GameObject)Object.Instantiate(prefab);
        go.name = prefab.name;
        Attach(parent, go);
        return go;
    }

    private static void Attach(GameObject parent, GameObject go)
    {
        if (parent == null)
            return;
        Transform t = go.transform;
        t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
    }

    // The widgets below a re-parented object lay themselves out again against their anchors.
    public static void MarkParentAsChanged(GameObject go)
    {
        foreach (UIRect rect in go.GetComponentsInChildren<UIRect>(true))
            rect.UpdateAnchors();
    }

    // Adds to the depth of the panels below go when it holds a panel, else of the widgets below it.
    public static void AdjustDepth(GameObject go, int adjustment)
    {
        if (go == null)
            return;
        if (go.GetComponents<UIPanel>().Length > 0)
        {
            foreach (UIPanel p in go.GetComponentsInChildren<UIPanel>(true))
                p.depth += adjustment;
        }
        else
        {
            foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true))
                w.depth += adjustment;
        }
    }

    // Detaches a GameObject first so grids stop counting it before it goes at the end of the frame.
    public static void Destroy(Object obj)
    {
        if (obj == null)
            return;
        GameObject go = obj as GameObject;
        if (go != null)
            go.transform.parent = null;
        Object.Destroy(obj);
    }

    public static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; ++i)
            SetLayer(t.GetChild(i).gameObject, layer);
    }
}

public static class NGUIMath
{
    // World-space bounds of the active widgets at and below trans (a zero-size box at trans when there are none).
    public static Bounds CalculateAbsoluteWidgetBounds(Transform trans)
    {
        if (trans == null)
            return new Bounds(Vector3.zero, Vector3.zero);
        bool any = false;
        Bounds b = new Bounds(trans.position, Vector3.zero);
        foreach (UIWidget w in trans.GetComponentsInChildren<UIWidget>())
        {
            if (!w.enabled)
                continue;
            foreach (Vector3 c in w.worldCorners)
            {
                if (!any)
                {
                    b = new Bounds(c, Vector3.zero);
                    any = true;
                }
                else
                {
                    b.Encapsulate(c);
                }
            }
        }
        return b;
    }
}

// Unscaled time: keeps running while Time.timeScale is 0.
public static class RealTime
{
    public static float time
    {
        get { return Time.unscaledTime; }
    }

    public static float deltaTime
    {
        get { return Time.unscaledDeltaTime; }
    }
}
