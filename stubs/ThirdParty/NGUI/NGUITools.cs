// A working replacement of NGUI's NGUITools written for this project.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>NGUI's helpers for objects: active state, children, destroying, layers and the sound volume.</summary>
public static class NGUITools
{
    /// <summary>The volume of NGUI's sounds (0..1), kept in PlayerPrefs "Sound" as NGUI keeps it.</summary>
    public static float soundVolume
    {
        get { return PlayerPrefs.GetFloat("Sound", 1f); }
        set { PlayerPrefs.SetFloat("Sound", value); }
    }

    /// <summary>
    /// Sets the active state of the object, as NGUI 2 does on Unity 4's nested active state:
    /// turning off turns off the object only; turning on turns on the object and, only when every
    /// child is off, each child the same way (children hidden on their own stay hidden otherwise).
    /// </summary>
    public static void SetActive(GameObject go, bool state)
    {
        if (go == null)
        {
            return;
        }
        go.SetActive(state);
        if (state && !go.transform.Cast<Transform>().Any(child => child.gameObject.activeSelf))
        {
            foreach (Transform child in go.transform)
            {
                SetActive(child.gameObject, true);
            }
        }
    }

    /// <summary>Sets the active state of the object itself only.</summary>
    public static void SetActiveSelf(GameObject go, bool state)
    {
        go.SetActive(state);
    }

    /// <summary>Sets the active state of every child's subtree; the object itself stays as it is.</summary>
    public static void SetActiveChildren(GameObject go, bool state)
    {
        foreach (Transform child in go.transform)
        {
            SetActive(child.gameObject, state);
        }
    }

    /// <summary>A new empty object under the parent, at the parent's origin, on the parent's layer.</summary>
    public static GameObject AddChild(GameObject parent)
    {
        GameObject go = new GameObject();
        if (parent != null)
        {
            Attach(go, parent);
        }
        return go;
    }

    /// <summary>A copy of the prefab under the parent, at the parent's origin, on the parent's layer.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        if (prefab == null)
        {
            throw new ArgumentException("The Object you want to instantiate is null.");
        }
        GameObject go = (GameObject)Object.Instantiate(prefab);
        if (parent != null)
        {
            Attach(go, parent);
        }
        return go;
    }

    private static void Attach(GameObject go, GameObject parent)
    {
        Transform t = go.transform;
        t.SetParent(parent.transform, false);
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
    }

    /// <summary>
    /// Destroys at the end of the frame. A GameObject (or a Transform's GameObject) leaves its
    /// parent at once, so the parent no longer counts it; any other component is destroyed alone.
    /// </summary>
    public static void Destroy(Object obj)
    {
        if (obj == null)
        {
            return;
        }
        Transform t = obj as Transform;
        GameObject go = t != null ? t.gameObject : obj as GameObject;
        if (go != null)
        {
            go.transform.parent = null;
            Object.Destroy(go);
        }
        else
        {
            Object.Destroy(obj);
        }
    }

    /// <summary>The names from the root down to the object, separated by '/': "a/b/c".</summary>
    public static string GetHierarchy(GameObject obj)
    {
        if (obj == null)
        {
            return "";
        }
        string path = obj.name;
        for (Transform t = obj.transform.parent; t != null; t = t.parent)
        {
            path = t.name + "/" + path;
        }
        return path;
    }

    /// <summary>Puts the object and everything under it on the layer.</summary>
    public static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        foreach (Transform child in go.transform)
        {
            SetLayer(child.gameObject, layer);
        }
    }

    /// <summary>The first T on the object or one of its parents, whether active or not.</summary>
    internal static T FindInParents<T>(GameObject go) where T : Component
    {
        for (Transform t = go == null ? null : go.transform; t != null; t = t.parent)
        {
            T found = t.GetComponent<T>();
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>
    /// The rectangle covered by the widgets under content (inactive branches left out), in the
    /// space of relativeTo and measured from content's position there. False when there is none.
    /// </summary>
    internal static bool CalculateRelativeBounds(Transform relativeTo, Transform content, out Vector3 min, out Vector3 max)
    {
        min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
        max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
        List<UIWidget> widgets = new List<UIWidget>();
        CollectWidgets(content, widgets);
        if (widgets.Count == 0)
        {
            min = max = Vector3.zero;
            return false;
        }
        Vector3 origin = relativeTo.InverseTransformPoint(content.position);
        foreach (UIWidget w in widgets)
        {
            for (int corner = 0; corner < 4; corner++)
            {
                Vector3 world = w.transform.TransformPoint(w.LocalPoint(corner % 2, corner / 2));
                Vector3 p = relativeTo.InverseTransformPoint(world) - origin;
                min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
                max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
            }
        }
        return true;
    }

    private static void CollectWidgets(Transform t, List<UIWidget> widgets)
    {
        foreach (UIWidget w in t.GetComponents<UIWidget>())
        {
            if (w.enabled)
            {
                widgets.Add(w);
            }
        }
        foreach (Transform child in t)
        {
            if (child.gameObject.activeSelf)
            {
                CollectWidgets(child, widgets);
            }
        }
    }
}
