using UnityEngine;

/// <summary>
/// Base of the purchase handlers (SalesHandler, SubscriptionHandler): the reward names they use,
/// the player they record purchases on, and the crediting of a reward to that player. Each handler
/// keeps its own typed static Instance.
/// </summary>
public abstract class DefaultHandler : MonoBehaviour
{
	public const string CREDITS = App.Rewards.CREDITS;
	public const string SUBSCRIPTION = "subscription";

	protected Player Player
	{
		get
		{
			return App.Player;
		}
	}

	/// <summary>
	/// Gives the player an amount of a consumable: credits to the balance, keys to the key count,
	/// powerups as random powerup items, eggs one by one. Other kinds hold no amount.
	/// </summary>
	public static void RewardPlayer(Consumable consumable, int amount)
	{
		switch (consumable)
		{
			case Consumable.credits:
				App.Player.AddCredits(amount);
				break;
			case Consumable.keys:
				App.Player.Properties.keys += amount;
				break;
			case Consumable.powerups:
				App.Player.Properties.PurchasedPowerups(amount);
				break;
			case Consumable.eggs:
				for (int i = 0; i < amount; i++)
				{
					App.Player.Properties.AddEgg();
				}
				break;
		}
	}
}
