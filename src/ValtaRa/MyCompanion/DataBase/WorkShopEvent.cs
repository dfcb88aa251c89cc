/*
 * Links a workshop id to a calendar id.
 */
using MyCompanion.Models;

namespace MyCompanion.DataBase
{
    public class WorkShopEvent : BaseModel
    {
        public int WorkShopId { get; set; }
        public string CalendarId { get; set; }
    }
}
