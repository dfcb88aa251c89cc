/*
 * Base for every stored model. It gives each row an auto-incremented integer primary key.
 */
using SQLite;

namespace MyCompanion.Models
{
    public abstract class BaseModel
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
    }
}
