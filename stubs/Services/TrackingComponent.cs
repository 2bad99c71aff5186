// Stand-in for the analytics game component (no analytics service here): holds the Amplitude tracker, which logs like App.Tracker.
public class TrackingComponent : AppComponent
{
	public Tracker Amplitude = new Tracker();

	public TrackingComponent(string gameName, string gameObjectName)
		: base(gameName, gameObjectName)
	{
	}
}
