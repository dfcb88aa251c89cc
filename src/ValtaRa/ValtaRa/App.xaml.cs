/*
 * Boots the Prism application with a DryIoc container. The constructors hand an optional platform
 * initializer to the Prism base, which calls RegisterTypes to map each page to its view model and
 * then calls OnInitialized. OnInitialized loads the XAML resources, registers the icon fonts,
 * starts App Center and opens the login page.
 */
using ValtaRa.ViewModels;
using ValtaRa.Views;
using ValtaRa.Views.Popup;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Plugin.Iconize;
using Plugin.Iconize.Fonts;
using Prism;
using Prism.DryIoc;
using Prism.Ioc;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValtaRa
{
    public partial class App : PrismApplication
    {


        /// <summary>
        /// Chains with a null initializer, so no platform-specific types are added to the
        /// container.
        /// </summary>
        public App() : this(null)
        {

        }
        public App(IPlatformInitializer initializer) : base(initializer)
        {
             
        }

        protected override async void OnInitialized()
        {
            // Loads App.xaml resources before any page is created, so pages can use them.
            InitializeComponent();
            
            // Registers three Font Awesome sets so icon controls can find glyphs in any of them.
            Iconize.With(new FontAwesomeRegularModule())
                .With(new FontAwesomeBrandsModule())
                .With(new FontAwesomeSolidModule());

            // One semicolon-separated string holds a key per platform, and the SDK uses the entry
            // for the running platform.
            AppCenter.Start("android={android-app-secret};" +
                   "ios={ios-app-secret};",
                   typeof(Analytics), typeof(Crashes));




            // No custom names are given at registration, so "LoginView" is the view's class name.
            await NavigationService.NavigateAsync("LoginView");
        }

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {        
            // NavigationPage is registered so navigation paths can wrap pages in it.
            containerRegistry.RegisterForNavigation<NavigationPage>();
            containerRegistry.RegisterForNavigation<LoginView, LoginViewModel>();
            containerRegistry.RegisterForNavigation<CreateUser, CreateUserViewModel>();
            containerRegistry.RegisterForNavigation<HomeView, HomeViewModel>();
            containerRegistry.RegisterForNavigation<ForgotPassword, ForgotViewModel>();
            containerRegistry.RegisterForNavigation<Congress, CongressViewModel>();
            containerRegistry.RegisterForNavigation<CongressMenu, CongressMenuViewModel>();        
            containerRegistry.RegisterForNavigation<WorkshopCalendar, WorkshopCalendarViewModel>();
            containerRegistry.RegisterForNavigation<CityGuide, CityGuideViewModel>();            
            containerRegistry.RegisterForNavigation<WorkshopDetail, WorkshopDetailViewModel>();
            containerRegistry.RegisterForNavigation<PublicTransportation, PublicTransportationViewModel>();
            containerRegistry.RegisterForNavigation<CongressPhotos, CongressPhotosViewModel>();
            containerRegistry.RegisterForNavigation<NoteView, NoteViewModel>();
            containerRegistry.RegisterForNavigation<MapsView, MapsViewModel>();
            
            containerRegistry.RegisterForNavigation<PrivacyPoliciesPopUp ,PrivacyPoliciesPopUpViewModel>();
        }
    }
}
