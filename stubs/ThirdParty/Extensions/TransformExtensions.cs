// Working replacement of an outside library's Transform extension methods, written for this project.
using UnityEngine;

/// <summary>In the global namespace, so files with only `using UnityEngine;` reach them.</summary>
public static class TransformExtensions
{
    /// <summary>The component of that type on the transform's object, added first when it has none.</summary>
    public static T GetOrAddComponent<T>(this Transform transform) where T : Component
    {
        T component = transform.GetComponent<T>();
        if (component == null)
        {
            component = transform.gameObject.AddComponent<T>();
        }
        return component;
    }

    /// <summary>Destroys every child object of the transform (at the end of the frame, as Destroy does).</summary>
    public static void DestroyChildren(this Transform transform)
    {
        foreach (Transform child in transform)
        {
            Object.Destroy(child.gameObject);
        }
    }
}
