/*
 * View model for the privacy policy popup; its cancel command goes back one page through the
 * injected Prism navigation service.
 */
using Prism.Navigation;
using Xamarin.Forms;

namespace ValtaRa.ViewModels
{
    public class PrivacyPoliciesPopUpViewModel : BaseViewModel
    {
        public Command CancelCommand { get; set; }

        public PrivacyPoliciesPopUpViewModel(INavigationService navigationService)
        {
            CancelCommand = new Command(() => {
                navigationService.GoBackAsync();
            });
        }
    }
}
