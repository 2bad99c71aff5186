using UnityEngine;

/// <summary>
/// Loads the game's assets by their Resources path. The extension is the asset's file type,
/// named in the warning when nothing is found.
/// </summary>
public static class SlotsResources
{
	public static T Load<T>(string path, string extension, bool warnIfMissing) where T : Object
	{
		T asset = Resources.Load(path, typeof(T)) as T;
		if (asset == null && warnIfMissing)
		{
			Debug.LogWarning("SlotsResources: no " + typeof(T).Name + " at Resources/" + path + extension);
		}
		return asset;
	}
}
