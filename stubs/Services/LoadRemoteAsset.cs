// Stand-in for the remote asset bundle loader (no download server here): nothing is downloaded, so no bundle is ever loaded; a download request is logged.
using UnityEngine;

public class LoadRemoteAsset
{
	private static LoadRemoteAsset instance;

	public static LoadRemoteAsset Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new LoadRemoteAsset();
			}
			return instance;
		}
	}

	public bool AssetLoaded(string bundleName)
	{
		return false;
	}

	public void DownloadBundle(string bundleName, int version)
	{
		Debug.Log("LoadRemoteAsset: " + bundleName + " version " + version + " not downloaded (no server)");
	}

	/// <summary>Null: no bundle is loaded.</summary>
	public AssetBundle GetBundle(string bundleName)
	{
		return null;
	}
}
