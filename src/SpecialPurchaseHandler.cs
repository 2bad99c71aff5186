using UnityEngine;

/// <summary>
/// A purchase handler on the manager's object; the manager gives each purchase to the first handler
/// whose CanHandlePurchase is true.
/// </summary>
public abstract class SpecialPurchaseHandler : MonoBehaviour
{
	/// <summary>
	/// Gets the package id.
	/// </summary>
	/// <value>The package id.</value>
	[SerializeField]
	public abstract string PackageId { get; }

	/// <summary>
	/// Handles the purchase.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public abstract void HandlePurchase(string id = "");

	/// <summary>
	/// Determines whether this instance can handle purchase the specified id.
	/// </summary>
	/// <returns><c>true</c> if this instance can handle purchase the specified id; otherwise, <c>false</c>.</returns>
	/// <param name="id">Identifier.</param>
	public abstract bool CanHandlePurchase(string id);

	public virtual void HandlePurchaseFailed()
	{
		
	}
}
