using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Debug audit of the player's tracked stats: once activated, logs each stat and its value.
/// </summary>
public class AuditTracker : MonoBehaviour
{
	public bool activate;

	void Update()
	{
		if (!activate)
		{
			return;
		}
		activate = false;
		foreach (KeyValuePair<string, decimal> stat in App.Player.PLAYER_STATS)
		{
			Debug.Log("Audit: " + stat.Key + " = " + stat.Value);
		}
	}
}
