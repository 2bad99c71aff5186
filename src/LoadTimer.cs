using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Times named loading steps: StopTimer logs how long the step took since its StartTimer, when
/// StartTimer asked for the log.
/// </summary>
public class LoadTimer : MonoSingletonSelfGenerating<LoadTimer>
{
	private readonly Dictionary<string, float> startTimes = new Dictionary<string, float>();
	private readonly List<string> logged = new List<string>();

	public void StartTimer(string timerName, bool logResult)
	{
		startTimes[timerName] = Time.realtimeSinceStartup;
		logged.Remove(timerName);
		if (logResult)
		{
			logged.Add(timerName);
		}
	}

	public void StopTimer(string timerName)
	{
		float start;
		if (!startTimes.TryGetValue(timerName, out start))
		{
			return;
		}
		startTimes.Remove(timerName);
		if (logged.Remove(timerName))
		{
			Debug.Log("LoadTimer: " + timerName + " took " + (Time.realtimeSinceStartup - start).ToString("0.000") + " s");
		}
	}
}
