/*
 * A workshop day for a congress. Its `[Ignore]` properties build calendar labels from
 * `DateWorkshop` using the invariant culture. Some of them query `WorkShopsController.Instance`
 * each time they are read. `Congress` is not stored, and only `CongressId` is kept in the table.
 */
using System;
using MyCompanion.Models;
using SQLite;
using MyCompanion.Helper;
using MyCompanion.DataBase.Controllers;

namespace MyCompanion.DataBase.Models
{
    public class WorkShop : BaseModel
    {
        public string Name { get; set; }

        public int WorkShops { get; set; }

        public bool SouldOut { get; set; }

        public DateTime DateWorkshop { get; set; }

        public int IDWS { get; set; }

        [Ignore]
        public Congress Congress { get; set; }

        public int CongressId { get; set; }

        /// <summary>
        /// Upper-case English weekday, for example "MONDAY".
        /// </summary>
        [Ignore]
        public string Day => DateWorkshop.ToString("dddd", System.Globalization.CultureInfo.InvariantCulture).ToUpper();

        [Ignore]
        public int Date => DateWorkshop.Day;

        /// <summary>
        /// Three-letter English month and four-digit year, separated by a space.
        /// </summary>
        [Ignore]
        public string MonthYear => string.Format("{0} {1}", DateWorkshop.ToString("MMM", System.Globalization.CultureInfo.InvariantCulture), DateWorkshop.ToString("yyyy", System.Globalization.CultureInfo.InvariantCulture));

        [Ignore]
        public string Month => DateWorkshop.ToString("MMM", System.Globalization.CultureInfo.InvariantCulture).ToUpper();

        [Ignore]
        public string Events
        {
            get
            {
                // SouldOut stands for the whole day once the calendar has grouped it.
                if (SouldOut)
                {
                    // `IsEvents` compares against this exact text, spaces included. Both must
                    // change together.
                    return " SOLD OUT ";
                }

                WorkShopsController.Instance.GetDetails(this.IDWS);
                return Constantes.Workshops;

           
            }

           
        }


        /// <summary>
        /// Runs a detail query on every read. It is not cached.
        /// </summary>
        [Ignore]
        public int EventCount => WorkShopsController.Instance.GetDetails(this.IDWS).Count;
        
        public int Count { get; set; }


        [Ignore]
        public bool IsEvents => !Events.Equals(" SOLD OUT ");
    }
}
