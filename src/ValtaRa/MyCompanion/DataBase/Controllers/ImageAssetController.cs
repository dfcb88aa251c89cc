/*
 * Stores image records and queries them by user and congress, or by blob address. The add, update
 * and delete methods pass straight to the SQLite connection.
 */
using System.Collections.Generic;
using System.Linq;
using MyCompanion.DataBase.Models;
using SQLite;

namespace MyCompanion.DataBase.Controllers
{
    public class ImageAssetController : BaseController<ImageAssets, ImageAssetController>
    {
        public ImageAssetController()
        {
            CreateTable();
        }

        public void Add(ImageAssets image)
        {
            database.Insert(image);
        }

        public void Delete(ImageAssets image)
        {
            database.Delete(image);
        }

        public List<ImageAssets> FilterForUserAndCongress(string user ,string congressId)
        {
            // Both ids must match exactly. A row for the same congress but another user is left
            // out.
            return database.Table<ImageAssets>().Where(c => c.Congress_Id == congressId && c.ApplicationUser_Id == user).ToList();
        }


        public void Update(ImageAssets image)
        {
            database.Update(image);
        }


        public bool Exists(string blob_url)
        {
            // True when any row has exactly this `Blob_Url`.
            return database.Table<ImageAssets>().Any(c => c.Blob_Url == blob_url);
        }

    }
}
