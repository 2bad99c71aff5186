// Stand-in for the app update prompt (no app store or server here): a game component that does nothing.
public class UpdatePromptComponent : AppComponent
{
	public UpdatePromptComponent(string gameName, string gameObjectName)
		: base(gameName, gameObjectName)
	{
	}
}
