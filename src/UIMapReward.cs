using UnityEngine;

/// <summary>
/// The map's level-up reward window; it pictures the place of the map page reached.
/// </summary>
public class UIMapReward : MonoBehaviour
{
	public UISprite locationSprite;
}
