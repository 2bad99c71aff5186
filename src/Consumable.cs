/// <summary>
/// The kinds of goods the store sells. The member names are lowercase because store tabs, package
/// types and award kinds are parsed into it from their strings ("credits", "keys", ...).
/// </summary>
public enum Consumable
{
	credits,
	keys,
	powerups,
	eggs,
	bundles,
	subscription
}
