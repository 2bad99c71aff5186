using UnityEngine;

/// <summary>
/// Base of the components whose object survives scene changes. Only a root object is kept, so a
/// child must be detached before the level loads.
/// </summary>
public class PersistentGameObject : MonoBehaviour
{
	protected void OnEnable()
	{
		DontDestroyOnLoad(gameObject);
	}
}
