/*
 * Holds a completed-goals label and a collected flag; both lifecycle methods are empty.
 */
using UnityEngine;

public class DailyGoals : MonoBehaviour
{
	public UILabel goalsCompletedLabel;

	public bool collected = false;

	private void Start()
	{
	}

	private void Awake()
	{
	}
}
