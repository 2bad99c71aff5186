using UnityEngine;

/// <summary>
/// Debug readout of the backend: once activated, logs the server address, whether the first
/// server answer came, and the player's ids.
/// </summary>
public class DebugBackend : MonoBehaviour
{
	public bool activate;

	void Update()
	{
		if (!activate)
		{
			return;
		}
		activate = false;
		Debug.Log("Backend: server " + App.Config.GetServerURL() + ", first answer " + (App.initialServerCallDone ? "received" : "pending")
			+ ", player id " + App.Player.id + ", uuid " + App.Player.uuid);
	}
}
