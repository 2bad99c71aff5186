// Stand-in for the native leaderboards game component (no game center or leaderboard service here): a game component that does nothing.
public class SlotsNativeLeaderboardsComponent : AppComponent
{
	public SlotsNativeLeaderboardsComponent(string gameName, string gameObjectName)
		: base(gameName, gameObjectName)
	{
	}
}
