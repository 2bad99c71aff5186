// Stand-in for the device's local notification kinds (no device here): the kinds the game schedules or switches.
namespace pririto.plugins
{
	public enum NotificationType
	{
		ALL,
		BONUS_CREDITS,
		BRIBE_CYCLE,
		COUPON_EXPIRATION,
		EGG_HATCH,
		NEW_SCRAPBOOK,
		HAPPY_HOUR
	}
}
