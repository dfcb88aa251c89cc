/*
 * Each test drives the app as a user would, through Phone's text commands such as tap, type, pick,
 * check, wait, offline and online. It then checks three things: the screen text those commands
 * return, the page in Platform.TopPage, and the state that TokenController and LoginController
 * keep. Most tests start from a fresh sign-up or a signed-out start, so no test depends on an
 * account made by another. Shows is the one helper that fails a test on the screen's own text. The
 * theory at the end runs a whole semicolon-separated script per row.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using MyCompanion.DataBase;
using MyCompanion.DataBase.Controllers;
using MyCompanion.Helper;
using ValtaRa.Droid;
using ValtaRa.Views;
using Xunit;

namespace ValtaRa.Tests
{
    // The account jobs, from the sign-in page as a user does them.
    public class AccountTests
    {
        /// <summary>
        /// Fills every sign-up field except password confirmation, email address and the terms box.
        /// Each theory row appends the rest, leaving out or breaking exactly one check. With Form
        /// alone plus "tap Confirm", the empty confirmation and email give "Please complete all
        /// fields". A confirmation of secret2 against secret1 gives "Please re-enter password".
        /// Leaving out "check Click here" gives the terms message.
        /// </summary>
        const string Form = "tap Create an account;type First name=Ada;type Last name=Lovelace;type Password=secret1;pick Finland;";

        /// <summary>The screen once it shows the text (an answer from the server may take a while).</summary>
        static string Shows(string text)
        {
            // The returned screen is also the assertion message, so a screen starting with "!"
            // fails the test and shows what was on it.
            var screen = Phone.Do("wait " + text);
            Assert.False(screen.StartsWith("!"), screen);
            return screen;
        }

        static string SignUp()
        {
            // A new address on every call keeps tests apart: AnEmailSignsUpOnce shows that signing
            // up an address a second time is refused.
            var email = Phone.NewEmail();
            Phone.SignUp(email);
            return email;
        }

        static void SignIn(string email)
        {
            Phone.Do($"type Email address={email}");
            // secret1 is the same password the Form prefix types.
            Phone.Do("type Password=secret1");
            Phone.Do("tap LOGIN");
        }

        [Fact]
        public void AnEmailSignsUpOnce()
        {
            var email = SignUp();
            Assert.IsType<HomeView>(Platform.TopPage);

            // The second sign-up of the same address must stop at the "already exists" message.
            Phone.SignUp(email);
            Shows("That user already exists, please enter a different email address");
        }

        [Fact]
        public void PrivacyPoliciesShowTheServersPdfAndGoBackToTheForm()
        {
            Phone.StartSignedOut();
            Phone.Do("tap Create an account");
            Phone.Do("tap See privacy policies.");

            // Waits for "bytes)", the end of the pdf line that the regex below matches in full,
            // because the PDF comes from the server and may take a while.
            var screen = Shows("bytes)");
            Assert.Contains("PRIVACY POLICIES", screen);
            Assert.Matches(@"\(pdf .*/Privacy_Policy\.pdf, \d+ bytes\)", screen);
            // The back-arrow icon must return to the sign-up form, whose screen shows "CREATE AN
            // ACCOUNT".
            Assert.Contains("CREATE AN ACCOUNT", Phone.Do("tap fas-arrow-alt-circle-left"));
        }

        [Fact]
        public void SigningInOpensHome()
        {
            var email = SignUp();
            Phone.StartSignedOut();

            SignIn(email);
            var screen = Shows("PROFILE");
            Assert.IsType<HomeView>(Platform.TopPage);
            Assert.Contains("(image inprogress.png)", screen);
        }

        [Theory]
        [InlineData(25, true)]
        [InlineData(23, false)]
        public void TheAppStaysSignedInWhileTheTokenRunsMoreThanADay(int hoursLeft, bool signedIn)
        {
            SignUp();
            // Restarts with the token from the sign-up but a new expiry. With 25 hours left the
            // app opens HomeView and keeps CurrentLogin; with 23 hours it opens LoginView and
            // CurrentLogin is null.
            Phone.StartWithToken(TokenController.Instance.GetToken(), DateTime.Now.AddHours(hoursLeft));
            Assert.Equal(signedIn ? typeof(HomeView) : typeof(LoginView), Platform.TopPage.GetType());
            Assert.Equal(signedIn, LoginController.Instance.CurrentLogin != null);
        }

        [Fact]
        public void ForgotPasswordMailsTheAccount()
        {
            var email = SignUp();
            Phone.StartSignedOut();
            Phone.Do("tap Forgot password?");
            Phone.Do($"type Email address={email}");
            Phone.Do("tap SEND");

            // After SEND the email field reads empty, and exactly one mail reached the address.
            Assert.Contains("[Email address: ]", Shows("The e-mail was successfully sent."));
            Assert.Single(Phone.Mails(email));
        }

        [Fact]
        public void ProfileSavesToTheServer()
        {
            SignUp();
            Platform.Start();
            Phone.Do("tap PROFILE");
            Shows("Lovelace");
            Phone.Do("type Last name=Byron");
            Phone.Do("pick Sweden");
            var changed = Phone.NewEmail();
            Phone.Do($"type Email address={changed}");
            Phone.Do("tap SAVE");
            Shows("ALERT Success");
            // With the password fields left empty, the new token is asked with the stored password.
            Assert.Equal(changed, LoginController.Instance.CurrentLogin.UserName);
            Phone.Do("tap Ok");
            Phone.Do("type Password=one");
            Phone.Do("type Password confirmation=two");
            // A confirmation that differs from the password is caught by the app, which shows
            // "Invalid Password".
            Assert.Contains("ALERT Invalid Password", Phone.Do("tap SAVE"));

            // Another start, then a congress page's "2": the form comes from the server.
            Platform.Start();
            Phone.Do("tap comingsoon.png");
            Phone.Do("tap 2");
            var screen = Shows("Byron");
            Assert.Contains("MY ACCOUNT", screen);
            // "Byron" and Sweden can only come from what SAVE stored, since the app was started
            // afresh.
            Assert.Contains("{Country: Sweden,", screen);
        }

        [Fact]
        public void DeletingTheAccountRemovesItFromTheServer()
        {
            // A deletion the server refuses (it forgot the token, and a password reset asked on
            // another phone keeps the app from signing in again) keeps the user signed in.
            var email = SignUp();
            // Posts the reset form straight to the server with the account's email, outside the
            // app.
            Phone.Server.Send(new HttpRequestMessage(HttpMethod.Post, Constantes.PostResetPassword) { Content = new FormUrlEncodedContent(new[] { KeyValuePair.Create("email", email) }) });
            Phone.StaleToken();
            Phone.Do("tap PROFILE");
            Phone.Do("tap DELETE ACCOUNT");
            Phone.Do("tap DELETE");
            Assert.IsType<HomeView>(Platform.TopPage);
            Assert.NotNull(LoginController.Instance.CurrentLogin);

            // With a token the server forgot, the profile signs in again and the deletion carries
            // the new token.
            email = SignUp();
            Phone.StaleToken();
            Phone.Do("tap PROFILE");
            // The question must appear, and CANCEL must close it without deleting; only the second
            // DELETE ACCOUNT then DELETE go through.
            Assert.Contains("Do you want to delete your account?", Phone.Do("tap DELETE ACCOUNT"));
            Assert.DoesNotContain("Do you want to delete your account?", Phone.Do("tap CANCEL"));
            Phone.Do("tap DELETE ACCOUNT");
            Phone.Do("tap DELETE");

            Shows("Create an account");
            Assert.IsType<LoginView>(Platform.TopPage);
            // Signing in with the deleted address must fail, which shows the account is gone from
            // the server and not only from the phone.
            SignIn(email);
            Shows("ALERT Invalid username: Please try again");
        }

        [Fact]
        public void LoggingOutWipesTheTablesSoTheNextStartSignsIn()
        {
            SignUp();
            Phone.Do("tap PROFILE");
            Phone.Do("tap LOGOUT");
            Assert.IsType<LoginView>(Platform.TopPage);

            // A new start must still show LoginView: logging out cleared both the stored token and
            // the login, so nothing signs in by itself.
            Platform.Start();
            Assert.IsType<LoginView>(Platform.TopPage);
            Assert.Null(TokenController.Instance.GetToken());
            Assert.Null(LoginController.Instance.CurrentLogin);
        }

        [Theory]
        [InlineData(Form + "tap Confirm", "ALERT Please complete all fields")]
        [InlineData(Form + "type Password confirmation=secret1;type Email address=ada@bad;check Click here;tap Confirm", "Please re-enter your email address")]
        [InlineData(Form + "type Password confirmation=secret2;type Email address=ada@example.com;check Click here;tap Confirm", "Please re-enter password")]
        [InlineData(Form + "type Password confirmation=secret1;type Email address=ada@example.com;tap Confirm", "Please review and agree to the terms")]
        [InlineData("type Email address=nobody@example.com;type Password=wrong;tap LOGIN", "ALERT Invalid username: Please try again")]
        [InlineData("type Email address=ada@bad;type Password=secret1;tap LOGIN", "ALERT Please check your email.")]
        [InlineData("offline;type Email address=ada@example.com;type Password=secret1;tap LOGIN", "An internet connection is required")]
        [InlineData("tap Forgot password?;type Email address=nobody@example.com;tap SEND", "The account doesn't exist")]
        [InlineData("tap Forgot password?;type Email address=ada@bad;tap SEND", "ALERT Please check your email.")]
        [InlineData("tap Forgot password?;type Email address=nobody@example.info;tap SEND", "The account doesn't exist")]
        public void FormsShowWhatTheirChecksCatch(string commands, string shown)
        {
            Phone.StartSignedOut();
            try
            {
                // Commands are split on ';', so no command in a row can contain a semicolon.
                foreach (var command in commands.Split(';'))
                    Phone.Do(command);
                Shows(shown);
            }
            finally
            {
                // Runs even when an assertion fails, so an "offline" row never leaves later tests
                // without a connection.
                Phone.Do("online");
            }
        }
    }
}
