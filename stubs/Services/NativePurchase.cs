// Stand-in for the app store's purchase record (no app store here): the product, the app's package name and the purchase token.
public class NativePurchase
{
	public string Sku;
	public string PackageName;
	public string Token;
}
