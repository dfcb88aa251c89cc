/*
 * Links a user to a workshop and one of its detail sessions. `UserName` is for display only and is
 * not stored.
 */
using MyCompanion.Models;
using SQLite;

namespace MyCompanion.DataBase.Models
{
    public class UserWorkShop : BaseModel
    {
        public string IdUser { get; set; }

        public int IdWorkShop { get; set; }

        public int IdDetailWorkShop { get; set; }

        public int reminder { get; set; }

        public int IDWS { get; set; }

        [Ignore]
        public string UserName { get; set; }
    }
}
