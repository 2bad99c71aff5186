using System.Globalization;
using UnityEngine;

/// <summary>
/// At the start, sets the game's language to the device's when the game has that language and
/// the player has not chosen one yet.
/// </summary>
public class SetLangugeFromOS : MonoBehaviour
{
	/// <summary>Where Localization keeps the player's choice.</summary>
	private const string LANGUAGE_KEY = "Language";

	public void SetupLanguage()
	{
		if (PlayerPrefs.HasKey(LANGUAGE_KEY))
		{
			return;
		}
		// The two-letter code, as the language TextAssets are named: "en" for en-US.
		string osLanguage = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
		foreach (TextAsset language in Localization.instance.languages)
		{
			if (language != null && language.name == osLanguage)
			{
				Localization.instance.currentLanguage = osLanguage;
				return;
			}
		}
	}
}
