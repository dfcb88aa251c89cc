/*
 * One user's comment on one congress, with creation and last-update times.
 */
using System;
using System.Runtime.CompilerServices;
using MyCompanion.Models;

namespace MyCompanion.DataBase.Models
{
    public class Notes : BaseModel
    {
        public string UserId { get; set; }

        public string CongressId { get; set; }

        public string Comment { get; set; }

        public DateTime CreatedDate { get; set; }

        public DateTime UpdateDate { get; set; }
    }
}
