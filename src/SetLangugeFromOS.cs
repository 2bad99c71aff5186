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
		// The language's own name, as the language TextAssets are named: "English" for en-US.
		CultureInfo culture = CultureInfo.CurrentUICulture;
		string osLanguage = (culture.IsNeutralCulture ? culture : culture.Parent).EnglishName;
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
