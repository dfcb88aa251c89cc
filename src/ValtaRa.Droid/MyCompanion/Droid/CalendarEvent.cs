/*
 * Creates and deletes device calendar events through the Android calendar content provider.
 * AddEvent inserts the event row, reads the new event's id from the returned URI, adds a reminder
 * row that refers to that id, and then hands the id to the caller's callback. RemoveEvent later
 * takes that id back and deletes the matching row. Start and end times are sent as UTC
 * milliseconds, with the device's default time zone stored alongside them.
 */
using Android.Content;
using Android.Database;
using Android.Provider;
using Common;
using Plugin.CurrentActivity;
using System;
using Java.Util;
using Xamarin.Forms;
using Java.Time;
using Instant = Java.Time.Instant;
using TimeZone = Android.Icu.Util.TimeZone;

[assembly: Dependency(typeof(MyCompanion.Droid.CalendarEvent))]
namespace MyCompanion.Droid
{
    public class CalendarEvent : ICalendarEvent
    {
        public void AddEvent(string title, DateTime start, DateTime end, int before, Action<object> sendIdentifier, string description = null)
        {
            ContentValues item = new ContentValues();
            // The event is always inserted into the calendar whose id is 1.
            item.Put("calendar_id", 1);
            item.Put("title", title);
            item.Put("description", description);
            // Seconds and milliseconds of start and end are dropped, because only year through
            // minute reach GetDateTimeMS.
            item.Put("dtstart", GetDateTimeMS(start.Year,start.Month, start.Day, start.Hour, start.Minute));
            item.Put("dtend", GetDateTimeMS(end.Year,end.Month,end.Day,end.Hour,end.Minute));
            TimeZone tz = TimeZone.Default;
            item.Put("eventTimezone", tz.ID);
            item.Put("eventEndTimezone", tz.ID);

            var uri = CrossCurrentActivity.Current.AppContext.ContentResolver.Insert(CalendarContract.Events.ContentUri, item);
            // The provider returns a URI that ends in the new row's id. That id links the reminder
            // to the event, and the caller passes it back to RemoveEvent.
            long eventID = long.Parse(uri.LastPathSegment);

            // The reminder is added only after the insert, because its row needs the event id.
            AddReminder(before, eventID);
            sendIdentifier.Invoke(eventID);
        }
        public void RemoveEvent(object idEvent)
        {
            // The id is matched as text, so the boxed long that AddEvent passes to sendIdentifier
            // works here unchanged.
            string[] selectionArgs = new[] { idEvent.ToString() };

            CrossCurrentActivity.Current.AppContext.ContentResolver.Delete(CalendarContract.Events.ContentUri, "_id =? ", selectionArgs);
        }
        private void AddReminder(int before, long idCalendar)
        {
            var props = new ContentValues();
            // The reminder fires this many minutes before the event's start.
            props.Put("minutes", before);
            props.Put("event_id", idCalendar);
            props.Put("method", 1);
            Forms.Context.ContentResolver.Insert(CalendarContract.Reminders.ContentUri, props);
        }
        private long GetDateTimeMS(int yr, int month, int day, int hr, int min)
        {
            // The value is built with Kind Unspecified, so ToUniversalTime treats it as local
            // time. For example, at UTC+2, 1970-01-01 02:00 becomes 00:00 UTC, which gives 0 ms.
            var c = new DateTime(yr, month, day, hr, min, 0);            
            var l = (c.ToUniversalTime() - new DateTime(1970, 1, 1)).TotalMilliseconds;
            return (long)l;
        }
    }
}
