using UnityEngine;

/// <summary>
/// The in-game out-of-credits popup. Its store button opens the store on the credits tab, marked as
/// opened for being out of credits; its close button ends the out-of-credits flow.
/// </summary>
public class OutOfCreditsMessage : MonoBehaviour
{
	[SerializeField] private UIButton storeButton;
	[SerializeField] private UIButton closeButton;

	private void Awake()
	{
		UIEventListener.Get(storeButton.gameObject).onClick += OnStoreClicked;
		UIEventListener.Get(closeButton.gameObject).onClick += OnCloseClicked;
	}

	private void OnStoreClicked(GameObject sender)
	{
		// StoreClosedContextHandler and OOCFlow act on the store closing afterwards.
		if (StoreClosedContextHandler.Instance != null)
		{
			StoreClosedContextHandler.Instance.Context = StoreOpenedContext.OUT_OF_CREDITS;
		}
		NGUITools.SetActive(gameObject, false);
		MonoSingleton<StoreController>.Instance.ShowBuyWindow(Consumable.credits);
	}

	private void OnCloseClicked(GameObject sender)
	{
		// Without a store visit OOCFlow would wait for a store close that never comes.
		if (OOCFlow.Instance != null)
		{
			OOCFlow.Instance.CancelFlow();
		}
		NGUITools.SetActive(gameObject, false);
	}
}
