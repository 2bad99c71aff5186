using UnityEngine;

/// <summary>
/// Runs its logic once every few frames instead of every frame: a subclass overrides
/// UpdateLogic, any other script can add a FrameSkipper and hang its logic on updateLogic.
/// </summary>
public class FrameSkipper : MonoBehaviour
{
	public int framesToSkip = 10;
	public System.Action updateLogic;
	private int skippedFrames;

	protected virtual void UpdateLogic()
	{
		if (updateLogic != null)
		{
			updateLogic();
		}
	}

	void Update()
	{
		if (skippedFrames < framesToSkip)
		{
			skippedFrames++;
			return;
		}
		skippedFrames = 0;
		UpdateLogic();
	}
}
