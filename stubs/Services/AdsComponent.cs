// Stand-in for the ads game component (no ad network here): a game component that does nothing.
public class AdsComponent : AppComponent
{
	public AdsComponent(string gameName, string gameObjectName)
		: base(gameName, gameObjectName)
	{
	}
}
