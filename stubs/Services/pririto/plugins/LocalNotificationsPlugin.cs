// Stand-in for the device's local notifications (no device here): the enabled switches and the scheduled notifications are kept in memory and can be read back.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace pririto.plugins
{
	/// <summary>
	/// All notifications start enabled. A kind is enabled while notifications are on and that kind
	/// is not switched off; a post of a disabled kind is not scheduled. Scheduled lists what is
	/// pending, in posting order.
	/// </summary>
	public static class LocalNotificationsPlugin
	{
		public static readonly List<ScheduledNotification> Scheduled = new List<ScheduledNotification>();

		private static bool notificationsEnabled = true;
		private static readonly HashSet<NotificationType> disabledTypes = new HashSet<NotificationType>();

		public static void EnableNotifications()
		{
			notificationsEnabled = true;
			disabledTypes.Clear();
		}

		public static void DisableNotifications()
		{
			notificationsEnabled = false;
		}

		public static void EnableNotification(NotificationType type)
		{
			disabledTypes.Remove(type);
		}

		public static void DisableNotification(NotificationType type)
		{
			disabledTypes.Add(type);
		}

		public static bool IsNotificationEnabled(NotificationType type)
		{
			return notificationsEnabled && !disabledTypes.Contains(type);
		}

		public static void PostNotification(NotificationType type, DateTime fireDate, string title = null, string message = null)
		{
			if (!IsNotificationEnabled(type))
			{
				Debug.Log("LocalNotificationsPlugin: " + type + " is disabled, not scheduled");
				return;
			}
			ScheduledNotification notification = new ScheduledNotification();
			notification.Type = type;
			notification.FireDate = fireDate;
			notification.Title = title;
			notification.Message = message;
			Scheduled.Add(notification);
			Debug.Log("LocalNotificationsPlugin: " + type + " scheduled for " + fireDate.ToString("o"));
		}

		public static void KillNotification(NotificationType type)
		{
			Scheduled.RemoveAll(notification => notification.Type == type);
		}

		public static void Clear()
		{
			Scheduled.Clear();
		}
	}
}
