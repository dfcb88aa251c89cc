/*
 * Local record of a congress with its location, date range and web-service id.
 */
using System;
using MyCompanion.Models;
using SQLite;

namespace MyCompanion.DataBase.Models
{
    public class Congress : BaseModel
    {
        public string Image { get; set; } = "";

        public int IdWS { get; set; }

        public string Name { get; set; }

        public decimal Latitud { get; set; }

        public decimal Longitud { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public int Status { get; set; }

        /// <summary>
        /// Both dates use `MM/dd/yyyy` in the current culture. The "/" becomes that culture's date
        /// separator.
        /// </summary>
        public string DateFormat   => $"{StartDate.ToString("MM/dd/yyyy")} to {EndDate.ToString("MM/dd/yyyy")}";

        [Ignore]
        public string GetName => string.IsNullOrEmpty(Name) ? "" :  Name.ToUpper();
    }



}
