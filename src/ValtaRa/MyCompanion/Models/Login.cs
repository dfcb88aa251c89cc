/*
 * A local user account. `Connected` marks the one that `LoginController.CurrentLogin` returns.
 */
using SQLite;

namespace MyCompanion.Models
{
    public class Login : BaseModel
    {
        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string EmailAddress { get; set; }

        public string Country { get; set; }

        public bool Connected { get; set; }

        public string PassWord { get; set; }

        public string UserName { get; set; }

        public int IDWS { get; set; }
    }
}
