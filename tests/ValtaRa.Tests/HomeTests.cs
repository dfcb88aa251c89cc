/*
 * Drives the signed-up home screen and the current congress's menu by sending text commands to
 * Phone.Do, then searches the screen text it returns for news, documents, banners and menu
 * sections. SignUp and OpenCurrentCongressMenu create a fresh account, and Offline runs an action
 * between the offline and online commands. Several tests also look behind the screen. They change
 * or read the local controllers through Platform.Run, or read a view model's private response
 * field, to check the cache and the request that was actually sent.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using MyCompanion.DataBase.Controllers;
using MyCompanion.DataBase.Models;
using ValtaRa.Droid;
using ValtaRa.ViewModels;
using ValtaRa.Views;
using Xunit;

namespace ValtaRa.Tests
{
    public class HomeTests
    {
        /// <summary>
        /// Returns the new address, so mail checks can read that account's inbox.
        /// </summary>
        static string SignUp()
        {
            var email = Phone.NewEmail();
            Phone.SignUp(email);
            return email;
        }

        /// <summary>Signs up and opens the current congress's menu; returns the email.</summary>
        static string OpenCurrentCongressMenu()
        {
            var email = SignUp();
            Phone.OpenCongress();
            return email;
        }

        static void Offline(Action action)
        {
            try
            {
                Phone.Do("offline");
                action();
            }
            finally
            {
                // Runs in finally, so an assertion that fails inside action still leaves the phone
                // online for later steps.
                Phone.Do("online");
            }
        }

        [Fact]
        public void TheNewsTabListsTheGeneralNewsByRangeAndShowsThemOfflineFromTheCache()
        {
            SignUp();

            Phone.Do("tap NEWS");
            // The wait for the last headline makes sure the list is filled before its order and
            // contents are checked.
            var screen = Phone.Do("wait Root Canal Summit announced");

            // Range 2 before Range 1, although the first is older.
            Assert.InRange(screen.IndexOf("Welcome to ValtaRa"), 0, screen.IndexOf("Root Canal Summit announced"));
            // The date shown must be the DateString of news 2 as the local table holds it.
            Assert.Contains(NewsController.Instance.GetNew(2).DateString, screen);
            Assert.Contains("Registration for the Root Canal Summit in Lisbon is now open.", screen);
            // This item belongs to the current congress's own news and must not appear in the
            // general tab.
            Assert.DoesNotContain("Keynote moved to Hall A", screen);
            // The test leaves the tab and opens it again offline, so the list shown can only come
            // from what was cached.
            Phone.Do("tap HOME");
            Offline(() =>
            {
                Phone.Do("tap NEWS");
                Assert.Contains("Root Canal Summit announced", Phone.Do("wait Root Canal Summit announced"));
            });
        }

        [Fact]
        public void TickedDocumentsAreMailedToTheAccountAndTheBackIconReturnsToThePreviousTab()
        {
            var email = SignUp();
            Phone.Do("tap DOCUMENTS");

            // With nothing ticked, DOWNLOAD shows an alert and sends nothing.
            Assert.Contains("ALERT Information: Please select at least one document to send by email", Phone.Do("tap DOWNLOAD"));
            Phone.Do("tap Ok");
            Phone.Do("check ValtaRa Corporate Brochure");
            Phone.Do("check Product Catalogue");
            // Offline, DOWNLOAD is refused, and the ticks set above are still there for the next
            // tap.
            Offline(() => Assert.Contains("ALERT Information: Internet required to use this feature", Phone.Do("tap DOWNLOAD")));
            Phone.Do("tap Ok");
            Phone.Do("tap DOWNLOAD");
            Phone.Do("wait Documents sent to your mailbox!");

            // Only one mail arrives, so the two refused taps sent nothing.
            var mail = Assert.Single(Phone.Mails(email));
            // Each document line starts with "- ", and its title ends at the first colon; the
            // titles must come in this order.
            Assert.Equal(new[] { "- ValtaRa Corporate Brochure", "- Product Catalogue" },
                mail.Split('\n').Where(l => l.StartsWith("- ")).Select(l => l.Substring(0, l.IndexOf(':'))));
            Phone.Do("tap Ok");
            // The tab open before DOCUMENTS is the one home opens on after sign-up, expected here
            // as index 1.
            Phone.Do("tap fas-arrow-alt-circle-left");
            Assert.Equal(1, ((HomeViewModel)Platform.TopPage.BindingContext).SelectedTabIndex);
        }

        [Fact]
        public void AboutShowsTheCorporateBrochureFromTheAppAssets()
        {
            SignUp();

            // Only the prefix is matched, because the byte count after the comma depends on the
            // asset.
            Assert.Contains("(pdf DS_Corporate_Brochure.pdf, ", Phone.Do("tap ABOUT"));
        }

        [Theory]
        [InlineData("comingsoon.png", "COMING SOON", "Root Canal Summit")]
        [InlineData("inprogress.png", "CURRENT EVENT", "International Endodontic Congress")]
        [InlineData("past.png", "PAST EVENT", "Endo Clinical Days")]
        public void EachBannerListsTheCongressesOfItsKindAndTheLocalTableHoldsExactlyThem(string banner, string title, string name)
        {
            SignUp();
            // Congress 99 is placed in the local table first, so the single-row check below proves
            // that loading the banner's list removed it.
            Platform.Run(() => CongressController.Instance.AddOrUpdateCongress(new MyCompanion.DataBase.Models.Congress { IdWS = 99, Name = "Withdrawn congress" }));

            Phone.Do($"tap {banner}");
            // Names are shown upper-cased, so the wait uses the upper-case form.
            var screen = Phone.Do("wait " + name.ToUpper());

            // The local table must hold only this banner's congress: not those of the other
            // banners, and not id 99.
            var congress = Assert.Single(CongressController.Instance.GetCongress());
            Assert.Equal(name, congress.Name);
            Assert.Contains(title, screen);
            // The start day and the short month name each end a line on the screen.
            Assert.Contains($"- {congress.StartDate:dd}\n", screen);
            Assert.Contains($"{congress.StartDate:MMM}\n", screen);
            Assert.Contains(name.ToUpper(), screen);
            Assert.Contains($"From {congress.StartDate:MM/dd/yyyy} to {congress.EndDate:MM/dd/yyyy}", screen);
            // After the table is wiped, a refresh must fill it again from the server with the same
            // single congress.
            Platform.Run(() => CongressController.Instance.DeleteAll());
            Phone.Do("refresh");
            Assert.Equal(name, Assert.Single(CongressController.Instance.GetCongress()).Name);
        }

        [Fact]
        public void TheCongressMenuShowsNameDatesAndSectionsAndItsHeaderReturnsHomeWithNoCongress()
        {
            OpenCurrentCongressMenu();
            // ItemSelected holds the congress that OpenCurrentCongressMenu opened, and its dates
            // are the ones the menu must show.
            var congress = CongressController.Instance.ItemSelected;

            var menu = Phone.Do("show");

            Assert.IsType<CongressMenu>(Platform.TopPage);
            Assert.Contains("International Endodontic Congress", menu);
            Assert.Contains($"From {congress.StartDate:MM/dd/yyyy} to {congress.EndDate:MM/dd/yyyy}", menu);
            foreach (var section in new[] { "NEWS", "WORKSHOPS", "BROCHURES", "MAPS", "NOTES", "PHOTOS", "PUBLIC TRANSPORT", "CITY GUIDE" })
                Assert.Contains(section, menu);
            // The back icon on the menu returns to the list of current events.
            Assert.Contains("CURRENT EVENT", Phone.Do("tap fas-arrow-alt-circle-left"));
            Phone.Do("select INTERNATIONAL");
            // Tapping 1 after the selection must lead to HomeView with the in-progress banner and
            // leave no congress selected.
            Assert.Contains("(image inprogress.png)", Phone.Do("tap 1"));
            Assert.IsType<HomeView>(Platform.TopPage);
            Assert.Null(CongressController.Instance.ItemSelected);
        }

        [Fact]
        public void CongressNewsShowsOnlyThatCongressWithoutTabsAndItsBackIconReturnsToTheMenuEachTime()
        {
            OpenCurrentCongressMenu();

            // The second visit checks that the back icon still returns to the menu after the news
            // page has been opened once.
            for (var visit = 0; visit < 2; visit++)
            {
                Phone.Do("tap NEWS");
                var news = Phone.Do("wait Keynote moved to Hall A");
                Assert.Contains("Keynote moved to Hall A", news);
                // The screen shows neither general news nor the home tabs (PROFILE).
                Assert.DoesNotContain("Welcome to ValtaRa", news);
                Assert.DoesNotContain("PROFILE", news);
                Phone.Do("tap fas-arrow-alt-circle-left");
                Assert.IsType<CongressMenu>(Platform.TopPage);
            }
        }

        [Fact]
        public void ACongressBrochureIsMailedWithTheCongressId()
        {
            var email = OpenCurrentCongressMenu();

            // The list is captured before any tick, to check which brochures it offers.
            var brochures = Phone.Do("tap BROCHURES");
            Phone.Do("check Abstract Book");
            Phone.Do("tap DOWNLOAD");
            Phone.Do("wait Documents sent to your mailbox!");

            Assert.Contains("Congress Programme", brochures);
            Assert.DoesNotContain("Product Catalogue", brochures);
            var mail = Assert.Single(Phone.Mails(email));
            // The mail carries congress id 1 and lists only the ticked brochure.
            Assert.Contains("(congress id 1)", mail);
            Assert.Contains("- Abstract Book:", mail);
            Assert.DoesNotContain("Congress Programme", mail);
        }

        [Fact]
        public void RefreshAddsUpdatesAndDeletesTheCachedNewsToMatchTheServer()
        {
            SignUp();
            Phone.Do("tap NEWS");
            var news = NewsController.Instance;
            // Through Platform.Run, the cache is made stale: news 1 gets an old title, news 2 is
            // missing, and an extra news 99 is added.
            Platform.Run(() =>
            {
                news.DeleteNew(news.GetNew(1));
                news.DeleteNew(news.GetNew(2));
                news.AddNew(new News { IDWS = 1, Title = "Old title" });
                news.AddNew(new News { IDWS = 99, Title = "Withdrawn news" });
            });
            // The local Id of the stale row, kept to prove that the refresh updates it in place.
            var kept = news.GetNew(1).Id;

            Phone.Do("refresh");
            Phone.Do("wait Root Canal Summit announced");

            // After the refresh the cache holds exactly server ids 1 and 2: 99 is deleted and 2 is
            // added back.
            Assert.Equal(new[] { 1, 2 }, news.GetNews(true, null).Select(n => n.IDWS).OrderBy(id => id));
            Assert.Equal(kept, news.GetNew(1).Id);
            Assert.Equal("Welcome to ValtaRa", news.GetNew(1).Title);
        }

        [Fact]
        public void TheMailRequestListsTheTickedDocumentIdsSeparatedByCommas()
        {
            SignUp();
            var documents = ((HomeViewModel)Platform.TopPage.BindingContext).DocumentsViewModel;

            Platform.Run(() =>
            {
                // Ids 3, 5, 7 and 9 are set, with only 5 left unticked, and the command runs
                // through Platform.Run.
                documents.Data = new[] { 3, 5, 7, 9 }.Select(id => new DocumentsViewModel.Document { Id = id, Selected = id != 5 }).ToList();
                documents.UploadCommand.Execute(null);
            });
            Phone.Do("wait Documents sent to your mailbox!");

            // The private response field declared on BaseViewModel is read by reflection to get
            // the request that was sent.
            var sent = (HttpResponseMessage)typeof(BaseViewModel).GetField("response", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(documents);
            // The ticked ids in list order (3, 7, 9) are joined by commas with no spaces; the & on
            // each side shows the parameter sits between others.
            Assert.Contains("&documents=3,7,9&", sent.RequestMessage.RequestUri.Query);
        }
    }
}
