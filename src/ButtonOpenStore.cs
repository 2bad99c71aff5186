using UnityEngine;

/// <summary>
/// Opens the store on its credits tab on click.
/// </summary>
public class ButtonOpenStore : MonoBehaviour
{
	private void OnClick()
	{
		MonoSingleton<StoreController>.Instance.ShowBuyWindow(Consumable.credits);
	}
}
