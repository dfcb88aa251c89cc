/*
 * Stores tokens and reads back the access token and its expiry from the first row returned.
 */
using Acr.UserDialogs;
using MyCompanion.DataBase;
using MyCompanion.DataBase.Controllers;
using MyCompanion.DataBase.Models;
using MyCompanion.Models;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MyCompanion.DataBase
{
    public class TokenController : BaseController<Token, TokenController>
    {
        public TokenController()
        {
            CreateTable();
        }
        /// <summary>
        /// Inserts without removing older tokens. The getters read only the first row returned.
        /// </summary>
        public async Task AddToken(Token token)
        {
            database.Insert(token);
        }

        public string GetToken()
        {
            // Returns null when the table is empty.
            return database.Table<Token>().FirstOrDefault()?.access_token;


        }

        public System.DateTime GetDateExpiration() 
        {
            // Returns `default(DateTime)`, which is `DateTime.MinValue`, when no token is stored.
            return database.Table<Token>().FirstOrDefault()?.expires ?? default(System.DateTime);
        }
    }
}
