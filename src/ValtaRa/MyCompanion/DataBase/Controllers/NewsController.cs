/*
 * Holds news items locally, keyed to the web service by `IDWS`. `GetLastIDNews` gives the highest
 * stored `IDWS`. `UpdateNew` and `HasChange` compare a fresh server copy against a stored row and
 * write only when one of seven fields differs. `GetNews` splits general news from news for one
 * congress.
 */
using System.Collections.Generic;
using System.Linq;
using MyCompanion.DataBase.Models;

namespace MyCompanion.DataBase.Controllers
{
    public class NewsController : BaseController<News, NewsController>
    {
        public NewsController()
        {
            CreateTable();
        }

        public int GetLastIDNews()
        {
            // `Max` throws on an empty sequence, so an empty table returns 0 instead.
            if (database.Table<News>().Any())
            {
            
                 return database.Table<News>().Max(a => a.IDWS);
                
            }
            return 0;
        }

        public Models.News GetNew(int idWebServices)
        {
            return database.Table<Models.News>()
                .FirstOrDefault(a => a.IDWS == idWebServices);
        }

        public List<Models.News> GetNews(bool isGeneral, string idCongress)
        {

            // General news means rows whose `Congress_Id` is null. The stored `IsGeneral` flag is
            // not used by this filter.
            if (isGeneral)
            {
                return database.Table<Models.News>().Where(c => c.Congress_Id == null).ToList();
            }

            return database.Table <Models.News>().Where(c => c.Congress_Id == idCongress).ToList();
        }

        public void AddNew(Models.News newItem)
        {
            database.Insert(newItem);

          
        }

        public void DeleteNew(Models.News newItem)
        {
            database.Delete(newItem);
        }

        /// <summary>
        /// Copies only the seven fields that `HasChange` checks. The stored row keeps its `Id`,
        /// `IDWS`, `LocalImage` and `Congress_Id`. It returns true only when a write happened.
        /// </summary>
        public  bool UpdateNew(Models.News ObjReference, News ObjToUpdate)
        {
            var result  = false;
            if (HasChange(ObjReference, ObjToUpdate))
            {
                ObjToUpdate.Title = ObjReference.Title;
                ObjToUpdate.Detail = ObjReference.Detail;
                ObjToUpdate.Date = ObjReference.Date;
                ObjToUpdate.Image = ObjReference.Image;
                ObjToUpdate.Type = ObjReference.Type;
                ObjToUpdate.Status = ObjReference.Status;
                ObjToUpdate.Range = ObjReference.Range;

                database.Update(ObjToUpdate);

                result = true;
            }

            return result;
        }

        /// <summary>
        /// Title, Detail, Date, Image, Type, Status and Range are compared. For example, if only
        /// `Detail` differs, the result is true. A difference only in `LocalImage` gives false.
        /// </summary>
        public static bool HasChange(News ObjReference, News ObjToUpdate)
        {
            return ObjToUpdate.Title != ObjReference.Title ||
                   ObjToUpdate.Detail != ObjReference.Detail ||
                   ObjToUpdate.Date != ObjReference.Date ||
                   ObjToUpdate.Image != ObjReference.Image ||
                   ObjToUpdate.Type != ObjReference.Type ||
                   ObjToUpdate.Status != ObjReference.Status ||
                   ObjToUpdate.Range != ObjReference.Range;
        }
    }
}
