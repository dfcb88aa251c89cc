/*
 * Lists the documents of the selected congress and emails a chosen subset to the logged-in user.
 * GetDocuments queries the service with the selected congress's IdWS and stores the result in
 * Data, whose items carry a Selected flag set from the view. UploadSelectedData checks
 * connectivity and selection, then shows a loading dialog and calls SendEmail. SendEmail joins the
 * selected ids into a comma list and posts to the email service on a background task.
 * SendEmailRequest hides the dialog and reports the outcome. The Is*Visible flags drive an in-page
 * alert, and ClosePopUp hides all of them together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using MyCompanion.DataBase.Controllers;
using MyCompanion.DataBase.Models;
using MyCompanion.Helper;
using MyCompanion.Models;
using Newtonsoft.Json;
using Xamarin.Forms;
namespace ValtaRa.ViewModels
{
    public class DocumentsViewModel : BaseViewModel
    {

        #region Attributes
        private bool _isLoading;
        private bool _isTitleVisible;
        private bool _isAlertVisible;
        private bool _isButtonVisible;
        string _title = string.Empty;
        string _textAlert = string.Empty;
        private List<Document> _data;
        /// <summary>
        /// Empty when the parameterless constructor is used; it is inserted unescaped into the
        /// email URL, so an empty value yields "congressId=" with nothing after it.
        /// </summary>
        private string congressId;
        public List<Document> Data
        {
            get { return _data; }
            set
            {
                _data = value;
                RaisePropertyChanged("Data");
            }
        }

        /// <summary>
        /// Declared async void, so callers cannot await it; Data is set only when the fetch
        /// completes, and the list updates through Data's change notification.
        /// </summary>
        public async void GetDocuments()
        {
            // The id comes from the globally selected congress, not from the congressId field;
            // IdWS 12 gives "?id=12", and with no selected congress the query becomes "?id=0".
            Data = await GetDataWS<Document>($"{Constantes.GetCongressDocuments}?id={(string.IsNullOrEmpty(BaseController<Congress, CongressController>.Instance.ItemSelected?.IdWS.ToString()) ? "0" : BaseController<Congress, CongressController>.Instance.ItemSelected.IdWS.ToString())}");
        }
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                RaisePropertyChanged("IsLoading");
            }
        }
        public bool IsTitleVisible
        {
            get { return _isTitleVisible; }
            set
            {
                _isTitleVisible = value;
                RaisePropertyChanged("IsTitleVisible");
            }
        }
        public bool IsAlertVisible
        {
            get { return _isAlertVisible; }
            set
            {
                _isAlertVisible = value;
                RaisePropertyChanged("IsAlertVisible");
            }
        }
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
                RaisePropertyChanged("Title");
            }
        }
        public string TextAlert
        {
            get
            {
                return _textAlert;
            }
            set
            {
                _textAlert = value;
                RaisePropertyChanged("TextAlert");
            }
        }
        public bool IsButtonVisible
        {
            get { return _isButtonVisible; }
            set
            {
                _isButtonVisible = value;
                RaisePropertyChanged("IsButtonVisible");
            }
        }

        public ICommand ActionCommand { get; set; }
        public ICommand UploadCommand { get; set; }
        #endregion

        #region Constructors
        public DocumentsViewModel()
        {
            UploadCommand = new Command(UploadSelectedData);
            ActionCommand = new Command(ClosePopUp);
            congressId = string.Empty;
            // Runs the fetch on the thread pool so construction does not wait for the request.
            Task.Run(() => { GetDocuments(); });
            BackCommand = new Command(() => MessagingCenter.Send("0", "Back"));
        }

        /// <summary>
        /// Unlike the parameterless constructor, this one calls GetDocuments directly and sets
        /// IsInfoCongress; the congressId passed here is later sent with the email request.
        /// </summary>
        public DocumentsViewModel(Page currentPage, string congressId)
        {
            UploadCommand = new Command(UploadSelectedData);
            ActionCommand = new Command(ClosePopUp);
            this.congressId = congressId;
            GetDocuments();
            IsInfoCongress = true;
            BackCommand = new Command(() => MessagingCenter.Send("0",
                                 "Back"));
        }

        private void UploadSelectedData()
        {
            if (!CheckInternetAccess())
            {
                ShowAlert("Information", "Internet required to use this feature", "Ok");
                return;
            }

            if (Data != null)
            {
                // Data that is null or has nothing selected both fall through to the alert at the
                // end of the method.
                if (Data.Any(e => e.Selected == true))
                {
                    var login = BaseController<Login, LoginController>.Instance.CurrentLogin;
                    // The loading dialog shown here is closed only inside SendEmailRequest, on both the
                    // success and the failure path.
                    ShowLoading();
                    // The recipient is the current login's UserName, and the full name is built as
                    // "First Last".
                    SendEmail(login.UserName, Data.Where(c => c.Selected == true).ToList(), $"{login.FirstName} {login.LastName}");
                    return;
                }
            }
            ShowAlert("Information", "Please select at least one document to send by email", "Ok");
        }

        private void ShowLoading()
        {
            UserDialogs.Instance.ShowLoading("Waiting...");
        }
        /// <summary>
        /// Hides the alert, its button and its title together, so none of them remains visible on
        /// its own.
        /// </summary>
        private void ClosePopUp()
        {
            IsAlertVisible = false;
            IsButtonVisible = false;
            IsTitleVisible = false;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Builds the ids as a comma list, so selected ids 3, 7 and 9 give "3,7,9".
        /// </summary>
        void SendEmail(string email, List<Document> documentList, string name)
        {
            StringBuilder str = new StringBuilder();
            foreach (var item in documentList)
            {
                if(string.IsNullOrEmpty(congressId))
                {
                    // An item gets no trailing comma when it is documentList.Last(), so the list
                    // never ends in a comma.
                    str.Append(item == documentList.Last() ? $"{item.Id}" : $"{item.Id},");
                }
                else
                {
                    str.Append(item == documentList.Last() ?  $"{item.Id}" : $"{item.Id},");
                }
            }

            // The email value is appended right after Constantes.ServiceSendEmail, so that
            // constant supplies the start of the query. Only the email and the name are escaped.
            var url = $"{Constantes.ServiceSendEmail}{Uri.EscapeDataString(email)}&documents={str}&fullname={Uri.EscapeDataString(name)}&congressId={congressId}";
            // Not awaited: UploadSelectedData returns immediately, and the loading dialog stays up
            // until SendEmailRequest finishes.
            Task.Run(() => SendEmailRequest(url));
        }
        async Task SendEmailRequest(string url)
        {
            try
            {
                // Only a success status counts as sent; any other status, like an exception, leads
                // to the error alert.
                using (response = await client.PostAsync(url, new StringContent(string.Empty)))
                {
                    response.EnsureSuccessStatusCode();
                    UserDialogs.Instance.HideLoading();
                    // The assignment inside the argument also stores the success text in
                    // TextAlert, besides showing it.
                    ShowAlert("Information", TextAlert = "Documents sent to your mailbox!", "Ok");
                }
            }
            catch (Exception)
            {
                UserDialogs.Instance.HideLoading();
                ShowAlert("Error", "An error ocurred. Try again.", "OK");
            }
        }

        #endregion
        /// <summary>
        /// Id is what gets joined into the email request; Selected is set on the client and decides
        /// which items are sent.
        /// </summary>
        public class Document
        {
            public int Id { get; set; }
            public string UrlImage { get; set; }
            public string Title { get; set; }
            public bool Selected { get; set; }
        }

        public Command BackCommand { get; set; }
    }
}
