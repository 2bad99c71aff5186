// Stand-in for the slots game's analytics component (no analytics service here): the plain TrackingComponent.
public class SlotsTrackingComponent : TrackingComponent
{
	public SlotsTrackingComponent(string gameName, string gameObjectName)
		: base(gameName, gameObjectName)
	{
	}
}
