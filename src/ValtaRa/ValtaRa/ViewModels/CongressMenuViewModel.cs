/*
 * Shows the congress that CongressController has selected on the congress menu page, as read-only
 * name and date text plus one navigation command per section. Everything is fixed in the
 * constructor. The selection is read once, and each command only calls the injected Prism
 * navigation service with a page name; news and documents also pass a setPosition parameter.
 */
using MyCompanion.DataBase.Controllers;
using Prism.Navigation;
using Xamarin.Forms;

namespace ValtaRa.ViewModels
{
    /// <summary>
    /// Menu of the selected congress: its name and dates, and one command per section. News and
    /// brochures open HomeView on that congress's tab; the other sections open their own pages.
    /// </summary>
    public class CongressMenuViewModel : BaseViewModel
    {
        INavigationService _navigationService;

        public CongressMenuViewModel(INavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;
            // The selection is read only here, so a later change of ItemSelected is not reflected.
            // With no selection, Name and DateFormat stay null.
            var congress = CongressController.Instance.ItemSelected;
            Name = congress?.Name;
            DateFormat = congress?.DateFormat;
            Back = new Command(async () => await BackNavigate());
            WorkshopCommand = NavigateCommand("WorkshopCalendar");
            CongressNews = new Command(async () => await _navigationService.NavigateAsync("HomeView", new NavigationParameters { { "setPosition", 1 } }));
            CongressDocuments = new Command(async () => await _navigationService.NavigateAsync("HomeView", new NavigationParameters { { "setPosition", 2 } }));
            MapsCommand = NavigateCommand("MapsView");
            PublicTransportationCommand = NavigateCommand("PublicTransportation");
            CityGuideCommand = NavigateCommand("CityGuide");
            NotesCommand = NavigateCommand("NoteView");
            CongressPothosCommand = NavigateCommand("CongressPhotos");
        }

        /// <summary>
        /// Each command built here navigates by page name alone, with no parameters, awaiting
        /// NavigateAsync inside the command's async lambda.
        /// </summary>
        Command NavigateCommand(string page) => new Command(async () => await _navigationService.NavigateAsync(page));

        public string Name { get; }
        public string DateFormat { get; }
        public Command Back { get; }
        public Command WorkshopCommand { get; }
        public Command CongressNews { get; }
        public Command CongressDocuments { get; }
        public Command MapsCommand { get; }
        public Command PublicTransportationCommand { get; }
        public Command CityGuideCommand { get; }
        public Command CongressPothosCommand { get; }
    }
}
