/*
 * Shows one coupon window at a time, picked by type from the CouponInfo children of couponsRoot.
 * InitCoupons indexes those children into a type-to-info list once. Show(Coupon) parses the
 * coupon's type string, hides every entry, sets up and reveals the matching one, and registers the
 * window with StoreWindowManager. Redeem buys the current coupon through CouponsHandler. Redeem,
 * save and close all play the close tweens, and OnCloseTweenComplete deactivates the window.
 */
using UnityEngine;
using System.Collections.Generic;
using pririto.storage.utils;
using pririto.storage;

public class CouponDisplay : MonoBehaviour {
	private Coupon currentCoupon;
	private CouponInfo couponInfo;

	/// <summary>
	/// InitCoupons fills this in child order, and FindCouponType returns the first entry of a type,
	/// so a later child with the same type is never shown.
	/// </summary>
	private List<SerializedKeyValuePair<CouponType, CouponInfo>> coupons = new List<SerializedKeyValuePair<CouponType, CouponInfo>>();

	[SerializeField] private Transform couponsRoot;
	private UITweener couponsRootTweener;
	[SerializeField] private UIPanel background;
	[SerializeField] private UIButton redeemButton;
	[SerializeField] private UIButton saveButton;
	[SerializeField] private UIButton closeButton;

	// TESTING
	public bool testCouponSequence;
	public int testCouponNumber = -1;

	public bool initialized = false;

	public UIButtonTween closeTweens;
	public UIButtonTween openTweens;

	public void Awake() {
		// Show(Coupon) makes the same check, so the children are indexed only once, whichever of
		// the two runs first.
		if( !initialized )
			InitCoupons();
		testCouponSequence = true;
		UIEventListener.Get( redeemButton.gameObject ).onClick += new UIEventListener.VoidDelegate( Redeem );
		UIEventListener.Get( closeButton.gameObject ).onClick += new UIEventListener.VoidDelegate( CloseWindow );
		UIEventListener.Get( saveButton.gameObject ).onClick += new UIEventListener.VoidDelegate( CloseWindow );
		couponsRootTweener = couponsRoot.gameObject.GetComponent<UITweener>();
	}

	public void InitCoupons() {
		initialized = true;
		for( int i = 0; i < couponsRoot.childCount; i++) {
			CouponInfo coup = couponsRoot.GetChild(i).GetComponent<CouponInfo>();
			if( coup != null ) {
				coupons.Add( new SerializedKeyValuePair<CouponType, CouponInfo>() );
				coupons[ coupons.Count - 1 ].Key = coup.couponType;
				coupons[ coupons.Count - 1 ].Value = coup;
				NGUITools.SetActive( coup.gameObject, false );
			}
		}
	}

	public void Show() {
		PlayOpenTweens();
		StoreWindowManager.Instance.Add( this.gameObject );
	}

	public void Show(Coupon coup) {
		if( !initialized )
			InitCoupons();
		Show();
		HideAll();
		Debug.Log( "Showing coupon " + coup.CouponType );
		// The coupon carries its type as a string, which must match a CouponType member name
		// exactly for Enum.Parse to succeed.
		CouponType couponType = (CouponType) System.Enum.Parse(typeof(CouponType), coup.CouponType);
		couponInfo = FindCouponType( couponType );
		currentCoupon = coup;
		couponInfo.Setup(coup, this);
        NGUITools.SetActive(couponsRoot.gameObject, true);
		// The tweener is optional; when present it is reset so the entry animation replays from
		// its start on every show.
		if( couponsRootTweener ) {
			couponsRootTweener.Reset();
			couponsRootTweener.Play( true );
		}
		NGUITools.SetActive(couponInfo.gameObject, true);
		NGUITools.SetActive( background.gameObject, true );
	}

	public CouponInfo FindCouponType( CouponType couponType ) {
		foreach(SerializedKeyValuePair<CouponType, CouponInfo> kvp in coupons) {
			if( kvp.Key == couponType )
				return kvp.Value;
		}
		Debug.LogError("Coupon not found: " + couponType);
		return null;
	}

	public void CloseWindow( GameObject sender = null) {
		PlayCloseTweens();
	}

	public void HideAll() {
		foreach(SerializedKeyValuePair<CouponType, CouponInfo> kvp in coupons) {
			NGUITools.SetActive( kvp.Value.gameObject, false );
		}
	}

	/// <summary>
	/// The purchase is requested before closing; closing only plays tweens, so the window stays
	/// active until OnCloseTweenComplete runs.
	/// </summary>
	private void Redeem(GameObject sender) {
		CouponsHandler.Instance.PurchaseCoupon(currentCoupon);
		CloseWindow();
	}

	/// <summary>
	/// true shows redeem and save and hides close; false shows only close.
	/// </summary>
	public void ShowButtonsState(bool state)
	{
		NGUITools.SetActive( redeemButton.gameObject, state );
		NGUITools.SetActive( saveButton.gameObject, state );		
		NGUITools.SetActive( closeButton.gameObject, !state );
	}

	#region UI methods

	public void ShowTestCoupon() {
	}

	#endregion	

	#region Tween methods
	private void OnCloseTweenComplete() {
		NGUITools.SetActive( this.gameObject, false);
	}

	private void OnOpenTweenComplete() {
	}

	/// <summary>
	/// Plays every UIButtonTween on the openTweens object, not only the referenced one, all
	/// forward.
	/// </summary>
	private void PlayOpenTweens() {
		UIButtonTween[] btns = openTweens.GetComponents<UIButtonTween>();
		foreach(UIButtonTween b in btns){
			b.Play(true);
		}
	}

	private void PlayCloseTweens() {
		UIButtonTween[] btns = closeTweens.GetComponents<UIButtonTween>();
		foreach(UIButtonTween b in btns){
			b.Play(true);
		}
	}
	#endregion
}
