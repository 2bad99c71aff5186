using UnityEngine;

/// <summary>
/// The timings of the reel animations: wind-up, spin, stop bounce and the tumbling drops. Each reel
/// works on its own copy.
/// </summary>
public class ReelAnimationConfiguration : MonoBehaviour
{
	[Header("Wind up")]
	public float windUpAmt = 20f;
	public float windUpTime = 0.5f;
	public GoEaseType windUpEaseType = GoEaseType.QuadOut;
	[Tooltip("Extra wind-up per reel on a staggered spin")]
	public float staggerTime = 0.1f;

	[Header("Spin")]
	public float spinSpeed = 20f;
	public float spinSpeedRandomize = 2f;
	public float spinTime = 0.5f;
	[Tooltip("Extra spin time per reel, so reels stop from left to right")]
	public float spinTimeIncrement = 0.25f;
	[Tooltip("Scales the rotation over the last 0.7 s of a spin, from 0 to 1")]
	public AnimationCurve decelerationCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0.2f));

	[Header("Stop")]
	public float stopBounceAmt = 32f;
	public float stopBounceTime = 0.3f;

	[Header("Tumble")]
	public float tumbleOutDelay = 0f;
	public float tumbleInDelay = 0.3f;
	public float tumbleBetweenIncrement = 0.05f;
	public float tumbleInTime = 0.3f;
}
