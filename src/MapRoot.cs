/*
 * Persistent singleton that loads the game's map prefab in Start, then polls in Update until the
 * load returns an object. It spawns the prefab once, keeps it across scene loads and hands its
 * MapManager to MapHandler.
 */
using System;
using UnityEngine;

public class MapRoot : MonoBehaviour {
	
	public GameObject uiMapRoot {get; set;}

	#region Self-Instantiation
	private static MapRoot _instance = null;
	public static MapRoot Instance 
	{
		get
		{
			if (_instance == null)
			{
				// First access builds a host object and adds this component, so its Awake and
				// Start run as they would for any component.
				GameObject go = new GameObject("MapRoot (self-instantiated)");
				_instance = go.AddComponent<MapRoot>();
			}

			return _instance;
		}
	}
	#endregion
	
	// Don't destroy map.
	private void Awake()
	{
		DontDestroyOnLoad(this.gameObject);
	}
	
	private ResourceRequest request;
	private DateTime start_time;	
	private bool initialized;
	private bool loaded = false;
	
	//load the local resources
	private GameObject prefabToUse;
	
	//Load the prefab, then instantiate it once loaded
	private void Start()
	{
		if (loaded)
		{
			enabled = false;
			return;
		}
		
		start_time = DateTime.UtcNow;
			
		prefabToUse = SlotsResources.Load<GameObject>("UIMapRoot_" + App.Config.gamePathName, ".prefab", true);
	}
	
	//spawn into the scene
	private void Update()
	{
		// Polled each frame until the prefab is available; the initialized flag and disabling the
		// component keep the spawn to once.
		if (prefabToUse && !initialized)
		{
			initialized = true;	
			loaded = true;
			
			GameObject go = Instantiate(prefabToUse) as GameObject;
			
			//rename
			switch (SlotsApp.getGame())
            {
                case SlotsApp.GameNames.PharaohsPlunder:
                    go.name = "Map_PharaohsPlunder (Self-Instantiated)";
                    break;
				default:
					go.name = "MapFairtale (instanciada)";
					break;
            }
			
			DontDestroyOnLoad(go);
			
			// Elapsed milliseconds divided by 1000 give seconds, e.g. 1500 ms logs 1.5.
			Debug.Log(string.Format("MapRoot :: Loaded in {0}", (DateTime.UtcNow - start_time).TotalMilliseconds/1000.0f));
			enabled = false;
			uiMapRoot = go;
			MapHandler.Instance.mapManager = go.GetComponent<MapManager>();
		}					
	}
}
