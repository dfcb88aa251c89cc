// Stands in for src/ValtaRa.Droid/MyCompanion/Droid/CalendarEvent.cs: the device calendar, kept
// in calendar.json under the personal folder instead of Android's calendar provider.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using Newtonsoft.Json;

namespace MyCompanion.Droid
{
    /// <summary>
    /// Events with ids and one reminder each, as the Android one writes them into calendar 1.
    /// </summary>
    public class CalendarEvent : ICalendarEvent
    {
        public class Event
        {
            public long Id { get; set; }
            public string Title { get; set; }
            public string Description { get; set; }
            public DateTime Start { get; set; }
            public DateTime End { get; set; }
            public int ReminderMinutes { get; set; }
        }

        static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "calendar.json");

        /// <summary>The device calendar's events.</summary>
        public static List<Event> Events()
        {
            return File.Exists(FilePath) ? JsonConvert.DeserializeObject<List<Event>>(File.ReadAllText(FilePath)) : new List<Event>();
        }

        public void AddEvent(string title, DateTime start, DateTime end, int before, Action<object> sendIdentifier, string description = null)
        {
            var events = Events();
            var id = events.Select(e => e.Id).DefaultIfEmpty(0).Max() + 1;
            // Seconds are dropped, so 10:30:45 is stored as 10:30:00; "before" is in minutes.
            events.Add(new Event
            {
                Id = id,
                Title = title,
                Description = description,
                Start = new DateTime(start.Year, start.Month, start.Day, start.Hour, start.Minute, 0),
                End = new DateTime(end.Year, end.Month, end.Day, end.Hour, end.Minute, 0),
                ReminderMinutes = before
            });
            Save(events);
            sendIdentifier.Invoke(id);
        }

        public void RemoveEvent(object idEvent)
        {
            var events = Events();
            events.RemoveAll(e => e.Id.ToString() == idEvent.ToString());
            Save(events);
        }

        static void Save(List<Event> events) => File.WriteAllText(FilePath, JsonConvert.SerializeObject(events, Formatting.Indented));
    }
}
