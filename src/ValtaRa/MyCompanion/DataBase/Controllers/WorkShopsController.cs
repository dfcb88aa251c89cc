/*
 * Stores and reads workshops, their detail rows and users' joins to those details in a local
 * database. The constructor creates all three tables, so every query below assumes a controller
 * has been built first. Joining and leaving use two separate calls: Joined or JoinWorkShop records
 * the link, and UpdateDetail adjusts the detail's Remaining count. UpdateWorkShop copies four
 * fields from a reference workshop into a stored one and writes only when HasChange finds a
 * difference.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MyCompanion.DataBase.Models;

namespace MyCompanion.DataBase.Controllers
{
    public class WorkShopsController:BaseController<WorkShop, WorkShopsController>
    {
        #region implementation

        /// <summary>
        /// Constructor
        /// </summary>
        public WorkShopsController()
        {
            // CreateTable comes from the base class and covers WorkShop; the next two calls add
            // the detail and join tables that the methods below query.
            CreateTable();
            database.CreateTable<WorkShopDetail>();
            database.CreateTable<UserWorkShop>();
        }
        public int GetLastID() 
        {
            // The Any check means Max is never called on an empty table: ids 3 and 7 give 7, and
            // an empty table gives 0.
            if (database.Table<WorkShop>().Any())
                return database.Table<WorkShop>().Max(a => a.IDWS);
            else
                return 0;
        }
        internal bool Joined(string idUser, int idWorkShop, int idDetailworkShop)
        {
            // A join is found by user id and detail id together, so one user can hold joins to
            // several details.
            return database.Table<UserWorkShop>().Any(c => c.IdUser == idUser && c.IdDetailWorkShop == idDetailworkShop);
        }
        public void AddWorkShop(WorkShop workShop)
        {
            database.Insert(workShop);
        }
        public void DeleteWS(WorkShop item)
        {
            database.Delete(item);
        }
        public async Task<List<WorkShop>> GetWorkShops()
        {
            return database.Table<WorkShop>().OrderBy(c=>c.DateWorkshop).ToList();
        }
        public List<UserWorkShop> GetUserWorkShop(string idUser, int idDetailworkShop)
        {
            return database.Table<UserWorkShop>().Where(c => c.IdUser == idUser && c.IdDetailWorkShop == idDetailworkShop).ToList();
        }
        public async Task<List<UserWorkShop>> GetUserWorkShops()
        {
            return database.Table<UserWorkShop>().ToList();
        }
        public WorkShop GetWorkShop(int idWebServices)
        {
            return database.Table<WorkShop>().FirstOrDefault(a => a.IDWS == idWebServices);
        }
      
        #endregion

        #region Details

        public void AddDetail(WorkShopDetail workShopDetail)
        {
            database.Insert(workShopDetail);
        }
        public ObservableCollection<WorkShopDetail> GetAllDetails()
        {
            return new ObservableCollection<WorkShopDetail>(database.Table<WorkShopDetail>().ToList());
        }
        public ObservableCollection<WorkShopDetail> GetDetails(int IDWorkShopInWS)
        {
            
            // The filter on IdWorkShop is the only one applied, so the list can be empty but is
            // never null.
            return new ObservableCollection<WorkShopDetail>(database.Table<WorkShopDetail>().Where(e=>e.IdWorkShop== IDWorkShopInWS).ToList());
        }
       
        public ObservableCollection<WorkShop> GetWorkShopsOfDay(int date, int idwsCongress)
        {
            // The CongressId filter runs on the table, then ToList loads those rows and the Date
            // filter runs in memory on the loaded list.
            return new ObservableCollection<WorkShop>(database.Table<WorkShop>().Where(e => e.CongressId == idwsCongress).ToList().Where(c=>c.Date==date));
        }
        public int CountDetails(string mont, string day, string year)
        {
            return 0;
        }
        /// <summary>
        /// Inserts without checking for an existing join, so callers check Joined first to avoid
        /// duplicate rows.
        /// </summary>
        public void JoinWorkShop(UserWorkShop workShop)
        {
            database.Insert(workShop);
        }
        public void DisjoinWorkShop(string idUser, int idWorkShop,int idDetailworkShop)
        {
            // Only the first matching row is deleted; when nothing matches the call does nothing.
            var wk = database.Table<UserWorkShop>().FirstOrDefault(c => c.IdUser == idUser && c.IdDetailWorkShop == idDetailworkShop);
            if (wk != null)
            {
                database.Delete(wk);
            }
        }
        public void UpdateDetail(int idDetail, bool detailRemoved)
        {
            // Looks the detail up by its Id field, not by IDWS.
            WorkShopDetail wk = database.Table<WorkShopDetail>().FirstOrDefault(c => c.Id.Equals(idDetail));
            if (wk != null)
            {
                // The flag sets the direction: true adds a place back, false takes one. For
                // example, Remaining 5 becomes 4 for a join and 6 for a removal.
                wk.Remaining = detailRemoved ? wk.Remaining + 1 : wk.Remaining - 1;
                database.Update(wk);
            }
            
        }
        public bool UpdateWorkShop(WorkShop WorkSReference, WorkShop WorkSToUpdate)
        {
            // Returns true only when a database write happened, so callers can tell whether
            // anything changed.
            if (HasChange(WorkSReference, WorkSToUpdate))
            {
                WorkSToUpdate.WorkShops = WorkSReference.WorkShops;
                WorkSToUpdate.SouldOut = WorkSReference.SouldOut;
                WorkSToUpdate.DateWorkshop = WorkSReference.DateWorkshop;
                WorkSToUpdate.CongressId = WorkSReference.CongressId;
                database.Update(WorkSToUpdate);
                return true;
            }
            return false;
        }
        #endregion
        public static bool HasChange(WorkShop WorkSReference, WorkShop WorkSToUpdate)
        {
            // Only these four fields are compared; a difference in any other WorkShop field does
            // not count as a change.
            return WorkSToUpdate.WorkShops != WorkSReference.WorkShops ||
                WorkSToUpdate.SouldOut != WorkSReference.SouldOut||
                WorkSToUpdate.DateWorkshop != WorkSReference.DateWorkshop ||
                WorkSToUpdate.CongressId != WorkSReference.CongressId;
        }
    }
}
