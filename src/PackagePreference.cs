/// <summary>
/// How StoreController.GetDisplayPurchases skews the packages it picks.
/// </summary>
public enum PackagePreference
{
	NONE,
	LAST_PURCHASE,
	NEXT_VIP_LEVEL
}
