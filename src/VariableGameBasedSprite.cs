using UnityEngine;

/// <summary>
/// A sprite that shows one of the game's currency icons; the art comes from the game's own atlas.
/// </summary>
public class VariableGameBasedSprite : MonoBehaviour
{
	public enum VariableSpriteType
	{
		credits,
		keys,
		powerups,
		eggs
	}

	[SerializeField] private UISprite sprite;

	/// <summary>
	/// The sprite is named after the icon and the size, e.g. "keys_1".
	/// </summary>
	public void ChangeSprite(VariableSpriteType type, int size)
	{
		sprite.spriteName = type + "_" + size;
	}
}
