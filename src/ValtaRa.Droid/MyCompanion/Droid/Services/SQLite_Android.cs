/*
 * Opens a SQLite connection to Companion.db3 in the documents folder. Each call returns a new
 * connection, which the caller owns and must close.
 */
using System;
using System.IO;
using Xamarin.Forms;
using MyCompanion.DataBase.Interfaces;

[assembly: Dependency(typeof(MyCompanion.Droid.Services.SQLite_Android))]
namespace MyCompanion.Droid.Services
{
    public class SQLite_Android : ISQLite
    {
        public SQLite_Android() { }

        public SQLite.SQLiteConnection GetConnection()
        {
            var sqliteFilename = "Companion.db3";
            string documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments); // Documents folder
            var path = Path.Combine(documentsPath, sqliteFilename);                                   // Create the path

            // The true argument makes the connection store DateTime values as ticks.
            var conn = new SQLite.SQLiteConnection(path, true);                                  // Create the connection

            return conn;
        }
    }
}
