using MyCompanion.Models;

namespace ValtaRa.Models
{
    /// <summary>
    /// The account's profile as the server returns it, cached as a single row.
    /// </summary>
    public class UserInfo : BaseModel
    {
        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Email { get; set; }

        public string Country { get; set; }
    }
}
