using System;

namespace Common
{
    /// <summary>
    /// The device calendar: AddEvent hands the new event's id to sendIdentifier, RemoveEvent takes
    /// that id.
    /// </summary>
    public interface ICalendarEvent
    {
        void AddEvent(string title, DateTime start, DateTime end, int before, Action<object> sendIdentifier, string description = null);
        void RemoveEvent(object idEvent);
    }
}
