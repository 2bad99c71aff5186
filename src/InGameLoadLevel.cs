using UnityEngine;

/// <summary>
/// A machine's logo that opens that machine when clicked.
/// </summary>
public class InGameLoadLevel : MonoBehaviour
{
	public UISprite logoSprite;

	private string levelName;

	public void SetLevel(string levelName)
	{
		this.levelName = levelName;
		logoSprite.spriteName = levelName;
	}

	void OnClick()
	{
		LevelManager.Instance.SetCurrentLevel(levelName);
		LevelManager.Instance.StartTransitionToLevel();
	}
}
