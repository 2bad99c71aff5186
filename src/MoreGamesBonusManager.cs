using pririto.plugins;

/// <summary>
/// The network bonus: the collect bonus grows by BonusPerInstalledGame for each of the publisher's
/// other games installed on the device (InstalledAppsPlugin), out of the games the server promotes
/// to the player (Player.networkPromo).
/// </summary>
public class MoreGamesBonusManager
{
	public const int BonusPerInstalledGame = 500;

	/// <summary>
	/// Set once the login bonus has been collected, with the network bonus in it.
	/// </summary>
	public static bool hasCollectLoginBonus = false;

	private static MoreGamesBonusManager instance;

	private int installedGames;
	private int networkGames;

	public static MoreGamesBonusManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new MoreGamesBonusManager();
				instance.Refresh(string.Empty);
			}
			return instance;
		}
	}

	/// <summary>
	/// Whether some promoted game is still to be installed.
	/// </summary>
	public static bool CanShowMoreGames
	{
		get
		{
			return Instance.networkGames > Instance.installedGames;
		}
	}

	/// <summary>
	/// Whether a network bonus waits in the login bonus not collected yet.
	/// </summary>
	public static bool CanCollect
	{
		get
		{
			return GetTotalBonus() > 0 && !hasCollectLoginBonus;
		}
	}

	/// <summary>
	/// Installed out of promoted games, e.g. "2/5".
	/// </summary>
	public static string GamesInstalledRatio
	{
		get
		{
			return Instance.installedGames + "/" + Instance.networkGames;
		}
	}

	public static int GetTotalBonus()
	{
		return Instance.installedGames * BonusPerInstalledGame;
	}

	/// <summary>
	/// Reads the installed and promoted games again. It has the one-string form of a native
	/// callback; the message itself is not used.
	/// </summary>
	public void Refresh(string message)
	{
		installedGames = InstalledAppsPlugin.GetNetworkAppsCount();
		networkGames = App.Player.networkPromo != null ? App.Player.networkPromo.Count : 0;
	}

	/// <summary>
	/// Opens the network bonus prompt.
	/// </summary>
	public void ShowNetworkBonus()
	{
		ConnectionlessPopupManager.EnableWindow<NetworkBonusPrompt>(Priority.Normal, true);
	}

	/// <summary>
	/// The player asked how to raise the bonus: the counts are read again and, with showPrompt, the
	/// network bonus prompt listing the ratio opens.
	/// </summary>
	public void GoIncreaseBonus(bool showPrompt)
	{
		Refresh(string.Empty);
		if (showPrompt)
		{
			ShowNetworkBonus();
		}
	}
}
