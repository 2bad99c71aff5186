using UnityEngine;

/// <summary>
/// A singleton like MonoSingleton that, when the scene has none, instantiates its view from
/// Resources, at the path of the type's name. Null while there is no such view.
/// </summary>
public class MonoSingletonInstantiateFromResources<T> : MonoBehaviour where T : MonoBehaviour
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
				GameObject view = Resources.Load(typeof(T).Name) as GameObject;
				if (view != null)
				{
					_Instance = ((GameObject)Instantiate(view)).GetComponentInChildren<T>();
				}
			}
			return _Instance;
		}
	}
}
