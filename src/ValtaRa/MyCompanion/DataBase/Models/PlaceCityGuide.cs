/*
 * Place entry for a city guide. It holds its position both as a `GPS` string and as numeric
 * latitude and longitude.
 */
using System;
using MyCompanion.Models;
using SQLite;

namespace MyCompanion.DataBase.Models
{
    public class PlaceCityGuide : BaseModel
    {
        public TypePlace Type { get; set; }

        public string Name { get; set; }

        public string Address { get; set; }

        public string Phone { get; set; }

        public string number { get; set; }

        public string URL { get; set; }

        public string GPS { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public string Image { get; set; }

    }
}
