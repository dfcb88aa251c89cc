/*
 * Reads and writes workshop detail rows in a local database on their own, with its constructor
 * creating that table. UpdateWSDetail copies a reference detail into a stored one and writes it
 * only when HasChanges finds a difference in the compared fields. Single lookups return null when
 * nothing matches.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MyCompanion.DataBase.Models;

namespace MyCompanion.DataBase.Controllers
{
    public class WorkShopsDetailController:BaseController<WorkShopDetail, WorkShopsDetailController>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public WorkShopsDetailController()
        {
            CreateTable();
        }

        public void DeleteWSDetail(WorkShopDetail item)
        {
            database.Delete(item);
        }
        public List<WorkShopDetail> GetWorkShopDetails()
        {
            return database.Table<WorkShopDetail>().ToList();
        }
        public WorkShopDetail GetWSDetail(int idDetalleWebServices)
        {
            // The lookup key here is IDWS; rows are matched on that field, not on Id.
            return database.Table<WorkShopDetail>().FirstOrDefault(a => a.IDWS == idDetalleWebServices);
        }

        public IEnumerable<WorkShopDetail> GetWSDetails(int idWorkShopWebServices)
        {
            // The query is returned as it stands without ToList, so it runs only when the caller
            // enumerates the result.
            return database.Table<WorkShopDetail>().Where(a => a.IdWorkShop == idWorkShopWebServices);
        }

        public void AddWSDetail(WorkShopDetail WSDetailsItem)
        {
            database.Insert(WSDetailsItem);
        }
        public bool UpdateWSDetail(WorkShopDetail ObjReference, WorkShopDetail ObjToUpdate)
        {
            
            // Joined is copied below whenever a write happens, but HasChanges does not compare it,
            // so when only Joined differs the method returns false and nothing is written.
            if (HasChanges(ObjReference, ObjToUpdate))
            {
                ObjToUpdate.IdWorkShop = ObjReference.IdWorkShop;
                ObjToUpdate.FirstExponent = ObjReference.FirstExponent;
                ObjToUpdate.SecondExponent = ObjReference.SecondExponent;
                ObjToUpdate.StartTime = ObjReference.StartTime;
                ObjToUpdate.SouldOut = ObjReference.SouldOut;
                ObjToUpdate.EndTime = ObjReference.EndTime;
                ObjToUpdate.Remaining = ObjReference.Remaining;
                ObjToUpdate.TotalPlace = ObjReference.TotalPlace;
                ObjToUpdate.TypeOfEvent = ObjReference.TypeOfEvent;
                ObjToUpdate.Title = ObjReference.Title;
                ObjToUpdate.joined = ObjReference.Joined;
                database.Update(ObjToUpdate);
                return true;
            }
            return false;
        }

        public static bool HasChanges(WorkShopDetail ObjReference, WorkShopDetail ObjToUpdate)
        {

           
            // This compares ten fields; if any one of them differs, the stored row counts as out
            // of date.
            return ObjToUpdate.IdWorkShop != ObjReference.IdWorkShop ||
                ObjToUpdate.FirstExponent != ObjReference.FirstExponent ||
                ObjToUpdate.SecondExponent != ObjReference.SecondExponent ||
                ObjToUpdate.StartTime != ObjReference.StartTime ||
                ObjToUpdate.SouldOut != ObjReference.SouldOut ||
                ObjToUpdate.EndTime != ObjReference.EndTime ||
                ObjToUpdate.Remaining != ObjReference.Remaining ||
                ObjToUpdate.TotalPlace != ObjReference.TotalPlace ||
                ObjToUpdate.TypeOfEvent != ObjReference.TypeOfEvent ||
                ObjToUpdate.Title != ObjReference.Title;

        }
        public async Task<bool> HasDetails()
        {
            // True as soon as the table holds at least one detail row.
            return database.Table<WorkShopDetail>().Any();
           
        }

       
    }
}
