// Stand-in for the deep link game component (no device or link service here): a game component that does nothing.
public class DeeplinkComponent : AppComponent
{
	public DeeplinkComponent(string gameName, string gameObjectName)
		: base(gameName, gameObjectName)
	{
	}
}
