namespace MyCompanion.DataBase.Models
{
    /// <summary>
    /// Kind of a workshop session as the app shows it.
    /// </summary>
    public enum EventType
    {
        Workshops,
        PreCongress,
        LectureSessions
    }
}
