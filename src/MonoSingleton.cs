/*
 * Lazily finds a scene object of type T, searching again once the cached one is destroyed.
 */
using UnityEngine;

public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour 
{
    private static T _Instance;
    public static T Instance
    {
        get {if(null == (UnityEngine.Object)_Instance) {_Instance = FindObjectOfType<T>();} return _Instance;}
    }
}
