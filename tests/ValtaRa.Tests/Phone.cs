// Test helper: the app on the Android stand-in as ./start runs it (the back end is the one ./test
// starts), with a personal folder of its own for this test run.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using MyCompanion.DataBase;
using MyCompanion.DataBase.Controllers;
using ValtaRa.Controllers;
using ValtaRa.Droid;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ValtaRa.Tests
{
    public static class Phone
    {
        static readonly Finger Finger = new Finger();

        /// <summary>The back end that ./test starts, reached as another phone would reach it.</summary>
        public static readonly HttpClient Server = new HttpClient { BaseAddress = new Uri(Environment.GetEnvironmentVariable("VALTARA_SERVICES")) };

        static Phone()
        {
            var home = Path.Combine(Path.GetTempPath(), "valtara-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            Environment.SetEnvironmentVariable("HOME", home);
            Platform.Init();
        }

        /// <summary>The screen after the command, as ./start prints it.</summary>
        public static string Do(string command) => Finger.Do(command);

        /// <summary>Starts the app with the local tables wiped, as after a logout.</summary>
        public static string StartSignedOut()
        {
            Platform.Run(() =>
            {
                TokenController.Instance.DeleteAll();
                LoginController.Instance.DeleteAll();
                NewsController.Instance.DeleteAll();
                WorkShopsController.Instance.DeleteAll();
                WorkShopsDetailController.Instance.DeleteAll();
                CongressController.Instance.DeleteAll();
                NotesController.Instance.DeleteAll();
                ImageAssetController.Instance.DeleteAll();
                UserInfoController.Instance.DeleteAll();
                CalendarEventsController.Instance.DeleteAll();
            });
            // A new process: no congress chosen.
            Platform.Run(() => CongressController.Instance.ItemSelected = null);
            Platform.Start();
            return Do("show");
        }

        /// <summary>Starts the app with that token stored in place of the one it had.</summary>
        public static void StartWithToken(string token, DateTime expires)
        {
            Platform.Run(async () =>
            {
                await TokenController.Instance.DeleteAll();
                await TokenController.Instance.AddToken(new Token { access_token = token, expires = expires });
            });
            Platform.Start();
        }

        /// <summary>Starts the app with a stored token that the server no longer takes (as when it forgot it).</summary>
        public static void StaleToken() => StartWithToken("stale", DateTime.Now.AddDays(14));

        /// <summary>A new account's email address.</summary>
        public static string NewEmail() => $"user{Guid.NewGuid():N}@example.com";

        /// <summary>From HOME, a banner's congress list (filled once the server answers), then that congress's menu.</summary>
        public static string OpenCongress(string banner = "inprogress.png", string name = "INTERNATIONAL ENDODONTIC CONGRESS")
        {
            Do("tap " + banner);
            Do("wait " + name);
            return Do("select " + name);
        }

        /// <summary>The server's mails to that address (its outbox, VALTARA_OUTBOX).</summary>
        public static string[] Mails(string to) =>
            File.ReadAllText(Environment.GetEnvironmentVariable("VALTARA_OUTBOX")).Split("----\n").Where(m => m.StartsWith($"To: {to}\n")).ToArray();

        /// <summary>Creates the account through CREATE AN ACCOUNT; returns HomeView's screen once it shows.</summary>
        public static string SignUp(string email, string password = "secret1")
        {
            StartSignedOut();
            Do("tap Create an account");
            Do("type First name=Ada");
            Do("type Last name=Lovelace");
            Do($"type Email address={email}");
            Do($"type Password={password}");
            Do($"type Password confirmation={password}");
            Do("pick Finland");
            Do("check Click here");
            Do("tap Confirm");
            return Do("wait PROFILE");
        }
    }
}
