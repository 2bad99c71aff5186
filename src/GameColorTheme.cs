using UnityEngine;

/// <summary>
/// The running game's theme: the atlases of the players' avatars and of the machine logos.
/// </summary>
public class GameColorTheme : MonoSingleton<GameColorTheme>
{
	public UIAtlas avatarsAtlas;
	public UIAtlas gameLogos;

	public static GameColorTheme currentGameColorTheme
	{
		get { return Instance; }
	}
}
