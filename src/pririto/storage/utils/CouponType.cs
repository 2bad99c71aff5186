namespace pririto.storage.utils
{
	/// <summary>
	/// The kinds of coupon. A Coupon keeps its kind as a string, which is parsed into this enum.
	/// </summary>
	public enum CouponType
	{
		bogo,
		bonus,
		discount,
		first_time,
		special
	}
}
