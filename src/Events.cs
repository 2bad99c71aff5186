/// <summary>
/// Names of the analytics events and properties the game tracks. Names that callers extend with
/// " " and a machine, bet or price are the start of the tracked name.
/// </summary>
public static class Events
{
	// Properties
	public const string CURRENT_CREDITS = "Current Credits";
	/// <summary>
	/// These are const, so each value is compiled into the calling code. Editing a string changes
	/// the name that gets tracked from then on, while renaming the constant changes nothing
	/// tracked.
	/// </summary>
	public const string CURRENT_LEVEL = "Current Level";
	public const string PROPERTY_FIRST_MACHINE_PLAYED = "First Machine Played";

	// Economy
	public const string CREDITS_VALUE = "Credits Value";
	/// <summary>
	/// Only the text tells these events apart, so two constants must never share a value, or their
	/// events would merge into one.
	/// </summary>
	public const string LEVELUP_CREDITS = "Level Up Credits";
	public const string BUY_BUTTON = "Buy Button";
	public const string TOURNAMENT_SPEND = "Tournament Spend";

	// Gameplay
	public const string GAMEPLAY_CHANGE_BET = "Gameplay Change Bet";
	public const string SPIN_SPEND = "Spin Spend";
	public const string SPIN_WIN = "Spin Win";
	public const string FREE_SPIN_WIN = "Free Spin Win";
	public const string LOCATION_SPIN = "Location Spin";
	public const string LOCATION_FREE_SPIN = "Location Free Spin";
	public const string LOCATION_BONUS_SPIN = "Location Bonus Spin";
	public const string LOCATION_MINIGAME = "Location Minigame";
	public const string PLAY_LANDSCAPE = "Play Landscape";
	public const string PLAY_PORTRAIT = "Play Portrait";

	// First-time user experience
	public const string GAME_INITIATED_FTUX = "FTUX Game Initiated";
	/// <summary>
	/// Every value in this group starts with "FTUX", which keeps these steps together when names
	/// are sorted.
	/// </summary>
	public const string SLOT_SELECTED_FTUX = "FTUX Slot Selected";
	public const string CHANGE_BET_FTUX = "FTUX Change Bet";
	public const string MAX_BET_FTUX = "FTUX Max Bet";
	/// <summary>
	/// Level-up steps exist only for levels 2 through 10; no name here covers level 1 or any level
	/// above 10.
	/// </summary>
	public const string LEVEL_UP_2_FTUX = "FTUX Level Up 2";
	public const string LEVEL_UP_3_FTUX = "FTUX Level Up 3";
	public const string LEVEL_UP_4_FTUX = "FTUX Level Up 4";
	public const string LEVEL_UP_5_FTUX = "FTUX Level Up 5";
	public const string LEVEL_UP_6_FTUX = "FTUX Level Up 6";
	public const string LEVEL_UP_7_FTUX = "FTUX Level Up 7";
	public const string LEVEL_UP_8_FTUX = "FTUX Level Up 8";
	public const string LEVEL_UP_9_FTUX = "FTUX Level Up 9";
	public const string LEVEL_UP_10_FTUX = "FTUX Level Up 10";
	public const string FTUX_COMPLETED = "FTUX Completed";
}
