using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// One playable level (machine) of the game: its machine type, price and unlock level, its lobby
/// state (release and expiry dates, download), its look and sounds. Each level is a view in
/// Resources (LevelDefinitions/&lt;game&gt;/&lt;level&gt;) that the LevelManager view lists in its
/// levels. Whether the level is enabled is the component's enabled state.
/// </summary>
public class LevelDefinition : MonoBehaviour
{
	public string levelName;
	public SlotMachine.MachineType machineType;
	public int unlockLevel = 1;
	/// <summary>
	/// The machine price: every bet of the economy's bet list is multiplied by it.
	/// </summary>
	public float price = 1;
	public bool hasPowerSpins;
	public bool highRollerEnabled;

	public bool progressiveJackPot;
	public int jackpotSeed;

	public ReelsManager.SpinStyle spinStyle = ReelsManager.SpinStyle.Staggered;
	public LevelManager.MiniGame miniGame = LevelManager.MiniGame.None;
	public int symbolResolution = 256;
	public UIAtlas symbolsAtlas;
	public string backgroundSetName;
	public MachineSoundSet soundSet;

	public Color reelsBG = Color.black;
	public Color background = Color.black;
	public Color buttons = Color.white;
	public Color machineLevelColor = Color.white;
	/// <summary>
	/// Glow colours of special symbols ("bo", "wi", "sc", "jp") that differ from the defaults;
	/// specialSymbolColors[i] is the colour of specialSymbols[i].
	/// </summary>
	public string[] specialSymbols = new string[0];
	public Color[] specialSymbolColors = new Color[0];

	public Texture gameLogo;
	public bool showInLobby = true;
	/// <summary>
	/// The oldest client version that can play the level; empty for any.
	/// </summary>
	public string minClientVersion = string.Empty;
	public bool downloadOnly;
	public int bundleVersion;

	public bool isTimedRelease;
	public string releaseDate = string.Empty;
	public bool isLimitedTime;
	public string expirationDate = string.Empty;
	[NonSerialized]
	public DateTime releaseDateTime = DateTime.MinValue;
	[NonSerialized]
	public DateTime expirationDateTime = DateTime.MaxValue;

	/// <summary>
	/// The level's progressive jackpot, from the jackpot table; a progressive level enters its
	/// jackpot there on the first look, starting from the level's jackpot seed.
	/// </summary>
	public ProgressiveJackpot jackpot
	{
		get
		{
			if (progressiveJackPot && JackPots.GetJackpotFromLevelName(levelName) == null)
			{
				ProgressiveJackpot created = new ProgressiveJackpot(jackpotSeed);
				created.DataReady();
				JackPots.ModifyAdd(levelName, created);
			}
			return JackPots.GetJackpotFromLevelName(levelName);
		}
	}

	/// <summary>
	/// Released and not expired.
	/// </summary>
	public bool IsAvailableRightNow
	{
		get { return !LevelManager.isMachineComingsoon(this) && !LevelManager.isMachineExpired(this); }
	}

	public bool isVersionOK
	{
		get { return minClientVersion == string.Empty || new Version(DeviceIdPlugin.GetClientVersion()) >= new Version(minClientVersion); }
	}

	/// <summary>
	/// Reads the release and expiration dates from their text.
	/// </summary>
	public void SetupTimeDate()
	{
		if (releaseDate != string.Empty)
		{
			releaseDateTime = DateTime.Parse(releaseDate, CultureInfo.InvariantCulture);
		}
		if (expirationDate != string.Empty)
		{
			expirationDateTime = DateTime.Parse(expirationDate, CultureInfo.InvariantCulture);
		}
	}

	public Color GetSpecialSymbolColor(string symbol, Color defaultColor)
	{
		int index = Array.IndexOf(specialSymbols, symbol);
		return index >= 0 ? specialSymbolColors[index] : defaultColor;
	}
}
