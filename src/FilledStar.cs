using UnityEngine;

/// <summary>
/// One star of a star bar: the point a flying star heads for and the sprite shown once it is filled.
/// </summary>
public class FilledStar : MonoBehaviour
{
	public Transform flyToPoint;
	public GameObject filledSprite;

	public bool filled { get; private set; }

	public void Fill(bool state)
	{
		filled = state;
		NGUITools.SetActive(filledSprite, state);
	}
}
