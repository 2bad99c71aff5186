/// <summary>
/// The screen layouts the UI keeps a saved arrangement for.
/// </summary>
public enum UISavedLayoutType
{
	Landscape,
	Portrait
}
