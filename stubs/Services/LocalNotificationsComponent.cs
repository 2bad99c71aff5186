// Stand-in for the push notifications game component (no device here): a game component that does nothing.
public class LocalNotificationsComponent : AppComponent
{
	public LocalNotificationsComponent(string gameName, string gameObjectName)
		: base(gameName, gameObjectName)
	{
	}
}
