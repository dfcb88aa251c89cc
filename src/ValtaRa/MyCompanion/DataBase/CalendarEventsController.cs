/*
 * Stores and looks up `WorkShopEvent` rows, which pair a workshop id with a calendar id. It uses
 * the shared singleton and the SQLite connection from `BaseController`.
 */
using Acr.UserDialogs;
using MyCompanion.DataBase;
using MyCompanion.DataBase.Controllers;
using MyCompanion.DataBase.Models;
using MyCompanion.Models;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Forms;

namespace MyCompanion.DataBase
{
    public class CalendarEventsController : BaseController<WorkShopEvent, CalendarEventsController>
    {
        public CalendarEventsController()
        {
            CreateTable();
        }

        /// <summary>
        /// The `long` argument is compared against the `int` `WorkShopId`. The method returns the
        /// first matching row, or null when there is none.
        /// </summary>
        public WorkShopEvent GetEvent(long workshopId)
        {
            return database.Table<WorkShopEvent>().Where(c => c.WorkShopId == workshopId).FirstOrDefault();
        }

        public void AddEvent(WorkShopEvent  eventW)
        {
            database.Insert(eventW);
        }

        public void DeleteEvent(WorkShopEvent eventW)
        {
            database.Delete(eventW);
        }
    }
}
