/*
 * Keeps one note per user and congress pair. `AddOrUpdate` inserts the first note and afterwards
 * only replaces its comment.
 */
using System;
using SQLite;
using System.Collections.Generic;
using System.Linq;
using MyCompanion.DataBase.Models;

namespace MyCompanion.DataBase.Controllers
{
    public class NotesController : BaseController<Notes, NotesController>
    {
        public NotesController()
        {
            CreateTable();
        }


        public void AddOrUpdate(Notes notes)
        {
            // `SingleOrDefault` throws if two notes already exist for the same user and congress.
            var note = database.Table<Notes>().SingleOrDefault(c => c.CongressId == notes.CongressId && c.UserId == notes.UserId);

            if (note == null)
            {
                // `CreatedDate` is set only on insert, and `UpdateDate` only on update.
                notes.CreatedDate = DateTime.Now;
                database.Insert(notes);
            }
            else
            {
                note.UpdateDate = DateTime.Now;
                // Only `Comment` is copied from the incoming note. Its other fields are ignored.
                note.Comment = notes.Comment;
                database.Update(note);
            }

        }

        public List<Notes> GetAll()
        {
            return database.Table<Notes>().ToList();
        }

        public Notes GetForUserAndCongressId(string userId, string congressId)
        {
            return database.Table<Notes>().SingleOrDefault(c => c.UserId == userId && c.CongressId == congressId);
        }

    }
}
