// Stand-in for the Facebook game component (no Facebook here): a game component that does nothing.
public class FacebookComponent : AppComponent
{
	public FacebookComponent(string gameName, string gameObjectName)
		: base(gameName, gameObjectName)
	{
	}
}
