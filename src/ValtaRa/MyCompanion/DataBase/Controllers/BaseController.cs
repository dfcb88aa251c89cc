/*
 * Generic base for every table controller. Each closed generic type gets its own static singleton,
 * lock and `Item`, because static fields are per instantiation. Derived constructors must call
 * `CreateTable` before any query runs.
 */
using System.Threading.Tasks;
using MyCompanion.DataBase.Interfaces;
using SQLite;
using Xamarin.Forms;

namespace MyCompanion.DataBase.Controllers
{
    public class BaseController<TType, TController>
        where TType : new()
        where TController : BaseController<TType, TController>, new()
    {
        /// <summary>
        /// Shared by every caller of this controller type. It is not tied to the database.
        /// </summary>
        public static TType Item { get; set; }

        private static TController _instance = null;

        public static readonly object _locker = new object();


        public static TController Instance
        {
            get
            {
                lock (_locker)
                {
                    // The lock keeps two threads from each building an instance. The first caller
                    // constructs it, and later callers reuse it.
                    return _instance ?? (_instance = new TController());
                }
            }
        }

        protected SQLiteConnection database { get; set; }

        protected void CreateTable()
        {
            // Needs an `ISQLite` implementation registered with `DependencyService`. Until this
            // runs, `database` stays null.
            database = DependencyService.Get<ISQLite>().GetConnection();
            database.CreateTable<TType>();
        }

        /// <summary>
        /// Contains no `await`, so the delete finishes synchronously before the returned task
        /// completes.
        /// </summary>
        public async Task DeleteAll()
        {
            database.DeleteAll<TType>();
        }
    }
}
