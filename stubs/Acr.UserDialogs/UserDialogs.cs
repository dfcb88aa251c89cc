// Stand-in for Acr.UserDialogs (not served here): alerts, confirms and the loading indicator go
// through Xamarin.Forms' own alert and busy messages, which the platform shows and answers.
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        IDisposable Alert(string message, string title = null, string okText = null);
        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null);
        void ShowLoading(string title = null);
        void HideLoading();
    }

    public class UserDialogs : IUserDialogs
    {
        public static IUserDialogs Instance { get; } = new UserDialogs();

        static Page Sender => Application.Current?.MainPage;

        /// <summary>
        /// This returns null, unlike Acr.UserDialogs, which returns a disposable that dismisses the
        /// alert.
        /// </summary>
        public IDisposable Alert(string message, string title = null, string okText = null)
        {
            MessagingCenter.Send(Sender, "Xamarin.SendAlert", new AlertArguments(title, message, null, okText ?? "Ok"));
            return null;
        }

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null)
        {
            var arguments = new AlertArguments(title, message, okText ?? "Ok", cancelText ?? "Cancel");
            MessagingCenter.Send(Sender, "Xamarin.SendAlert", arguments);
            return arguments.Result.Task;
        }

        /// <summary>
        /// The title is ignored here; Acr.UserDialogs shows it with the spinner.
        /// </summary>
        public void ShowLoading(string title = null) => MessagingCenter.Send(Sender, "Xamarin.BusySet", true);

        public void HideLoading() => MessagingCenter.Send(Sender, "Xamarin.BusySet", false);
    }
}
