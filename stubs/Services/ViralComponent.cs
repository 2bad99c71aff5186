// Stand-in for the viral invites game component (no invite service here): a game component that does nothing.
public class ViralComponent : AppComponent
{
	public ViralComponent(string gameName, string gameObjectName)
		: base(gameName, gameObjectName)
	{
	}
}
