/*
 * Shows one coupon offer. Setup copies a Coupon's fields, fills the name, amount, bonus and price
 * labels, then runs a per-type step that fills the extra-details labels. That step is picked by
 * the inspector-set couponType. Once Setup has set isReady, Update runs CheckExpiration every
 * thirtieth frame, which refreshes the countdown text and tells the parent CouponDisplay whether
 * to show its buttons. The static helpers derive a regular price, percent off and percent extra
 * from a coupon and the store's packages, and both the setup steps and PrintCouponMetaDetails use
 * them.
 */
using UnityEngine;
using System;
using pririto.storage.utils;

public class CouponInfo : MonoBehaviour 
{
	private string type = string.Empty;
	private string id = string.Empty;
	private string purchaseId = string.Empty;

	private bool isExpired = false;
	private bool isReady = false;
	private DateTime expirationDate;
	private CouponDisplay parentCouponDisplay;

  public CouponType couponType;

  // one coupon/offer can contain multiple or one of the following
  [Tooltip("Title of the coupon, set up with a UILabelWithShadow")]
  public UILabelWithShadow nameLabel;

  [Tooltip("The main value shown for the coupon, usually this is the number of coins given (example: 10,000)")]
  public UILabel amountLabel;

  [Tooltip("The optional secondary value of the coupon (example: 300 [free coins])")]
  public UILabel bonusLabel;

  [Tooltip("The optional extra details label, used for things like 80% off or $19.99 value")]
  public UILabel extraDetailsLabel;

  [Tooltip("Price in real money ($)")]
  public UILabel priceLabel;

  [Tooltip("The crossed out 'non sale' price in real money ($)")]
  public UILabel priceCrossedOutLabel;

  [Tooltip("Expiration date countdown")]
  public UILabel expirationLabel;

  private Coupon coupon;

	//Timer things
	private int currentFrame = 1;
	/// <summary>
	/// currentFrame starts at 1, so the first check comes 29 frames after Setup (counting 1 up to
	/// 30), and each later check comes 30 frames after the reset to 0.
	/// </summary>
	private int frameSkipper = 30;
	private float randomizeRotation = 3f;

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {

		// Until Setup has stored the expiration date and the parent display, CheckExpiration would
		// have nothing to work with, so the timer stays idle.
		if(!isReady)
		{
			return;
		}

		currentFrame++;
		if(currentFrame % frameSkipper == 0)
		{
			CheckExpiration();
			currentFrame = 0;
		}
	}

	public void Setup(Coupon couponDescriptor, CouponDisplay couponDisplay)
	{
    coupon = couponDescriptor;
    type = couponDescriptor.CouponType;
		id = couponDescriptor.Id;
		purchaseId = couponDescriptor.PurchaseId;
		expirationDate = couponDescriptor.ExpirationDate;
		parentCouponDisplay = couponDisplay;

		//Randomize the rotation
		if(randomizeRotation > 0)
		{
			// Tilts the coupon around Z by a random angle between minus and plus randomizeRotation
			// degrees, which is 3 by default.
			transform.transform.localRotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(-randomizeRotation , randomizeRotation));
		}

    // setup the text labels we can.
    nameLabel.text = couponDescriptor.Name;

    // With a bonus label the amount and bonus are shown apart. Without one they are summed into
    // the amount label, so Amount 10000 and Bonus 300 show as 10300 in Game.numberFormat.
    if (bonusLabel)
    {
      amountLabel.text = couponDescriptor.Amount.ToString(Game.numberFormat);
      bonusLabel.text = couponDescriptor.Bonus.ToString(Game.numberFormat);
    }
    else
    {
      amountLabel.text = (couponDescriptor.Amount + couponDescriptor.Bonus).ToString(Game.numberFormat);
    }

    if (priceLabel)
    {
      priceLabel.text = "$" + couponDescriptor.Price.ToString();
    }

    // Shows the expired text until the first CheckExpiration replaces it.
    expirationLabel.text = Localization.Localize("Expired", "");

    // handle different unnique details for coupon types here
    switch (couponType)
    {
      // The layout step is chosen by the serialized couponType field, not by the type string
      // copied from the descriptor.
      case CouponType.bogo:
        SetupBogo();
        break;
      case CouponType.bonus:
        SetupBonus();
        break;
      case CouponType.discount:
        SetupDiscount();
        break;
      case CouponType.first_time:
        SetupFirstTime();
        break;
      case CouponType.special:
        SetupSpecial();
        break;
      default:
        Debug.LogError("Coupon specifics not defined");
        break;
    }

		isReady = true;
	}

	public void Save()
	{
		
	}

	// Buttons
  public void HideButtons()
	{
		parentCouponDisplay.ShowButtonsState(false);
	}

	// Check Coupon Timer
	public void CheckExpiration()
	{
    // Buttons are hidden once the current UTC time is later than the expiration date.
    bool hideButtons = (DateTime.Compare(DateTime.UtcNow, expirationDate) > 0);
		parentCouponDisplay.ShowButtonsState(!hideButtons);

		TimeSpan timerSpan = expirationDate - DateTime.UtcNow;
		if(timerSpan.TotalSeconds > 0)
		{
			// Hours come from TotalHours cast to int, so they don't wrap at 24: 27 hours, 5
			// minutes and 9 seconds left shows as 27:05:09.
			expirationLabel.text = (Localization.Localize("expires_in", "")) + ((int)timerSpan.TotalHours).ToString("00") + ":" + timerSpan.Minutes.ToString("00") + ":" + timerSpan.Seconds.ToString("00") + "";
		}
		else
		{
			expirationLabel.text = Localization.Localize("Expired", "");
		}
	}

  private void SetupBogo()
  {

  }

  private void SetupBonus()
  {

  }

  private void SetupDiscount()
  {
    float price = GetRegularPrice(coupon);
    float percentOff = GetPercentOff(coupon);
    priceCrossedOutLabel.text = "$" + price.ToString("0.00");
    extraDetailsLabel.text = percentOff.ToString("00") + "%" + "\n" + Localization.Localize("off_exclamation_upper", "");
  }

  private void SetupFirstTime()
  {
    float price = GetRegularPrice(coupon);
    extraDetailsLabel.text = "$" + price.ToString("0.00") + "\n" + Localization.Localize("value_lower", "");
  }

  private void SetupSpecial()
  {
    float percentExtra = GetPercentExtra(this.coupon);
    // percentExtra goes through default float formatting, so 3.5 shows as 3.5% rather than in the
    // two-digit rounded form used for percent off.
    extraDetailsLabel.text = percentExtra + "%" + "\n" + Localization.Localize("more_exclamation_lower", "");
  }

  public static string PrintCouponMetaDetails(Coupon coupon)
  {
    float amountPerDollar = GetAmountPerDollar();
    float price = GetRegularPrice(coupon);
    float percentOff = GetPercentOff(coupon);
    float percentExtra = GetPercentExtra(coupon);

    string info = "";
    info += Localization.Localize("regular_price", "") + ": " + price.ToString("0.00");
    info += "\n" + Localization.Localize("percent_off", "") + ": " + percentOff.ToString("00") + "%";
    info += "\n" + Localization.Localize("percent_extra", "") + ": " + percentExtra.ToString("00") + "%";
    return info;
  }

  public static float GetAmountPerDollar()
  {
    return PackagesManager.GetAmountPerUnitSpent();
  }

  public static float GetRegularPrice(Coupon coupon)
  {
    // The nearest store package's FalsePrice wins. Only when there is no package is a price made
    // from the rate, e.g. (10000 + 300) / 1000 per dollar = 10.3, rounded up to 11.
    PurchaseModel pack = MonoSingleton<StoreController>.Instance.GetNearestPackageToAmount(coupon.Amount);
    if (pack != null)
    {
      return pack.FalsePrice;
    }

    return Mathf.Ceil((coupon.Amount + coupon.Bonus) / GetAmountPerDollar());
  }

  public static float GetPercentOff(Coupon coupon)
  {
    // Equals (1 - Price / regular price) * 100: a price of 5 against a regular price of 10 gives
    // 50.
    return (-1f * ((coupon.Price / GetRegularPrice(coupon)) - 1f) * 100f);
  }

  public static float GetPercentExtra(Coupon coupon)
  {
    // Casting Amount to float keeps the division from truncating: Bonus 300 on Amount 10000 gives
    // 3.
    return (coupon.Bonus / (float)coupon.Amount) * 100f;
  }
}
