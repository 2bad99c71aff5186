using System;
using UnityEngine;

/// <summary>
/// Instances out the store prefab to persist
/// the store between scene loads in order to eliminate
/// the initial startup time.
/// </summary>
public class StoreRoot : MonoBehaviour {

	private ResourceRequest request;
	private DateTime start_time;
	private bool initialized = false;
	private bool loaded = false;

	private static StoreRoot _instance;


	/// <summary>
	/// If no instance exists, one is created on a new object. Awake then keeps that object across
	/// scene loads.
	/// </summary>
	public static StoreRoot Instance {
		get {
			if (_instance == null) {
				GameObject go = new GameObject("StoreInstancer (self-instantiated)");
				_instance = go.AddComponent<StoreRoot>();
			}
			return _instance;
		}
	}

	void Awake () {
		DontDestroyOnLoad(this.gameObject);
		// The first StoreRoot loads the store. Another, from a scene loaded again, stays idle.
		if (_instance == null) {
			_instance = this;
		} else if (_instance != this) {
			loaded = true;
			enabled = false;
		}
	}
	
	void Start () {
		if (loaded) {
			return;
		}
		start_time = DateTime.UtcNow;

        request = Resources.LoadAsync("prefabs/StoreRoot");
    }
	
	void Update () {
		// Update only runs after Start has set the request. The flag makes sure the prefab is
		// instantiated just once.
		if (!request.isDone || initialized) {
			return;
		}
		initialized = true;
		GameObject store = Instantiate(request.asset) as GameObject;
		store.name = "Store (instanced)";
		DontDestroyOnLoad(store);

		// Disabled once the store exists, since there is nothing left to poll.
		enabled = false;
		loaded = true;
	}
}
