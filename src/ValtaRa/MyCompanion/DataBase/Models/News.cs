/*
 * News item stored locally. It has `[Ignore]` members for display only, namely two image sources
 * and a formatted date.
 */
using System;
using MyCompanion.Models;
using SQLite;
using Xamarin.Forms;

namespace MyCompanion.DataBase.Models
{
    public class News : BaseModel
    {
        public string Title { get; set; }

        public string Detail { get; set; }

        public DateTime Date { get; set; }

        public string Image { get; set; }

        public int Type { get; set; }

        public int IDWS { get; set; }

        public string LocalImage { get; set; }

        public bool Status { get; set; }

        public int Range { get; set; }

        public bool IsGeneral { get; set; }

        public string Congress_Id { get; set; }

        [Ignore]
        public ImageSource TypeOfNews { get; set; }

        /// <summary>
        /// `TypeOfNews` and `NewsImage` are set at run time for display and are not stored.
        /// </summary>
        [Ignore]
        public ImageSource NewsImage { get; set; }

        /// <summary>
        /// Uses the invariant culture, so day and month names are in English. The result looks like
        /// "Monday, 05 March, 2024".
        /// </summary>
        [Ignore]
        public string DateString => Date.ToString("dddd, dd MMMM, yyyy",System.Globalization.CultureInfo.InvariantCulture);
           
    }
}
