using System.Collections;
using System.Collections.Generic;
using pririto.storage;
using pririto.storage.utils;
using UnityEngine;

/// <summary>
/// Knows at which player level each feature of the game unlocks, from the feature table shipped
/// at the config's ResourcesDataPath/features; a feature missing from the table is one the game
/// does not have. After each level up and server sync it tells the FeatureCreepers to check their
/// lock again.
/// </summary>
public class FeatureLocker : MonoSingletonSelfGenerating<FeatureLocker>
{
	[System.Serializable]
	public class LockedFeature
	{
		public string name;
		public int unlockLevel;
		public bool purchaseRequired;
		public bool launchOptions;
	}

	/// <summary>A feature to open as soon as its FeatureCreeper starts; empty for none.</summary>
	public static string featureToLaunch = string.Empty;
	public static event System.Action<bool> CheckFeatureCreepers;
	public static event System.Action<string> LaunchFeatureCreepers;

	public List<FeatureCreeper> RegisteredLaunchCreeps = new List<FeatureCreeper>();
	private List<LockedFeature> features;

	public int PlayerLevel
	{
		get
		{
			return App.Player.level;
		}
	}

	public static bool PlayerIsPurchaser
	{
		get
		{
			return App.Player.TotalPurchase > 0;
		}
	}

	/// <summary>
	/// Whether the player has reached the feature's level (and bought, where the feature needs a
	/// purchaser). A level given by the caller stands for the table's level.
	/// </summary>
	public static bool IsFeatureUnlocked(string featureName, int unlockLevel = 0)
	{
		LockedFeature feature = Instance.GetFeatureFromName(featureName);
		if (feature != null && feature.purchaseRequired && !PlayerIsPurchaser)
		{
			return false;
		}
		int level = unlockLevel > 0 ? unlockLevel : (feature != null ? feature.unlockLevel : 0);
		return Instance.PlayerLevel >= level;
	}

	public LockedFeature GetFeatureFromName(string featureName)
	{
		if (features == null)
		{
			LoadFeatures();
		}
		return features.Find(f => f.name == featureName);
	}

	public bool HasFeature(string featureName)
	{
		return GetFeatureFromName(featureName) != null;
	}

	public int getFeatureLevel(string featureName)
	{
		LockedFeature feature = GetFeatureFromName(featureName);
		return feature == null ? 0 : feature.unlockLevel;
	}

	/// <summary>Leaves the machine for the scene it was entered from.</summary>
	public void BackToMainMenu()
	{
		SLCWrapper.LoadLevel(Game.lastSceneLoaded);
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		NotificationCenter.DefaultCenter.AddObserver(this, "OnLevelUp");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnDataReady");
	}

	private void OnLevelUp()
	{
		CheckCreepers();
	}

	private void OnDataReady()
	{
		CheckCreepers();
	}

	private void CheckCreepers()
	{
		if (CheckFeatureCreepers != null)
		{
			CheckFeatureCreepers(false);
		}
	}

	private void LoadFeatures()
	{
		features = new List<LockedFeature>();
		IDictionary table = new DataStoring().LoadFromResources(App.Config.ResourcesDataPath + "/features");
		foreach (object entry in (IList)table["features"])
		{
			JsonDictionary feature = new JsonDictionary((IDictionary)entry);
			features.Add(new LockedFeature
			{
				name = feature.getString("name", string.Empty),
				unlockLevel = feature.getInt("unlockLevel", 0),
				purchaseRequired = feature.getBool("purchaseRequired"),
				launchOptions = feature.getBool("launchOptions")
			});
		}
	}
}
