// Stand-in for the analytics service (no analytics service here): every event and property is written to the log with Debug.Log.
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class Tracker
{
	public void track(string eventName)
	{
		Debug.Log("Tracker: track " + eventName);
	}

	public void track(string eventName, Dictionary<string, object> properties)
	{
		Debug.Log("Tracker: track " + eventName + " " + Json.Serialize(properties));
	}

	public void track(string eventName, Dictionary<string, object> properties, bool timed)
	{
		Debug.Log("Tracker: track " + eventName + " " + Json.Serialize(properties) + " timed=" + timed);
	}

	public void track(string eventName, string property, object value)
	{
		Debug.Log("Tracker: track " + eventName + " " + property + "=" + value);
	}

	public void superProperty(string property, string value)
	{
		Debug.Log("Tracker: super property " + property + "=" + value);
	}

	public void peopleProperty(string property, string value)
	{
		Debug.Log("Tracker: people property " + property + "=" + value);
	}

	public void AddEvent(string eventName)
	{
		Debug.Log("Tracker: event registered " + eventName);
	}
}
