/*
 * In Awake, swaps this sprite's name when the current level name matches an override, ignoring
 * case.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class ChangeSpriteByLevelName : MonoBehaviour
{
	[System.Serializable]
	public class SpriteNameOverrideDef
	{
		public string levelName = "LevelName";
		public string spriteName = "sprite_alternate";
	}
	
	public SpriteNameOverrideDef[] spriteNameOverrides;
	
	private UISprite sprite;
	public void Awake()
	{
		sprite = gameObject.GetComponent<UISprite>();
		
		foreach(SpriteNameOverrideDef def in spriteNameOverrides)
		{
			if (def.levelName.ToLower() == LevelManager.currentLevelName.ToLower())
			{
				// There is no break, so if several overrides match, the last one listed wins.
				sprite.spriteName = def.spriteName;
			}
		}
	}
}
