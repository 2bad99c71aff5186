/*
 * Schedules seasonal local notifications: static tables map each event key to a title, message and
 * month-day date, per-game lookups return those tables, and a helper posts an entry at 09:00 local
 * time, converted to UTC.
 */
using System;
using System.Collections.Generic;
using pririto.plugins;


public class SeasonalEvents
{
	private static List<string> EVENTS = new List<string> { "valentine" };
	/// <summary>
	/// Each "date" is "MM-dd" with no year; the year is taken from the clock when the notification
	/// is scheduled.
	/// </summary>
	private static Dictionary<string, Dictionary<string, string>> EVENTS_DEFINITIONS = new Dictionary<string, Dictionary<string, string>> (){
		{ "valentine", new Dictionary<string, string> (){ { "title", "Happy Valentine's Day from Slots Romance" }, { "message", "You have a special gift waiting for you!" }, { "date", "02-14" }} },
	};

	public static void DestroyAllNotifications ()
	{
		LocalNotificationsPlugin.Clear();
	}

	private static void ScheduleCustomNotification (string title, string message, string when)
	{
		// "02-14" splits into month 2 and day 14, giving 14 February of the current year at 09:00
		// local; a part that is not a number makes Int32.Parse throw.
		var dates = when.Split('-');
		var localizedTitle = Localization.Localize(title);
		var localizedMessage = Localization.Localize(message);
		var time = new DateTime(Int32.Parse(DateTime.Now.Year.ToString()), Int32.Parse((dates[0])), Int32.Parse((dates[1])), 9, 0, 0, DateTimeKind.Local);
		DateTime utcTime = ConvertTimeToUtc(time);

		LocalNotificationsPlugin.PostNotification (NotificationType.HAPPY_HOUR, utcTime, localizedTitle, localizedMessage);

	}

	private static DateTime ConvertTimeToUtc (DateTime dateTime)
	{
		return(TimeZoneInfo.ConvertTimeToUtc (dateTime));
	}
	private static List<string> GetCollectionForGame (SlotsApp.GameNames gameName)
	{
		switch (gameName) {
		case SlotsApp.GameNames.SlotsRomance:
			return EVENTS;
		default:
			// Games other than SlotsRomance get null rather than an empty list, so callers must
			// check for it.
			return null;
		}
		
	}
	private static Dictionary<string, Dictionary<string, string>> GetEventsDefinitionsForGame (SlotsApp.GameNames gameName)
	{
		switch (gameName) {
		case SlotsApp.GameNames.SlotsRomance:
			return EVENTS_DEFINITIONS;
		default:
			return null;
		}
		
	}
}
