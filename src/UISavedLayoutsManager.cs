using UnityEngine;

/// <summary>
/// Keeps which of the saved UI layouts (landscape or portrait) is in use. Switching layouts
/// raises "RaiseLayoutChanged" on its object, so the widgets that listen rearrange themselves.
/// </summary>
public class UISavedLayoutsManager : MonoSingletonSelfGenerating<UISavedLayoutsManager>
{
	public static UISavedLayoutType currentLayoutType = UISavedLayoutType.Landscape;

	public void ToggleLayouts(UISavedLayoutType layoutType)
	{
		currentLayoutType = layoutType;
		gameObject.DispatchEvent("RaiseLayoutChanged");
	}
}
