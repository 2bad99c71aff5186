/*
 * Drives the results panel's continue and respin buttons. Awake always wires the continue click,
 * but wires the respin click and the purchase observer only when timed sales are enabled. Each
 * enable repaints the buttons and offers one respin per set. Clicking respin opens the respin sale
 * window, or retries the free spins and hides this panel if that sale is already active. A
 * completed purchase with the sale active takes the same retry path, and continue clears the
 * one-respin flag.
 */
using UnityEngine;

public class FreeSpinResults : MonoBehaviour {

	public 	UILabel				spinsResultsLabel;
	public 	UIButton			continueButton;
	public 	ParticleSystem      continueEffect;
	
	[SerializeField]private UIButton	respinButton;
	

	private bool			respinedThisSet			= false;
	
	void Awake()
	{
		UIEventListener.Get(continueButton.gameObject).onClick += OnContinueClick;

		if (respinButton != null)
			NGUITools.SetActive(respinButton.gameObject, TimedSalesHandler.Instance.IsFeatureEnabled);

		if( ! TimedSalesHandler.Instance.IsFeatureEnabled ) return;

		if ( respinButton != null)
			UIEventListener.Get(respinButton.gameObject).onClick += OnRespinClick;

		NotificationCenter.DefaultCenter.AddObserver(this, "OnPurchaseCompleted");
	}

	void OnEnable()
	{
		if( ! TimedSalesHandler.Instance.IsFeatureEnabled ) return;
		Repaint();
	}
	
	private void ShowSalesWindow()
	{
		SaleWindowManager.Instance.SetSaleAndShow(SaleType.TimedSale4_Respin, false);
	}
	
	private void Repaint()
	{
		// With a respin offered, continue moves to x=120 to sit beside it; otherwise it is centred
		// at x=0, both at y=36.
		if (AbleToRespin())
		{
			NGUITools.SetActive(respinButton.gameObject, true);
			continueButton.gameObject.transform.localPosition = new Vector3(120f, 36f, 0f);
		}
		else
		{
			if (respinButton)
				NGUITools.SetActive(respinButton.gameObject, false);
			continueButton.gameObject.transform.localPosition = new Vector3(0f, 36f, 0f);
		}

		NGUITools.SetActive(continueButton.gameObject, true);
	}
	
	// This is called when the results panel is proceeded through.
	private void OnContinueClick(GameObject sender)
	{
		if(FreeSpinUI.Instance.playerCurrencyStatView)
		{
			FreeSpinUI.Instance.playerCurrencyStatView.HoldDisplayValue(false);
		}
		GameControlUI.Instance.coinStacks.ResetToDefaultPosition();

		// Clearing the flag lets the next set offer a respin again.
		respinedThisSet = false;
		continueEffect.Play();
		continueButton.isEnabled= false;
	}

	private bool AbleToRespin()
	{
		if (!respinButton)
			return false;

		// One respin for now.
		if (respinedThisSet)
			return false;	

		return true;
	}
	
	private void OnRespinClick(GameObject sender)
	{
		if( ! TimedSalesHandler.Instance.IsTimedSaleActive(SaleType.TimedSale4_Respin) )
			ShowSalesWindow();
		else
			CleanupForRespin();	
	}

	private void CleanupForRespin()
	{
		// The flag is set before the retry, so the next repaint hides the respin button.
		respinedThisSet = true;
		SlotsEngine.Instance.machine.RetryFreespins();
		ReelsManager.Instance.ClearUIForRespin();
		FreeSpinUI.Instance.ShowFreeSpinWindow();
		NGUITools.SetActive(this.gameObject, false);
	}

	private void OnPurchaseCompleted()
	{
		if ( TimedSalesHandler.Instance.IsTimedSaleActive(SaleType.TimedSale4_Respin) )
			CleanupForRespin();	
	}
}
