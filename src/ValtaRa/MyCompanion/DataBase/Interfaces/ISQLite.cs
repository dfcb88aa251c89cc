namespace MyCompanion.DataBase.Interfaces
{
    /// <summary>
    /// Platform service that opens the app's local database.
    /// </summary>
    public interface ISQLite
    {
        SQLite.SQLiteConnection GetConnection();
    }
}
