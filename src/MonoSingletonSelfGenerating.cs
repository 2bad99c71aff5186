using UnityEngine;

/// <summary>
/// A singleton like MonoSingleton that is never missing: when the scene has none, an object
/// named after the type is created with it.
/// </summary>
public class MonoSingletonSelfGenerating<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _Instance;
	public static T Instance
	{
		get
		{
			if (null == (UnityEngine.Object)_Instance)
			{
				_Instance = FindObjectOfType<T>();
			}
			if (null == (UnityEngine.Object)_Instance)
			{
				_Instance = new GameObject(typeof(T).Name).AddComponent<T>();
			}
			return _Instance;
		}
	}
}
