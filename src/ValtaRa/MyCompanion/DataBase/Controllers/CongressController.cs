/*
 * Keeps the local Congress table in step with a list from the web service. Rows are matched by
 * `IdWS`, not by the local `Id`. New congresses are inserted. Existing ones are rewritten only
 * when a property differs. Local rows missing from a fresh list can be removed with
 * `DeleteCongressIfNotExist`.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MyCompanion.DataBase.Models;
using MyCompanion.Models;
using SQLite;

namespace MyCompanion.DataBase.Controllers
{
    public class CongressController : BaseController<MyCompanion.DataBase.Models.Congress, CongressController>
    {
        public CongressController()
        {
            CreateTable();
        }

        public Models.Congress ItemSelected { get; set; }
       

        public List<Models.Congress> GetCongress()
        {
            return database.Table<Models.Congress>().ToList();
        }

        public void AddOrUpdateCongress(Models.Congress congress)
        {
            // `SingleOrDefault` throws if two local rows share the same `IdWS`.
            var cong = database.Table<Models.Congress>().SingleOrDefault(c => c.IdWS == congress.IdWS);

            if (cong == null)
            {
                database.Insert(congress);
                return;
            }

            if (CompareObject(congress,cong))
            {
                // Copies the local primary key so that `Update` rewrites the existing row instead
                // of targeting the incoming object's `Id`.
                congress.Id = cong.Id;
                database.Update(congress);
            }
        }

        /// <summary>
        /// Returns true as soon as one property differs, so true means changed. `Id` is skipped.
        /// Null values on the incoming object are skipped too, so a null never counts as a change.
        /// Computed properties such as `DateFormat` are compared as well.
        /// </summary>
        bool CompareObject(Models.Congress compareObject ,Models.Congress objectToCompare )
        {
            foreach (PropertyInfo p in typeof(Models.Congress).GetRuntimeProperties())
            {
                if (p.Name !=  "Id")
                {
                    var valueComparer =  p.GetValue(compareObject);

                    if (valueComparer != null && !valueComparer.Equals(p.GetValue(objectToCompare)))
                        return true;
                }
            }

            return false;
        }

        public void DeleteCongressIfNotExist(IEnumerable<Models.Congress> list)
        {
            var congList  = database.Table<Models.Congress>().ToList();

            foreach (var item in congList)
            {
                // An empty `list` deletes every local congress.
                if (!list.Any(c => c.IdWS == item.IdWS))
                { 
                    database.Delete(item);
                }
            }
          
        }
    }
}
