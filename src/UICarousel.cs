using UnityEngine;

/// <summary>
/// The spring settings of the lobby's carousel, which turns on its hinge joint; the debug panel
/// reads and tunes them.
/// </summary>
[RequireComponent(typeof(HingeJoint))]
public class UICarousel : MonoBehaviour
{
	public float springCutOffVelocity = 1f;
	public float springSnapAtVelocity = 0.5f;
	public float springSnapVelocity = 2f;
	public float nonDragSpringStrength = 10f;
}
