/*
 * Exposes a single inspector-assigned Transform, named as the flying-star midpoint.
 */
using UnityEngine;

public class FreeSpinFlyingStarsPanel : MonoBehaviour
{
	public Transform flyingStarMidPoint;
}
