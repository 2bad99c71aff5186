using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using pririto.storage;

/// <summary>
/// The app container's behaviour. On waking it reads the settings, creates the game components
/// that the game lists with the game's arguments, registers the game's data paths with the
/// storage and loads or creates the player; on starting it initializes the components that need
/// the main thread, starts the game and requests a data flush, whose answer is the first sync.
/// Each server answer updates the player and then calls OnServerUpdatedData.
/// </summary>
public class App : MonoBehaviour
{
	/// <summary>The reward names a purchase can carry.</summary>
	public static class Rewards
	{
		public const string CREDITS = "credits";
	}

	public static Player Player;
	public static Tracker Tracker;
	public static AppConfig Config;
	public static StoreConfig StoreConfig;
	public static PurchasesComponent Purchases;
	public static StorageManager Storage;
	public static ApiRequester ApiRequester;
	public static bool initialServerCallDone;
	public static bool appStarted;
	public static PathologicalGames.SpawnPool nguiPool;

	private static GameObject objectContainer;
	private static readonly List<AppComponent> components = new List<AppComponent>();

	public static GameObject ObjectContainer
	{
		get
		{
			return objectContainer;
		}
	}

	public virtual bool LogServer { get { return false; } }

	public virtual List<Type> GameComponents
	{
		get
		{
			return new List<Type>();
		}
	}

	public virtual System.Object[] GameComponentArguments
	{
		get
		{
			return new System.Object[0];
		}
	}

	public virtual Dictionary<string, Type> DataPaths
	{
		get
		{
			return new Dictionary<string, Type>();
		}
	}

	public virtual void OnServerUpdatedData()
	{
	}

	public virtual void startApp()
	{
	}

	public virtual void initCustomBackend()
	{
	}

	/// <summary>The game component of the given type, or null.</summary>
	public static new AppComponent GetComponent(Type type)
	{
		return components.Find(c => type.IsInstanceOfType(c));
	}

	public static void UpdateComponents()
	{
		foreach (AppComponent component in components.ToArray())
		{
			component.update();
		}
	}

	public static void InitialUpdateComponents()
	{
		foreach (AppComponent component in components.ToArray())
		{
			component.initialUpdate();
		}
	}

	/// <summary>A server answer: the player takes the data, then the game updates.</summary>
	public static void OnServerAnswer(IDictionary data)
	{
		if (Player != null && data != null)
		{
			Player.UpdateData(data);
		}
		if (objectContainer != null)
		{
			objectContainer.GetComponent<App>().OnServerUpdatedData();
		}
	}

	protected void Awake()
	{
		objectContainer = gameObject;
		DontDestroyOnLoad(gameObject);
		initialServerCallDone = false;
		appStarted = false;
		Config = AppConfig.Load();
		StoreConfig = StoreConfig.Load();
		Tracker = new Tracker();
		UIButtonLogManager.Init(Tracker);
		ApiRequester = new ApiRequester();
		Storage = new StorageManager();
		foreach (KeyValuePair<string, Type> path in DataPaths)
		{
			Storage.RegisterDataPath(path.Key, path.Value);
		}
		components.Clear();
		foreach (Type type in GameComponents)
		{
			components.Add((AppComponent)Activator.CreateInstance(type, GameComponentArguments));
		}
		Purchases = GetComponent(typeof(PurchasesComponent)) as PurchasesComponent;
		Player = new Player();
		Player.Initialize();
		initCustomBackend();
	}

	protected void Start()
	{
		foreach (AppComponent component in components.ToArray())
		{
			if (component.RunInMainThread)
			{
				component.initializeOnMainThread();
			}
		}
		startApp();
		ServerHandler.Instance.RequestDataFlush();
	}
}
