/*
 * Edits the current user's note for the selected congress, stored locally by user name and
 * congress id. The constructor shows the local copy. With internet access, LoadNoteServer fetches
 * the server copy, stores it and shows it unless the text was edited meanwhile. Back saves the
 * note locally, posts it to the server and navigates back.
 */
using MyCompanion.DataBase.Controllers;
using MyCompanion.DataBase.Models;
using MyCompanion.Helper;
using MyCompanion.Models;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ValtaRa.ViewModels
{
    public class NoteViewModel : BaseViewModel
    {
        INavigationService _navigationService;
        /// <summary>
        /// The selected congress's IdWS as text. Together with the user name it keys the local
        /// note.
        /// </summary>
        string congressId;

        public NoteViewModel(INavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;
            // The server load is started without awaiting it. The local note is read just below,
            // and Note is replaced again when the server reply arrives, unless the user has
            // changed it meanwhile.
            if (!CheckInternetAccess())
            {
                ShowAlert("Information", "An internet connection is required", "Ok");
            }
            else
            {
                LoadNoteServer();
            }
            congressId = CongressController.Instance.ItemSelected.IdWS.ToString();

            Notes note = GetNote();
            if (note != null)
                Note = note.Comment;
            // SaveNotes is not awaited, but it writes the local store before its first await. The
            // note is therefore stored before navigation starts, while the post to the server may
            // still be running.
            Back = new Command(async () => {
                SaveNotes();
                await _navigationService.GoBackAsync();
            });
        }

        private async System.Threading.Tasks.Task LoadNoteServer()
        {
            string noteServer = await  GetString(string.Format("{0}?applicationUser_Id={1}&congress_id={2}",Constantes.NoteServer, 
                LoginController.Instance.CurrentLogin.UserName, CongressController.Instance.ItemSelected.IdWS),false);
            // Read again after the reply, so shown is the stored text that the view started with,
            // or null when no note was stored.
            Notes note = GetNote();
            string shown = note?.Comment;
            // The server sends the text "null" when the user has no note. Otherwise the JSON
            // string is read into the note's text before storing.
            if (note != null && noteServer != "null")
            {
                note.Comment = Newtonsoft.Json.JsonConvert.DeserializeObject<string>(noteServer);
                NotesController.Instance.AddOrUpdate(note);
            }
            else if (noteServer != "null")
            {
                NotesController.Instance.AddOrUpdate(new Notes()
                {
                    Comment = Newtonsoft.Json.JsonConvert.DeserializeObject<string>(noteServer),
                    CongressId = CongressController.Instance.ItemSelected.IdWS.ToString(),
                    UserId = LoginController.Instance.CurrentLogin.UserName
                });
            }
            // Note is replaced only when it still equals that text. Example: stored "a", server
            // "b", user typed "c": Note stays "c" while the store now holds "b", until Back saves
            // "c".
            if (Note == shown)
                Note = GetNote()?.Comment;
        }

        /// <summary>
        /// Callers treat a null result as no stored note for this user and congress.
        /// </summary>
        private Notes GetNote()
        {
            string user = LoginController.Instance.CurrentLogin.UserName;
            return NotesController.Instance.GetForUserAndCongressId(user, congressId);
        }

        string _note;
        public string Note
        {
            get
            {
                return _note;
            }
            set
            {
                _note = value;
                RaisePropertyChanged(nameof(Note));
            }
        }

        public async void SaveNotes()
        {
            string user = LoginController.Instance.CurrentLogin.UserName;
            // Stores the text under the same user and congress key that GetNote reads.
            NotesController.Instance.AddOrUpdate(new Notes() { CongressId = congressId, UserId = user, Comment = Note });


            //Send to the server
           var content = new FormUrlEncodedContent(new List<KeyValuePair<string, string>>() {
                new KeyValuePair<string, string>( "ApplicationUser_Id", user),
                new KeyValuePair<string, string>( "Congress_Id", congressId),
                new KeyValuePair<string, string>( "Comment", Note)
            });
            // The form fields ApplicationUser_Id, Congress_Id and Comment carry the same values as
            // the local save.
            await PostRequest(Constantes.PostNote, content);
        }

        public Command Back { get; set; }
    }
}
