using UnityEngine;
using System;
using System.Collections.Generic;

public static class UIButtonLogManager {

	/// <summary>
	/// Holds buttons that woke before Init supplied a tracker; Init replays them all.
	/// </summary>
	private static List<UIButtonLog> _preRegistrationButtons = new List<UIButtonLog>();
	private static Tracker _tracker = null;
	private const string EVENT_PREFIX = "UIButtonLog_";

	public static void Init(Tracker tracker) {
		_tracker = tracker;
		// The list is not cleared, so calling Init again registers every early button again.
		foreach(UIButtonLog button in _preRegistrationButtons) {
			// A button destroyed before Init has nothing left to register.
			if (button != null) RegisterEvent(button);
		}
	}

	public static void Register(UIButtonLog button) {
		if (_tracker == null) {
			// Contains check keeps a button that wakes twice from being replayed twice.
			if (!_preRegistrationButtons.Contains(button)) _preRegistrationButtons.Add(button);
		} else {
			RegisterEvent(button);
		}
	}

	private static void RegisterEvent(UIButtonLog button) {
		// The event name is the prefix plus the GameObject name, so two buttons sharing a name
		// share one event.
		_tracker.AddEvent(UIButtonLogManager.EVENT_PREFIX + button.gameObject.name);
	}

	public static void TrackPress(UIButtonLog button) {
		Dictionary<string, object> data = new Dictionary<string, object>();

		if (button != null) data.Add("Enabled", button.isEnabled);
		else return; 
 
		// This button has a UILabel on it
		if (button.GetComponent<UILabel>() != null) data.Add("Label", button.GetComponent<UILabel>().text);
		// This button has a UILabel in one of it's child objects
		else if (button.GetComponentInChildren<UILabel>() != null)  data.Add("Label", button.GetComponentInChildren<UILabel>().text); 

		// Build Data Parameters string
		string paramString = string.Empty;
		foreach (KeyValuePair<string, object> dataRow in data) {
			paramString += dataRow.Key + ": " + dataRow.Value + ", ";
		}
		// Data always holds at least "Enabled" here, so the string is never shorter than the two
		// characters removed.
		paramString = paramString.Substring(0, paramString.Length - 2); // Chop off end comma and trailing space

		// Game may not be initialized yet
		if (App.Tracker != null) App.Tracker.track(UIButtonLogManager.EVENT_PREFIX + button.gameObject.name, data, false);
	}
}
