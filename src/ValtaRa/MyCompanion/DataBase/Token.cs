/*
 * Bearer token as stored locally and read from the token service's JSON.
 */
using System;
using Newtonsoft.Json;
using SQLite;
using MyCompanion.Models;

namespace MyCompanion.DataBase
{
    public class Token : BaseModel
    {
        public string access_token { get; set; }

        public string token_type { get; set; }

        public int expires_in { get; set; }

        public string userName { get; set; }

        public string error { get; set; }

        /// <summary>
        /// The JSON key ".expires" cannot be a C# name, so it is mapped to `expires` here.
        /// </summary>
        [JsonProperty(PropertyName = ".expires")]
        public DateTime expires { get; set; }
    }
}
