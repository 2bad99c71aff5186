// Stand-in for the Google Play services game component (no Google Play services here): a game component that does nothing.
public class GooglePlayServicesComponent : AppComponent
{
	public GooglePlayServicesComponent(string gameName, string gameObjectName)
		: base(gameName, gameObjectName)
	{
	}
}
