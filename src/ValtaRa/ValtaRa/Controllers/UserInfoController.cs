using System.Threading.Tasks;
using MyCompanion.DataBase.Controllers;
using ValtaRa.Models;

namespace ValtaRa.Controllers
{
    /// <summary>
    /// The cached profile of the signed-in account.
    /// </summary>
    public class UserInfoController : BaseController<UserInfo, UserInfoController>
    {
        public UserInfoController()
        {
            CreateTable();
        }

        /// <summary>
        /// Null when no profile is cached.
        /// </summary>
        public async Task<UserInfo> GetUser()
        {
            return database.Table<UserInfo>().FirstOrDefault();
        }

        public async Task AddUser(UserInfo user)
        {
            database.Insert(user);
        }
    }
}
