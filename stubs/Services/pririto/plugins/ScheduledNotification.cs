// Stand-in for a notification scheduled on the device (no device here): what LocalNotificationsPlugin keeps for each post.
using System;

namespace pririto.plugins
{
	public class ScheduledNotification
	{
		public NotificationType Type;
		public DateTime FireDate;
		public string Title;
		public string Message;
	}
}
