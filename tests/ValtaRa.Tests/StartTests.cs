/*
 * Starts signed out and checks that the login view, bound to its view model, shows the login
 * button and the create-account link.
 */
using ValtaRa.Droid;
using ValtaRa.ViewModels;
using ValtaRa.Views;
using Xunit;

namespace ValtaRa.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheAppOpensOnTheSignInPage()
        {
            var screen = Phone.StartSignedOut();

            Assert.IsType<LoginView>(Platform.TopPage);
            Assert.IsType<LoginViewModel>(Platform.TopPage.BindingContext);
            Assert.Contains("<LOGIN>", screen);
            Assert.Contains("Create an account", screen);
        }
    }
}
