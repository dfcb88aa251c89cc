/*
 * Keeps login rows locally and finds which one is marked as connected.
 */
using System.Linq;
using System.Threading.Tasks;
using MyCompanion.Models;

namespace MyCompanion.DataBase.Controllers
{
    public class LoginController : BaseController<Login, LoginController>
    {
        public LoginController()
        {
            CreateTable();
        }

        public Login CurrentLogin
        {
            // Queries again on every read. It returns the first row with `Connected` set, or null
            // when none is set.
            get { return database.Table<Login>().FirstOrDefault(c => c.Connected); }
        }

        public async Task AddLoginUser(Login user)
        {
            database.Insert(user);
        }

        public bool UserExists(string email)
        {
            return database.Table<Login>().Any(c => c.EmailAddress.Equals(email));
        }
    }
}
