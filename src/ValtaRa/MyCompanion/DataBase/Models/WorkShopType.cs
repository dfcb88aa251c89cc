namespace MyCompanion.DataBase.Models
{
    /// <summary>
    /// Kind of a workshop session as the server numbers it.
    /// </summary>
    public enum WorkShopType
    {
        Stand,
        Workshops,
        PreCongress,
        LectureSessions
    }
}
