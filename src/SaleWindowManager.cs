using System;
using UnityEngine;

/// <summary>
/// The personal sale window: shows SalesHandler's current sale (title, credits, price, regular
/// price, time left) and buys it. A timed sale is bought as the credits package at its price point;
/// any other sale as its own store product. Closing the window, by hand or when the sale runs out,
/// posts "OnSalesClosed".
/// </summary>
public class SaleWindowManager : MonoSingleton<SaleWindowManager>
{
	[SerializeField] private GameObject window;
	[SerializeField] private UILabel titleLabel;
	[SerializeField] private UILabel quantityLabel;
	[SerializeField] private UILabel descriptionLabel;
	[SerializeField] private UILabel regularPriceLabel;
	[SerializeField] private UILabel timerLabel;
	[SerializeField] private UIButton buyButton;
	[SerializeField] private UIButton closeButton;

	private Sale shownSale;

	private void Awake()
	{
		UIEventListener.Get(buyButton.gameObject).onClick += OnBuyClicked;
		UIEventListener.Get(closeButton.gameObject).onClick += OnCloseClicked;
	}

	/// <summary>
	/// Shows the current sale at once; with no sale (feature locked) the window closes instead.
	/// </summary>
	public void ShowWindow()
	{
		if (!Fill())
		{
			Close();
			return;
		}
		NGUITools.SetActive(window, true);
	}

	/// <summary>
	/// Makes the sale of this type the current one and shows it: through the window queue when
	/// queued, at once otherwise.
	/// </summary>
	public void SetSaleAndShow(SaleType saleType, bool queued)
	{
		SalesHandler.Instance.ForceSpecificSale(saleType);
		if (!queued)
		{
			ShowWindow();
			return;
		}
		if (Fill())
		{
			OtherWindowsManager.Instance.ShowWindow(window);
		}
	}

	/// <summary>
	/// The shown sale is over: the window closes.
	/// </summary>
	public void SaleExpired()
	{
		Close();
	}

	private bool Fill()
	{
		shownSale = SalesHandler.Instance.GetCurrentSale();
		if (shownSale == null)
		{
			return false;
		}

		SaleType type = shownSale.saleType;
		if (shownSale.IsTimedSale)
		{
			titleLabel.text = SalesHandler.GetTitleForLimitedTimeOffer(type);
			descriptionLabel.text = SalesHandler.GetDescriptionForLimitedTimeOffer(type);
			quantityLabel.text = "$" + shownSale.pricePoint.ToString("0.00");
			regularPriceLabel.text = string.Empty;
		}
		else
		{
			titleLabel.text = SalesHandler.GetTitleBySaleType(type);
			quantityLabel.text = SalesHandler.GetQuantityBySale(type);
			descriptionLabel.text = SalesHandler.GetDescriptionBySaleType(type);
			regularPriceLabel.text = SalesHandler.GetRegularPriceBySale(type);
		}
		UpdateTimer();
		return true;
	}

	private void Update()
	{
		if (shownSale == null || !window.activeSelf)
		{
			return;
		}
		UpdateTimer();
		if (!shownSale.Valid)
		{
			SaleExpired();
		}
	}

	private void UpdateTimer()
	{
		TimeSpan left = shownSale.expirationTime - DateTime.UtcNow;
		if (left < TimeSpan.Zero)
		{
			left = TimeSpan.Zero;
		}
		timerLabel.text = left.Minutes.ToString("00") + ":" + left.Seconds.ToString("00");
	}

	private void OnBuyClicked(GameObject sender)
	{
		Sale sale = shownSale;
		Close();
		if (sale.IsTimedSale)
		{
			App.Purchases.Purchase(PackagesManager.GetIdByIndex(App.Rewards.CREDITS, sale.packageIndex));
		}
		else
		{
			App.Purchases.Purchase(SalesHandler.GetPurchaseIdBySaleType(sale.saleType));
		}
	}

	private void OnCloseClicked(GameObject sender)
	{
		Close();
	}

	private void Close()
	{
		shownSale = null;
		NGUITools.SetActive(window, false);
		NotificationCenter.DefaultCenter.PostNotification(this, "OnSalesClosed");
	}
}
