/*
 * Drives the workshop calendar and day pages of the seeded congresses, and compares the screen
 * text, flattened by Plain, with values read live from the server's workshop and join endpoints.
 * All dates are computed from today. Day and month names are upper-cased in the invariant culture
 * before they are matched on screen. Settle waits until the day view model marks a session as
 * joined or not, and only then reads the screen. Joins that a test makes on the server are removed
 * in finally, so later tests find the same remaining places.
 */
#pragma warning disable xUnit1031 // the phone is driven synchronously from the test thread
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using MyCompanion.DataBase;
using MyCompanion.DataBase.Controllers;
using MyCompanion.DataBase.Models;
using Newtonsoft.Json.Linq;
using ValtaRa.Droid;
using ValtaRa.ViewModels;
using Xunit;

namespace ValtaRa.Tests
{
    /// <summary>The workshops of the current congress (seed: day 0 sessions 101-103, day 1
    /// 111-112, day 2 workshops 12 and 13 with one session each, 121 full and 131 with one place).</summary>
    public class WorkshopTests
    {
        /// <summary>
        /// The current congress's workshop days are offsets 0, 1 and 2 from today, and the
        /// coming-soon congress's day is offset 45.
        /// </summary>
        static DateTime Day(int offset) => DateTime.Today.AddDays(offset);

        /// <summary>
        /// Gives the day or month name in the invariant culture, upper-cased; for example, Upper(0,
        /// "dddd") on a Monday gives MONDAY.
        /// </summary>
        static string Upper(int offset, string format) => Day(offset).ToString(format, CultureInfo.InvariantCulture).ToUpper();

        /// <summary>The screen's lines without their numbers, joined by " / ".</summary>
        static string Plain(string screen) =>
            string.Join(" / ", screen.Split('\n').Select(l => Regex.Replace(l, @"^\s*\d+  ", "").Trim()).Where(l => l.Length > 0));

        /// <summary>
        /// Builds the calendar row that Plain produces: the upper-cased weekday, the middle text,
        /// the two-digit day and the upper-cased short month, joined by " / ".
        /// </summary>
        static string DayRow(int offset, string middle) => $"- {Upper(offset, "dddd")} / {middle} / {Day(offset):dd} / {Upper(offset, "MMM")}";

        /// <summary>The device calendar's events as `calendar` lists them.</summary>
        static string[] Calendar() => Phone.Do("calendar").Split('\n').Where(l => l.Contains("(reminder")).Select(l => l.Trim()).ToArray();

        /// <summary>
        /// A blocking GET on a server path, parsed as a JSON array.
        /// </summary>
        static JArray Get(string path) => JArray.Parse(Phone.Server.GetStringAsync(path).Result);

        /// <summary>
        /// The live remaining places of one session in a workshop's detail list; Single fails if
        /// the session is missing.
        /// </summary>
        static int Remaining(int workshop, int session) => (int)Get($"api/WorkShopDetail/{workshop}").Single(s => (int)s["Id"] == session)["Remaining"];

        /// <summary>
        /// The user's joins on the server, with the address escaped for the query string.
        /// </summary>
        static JArray Joins(string email) => Get("api/UserWorkShop?id=" + Uri.EscapeDataString(email));

        /// <summary>
        /// Joins a session directly on the server with reminder 5 and returns the join id from the
        /// server's reply.
        /// </summary>
        static int JoinOnServer(string email, int session) => int.Parse(Phone.Server.PostAsync("api/UserWorkShop", new FormUrlEncodedContent(new Dictionary<string, string>
            { ["user"] = email, ["idDetail"] = session.ToString(), ["reminder"] = "5" })).Result.Content.ReadAsStringAsync().Result);

        /// <summary>
        /// Removes a join on the server by its id and waits for the reply.
        /// </summary>
        static void LeaveOnServer(int join) => Phone.Server.PostAsync($"api/UserWorkShop/{join}", null).Wait();

        /// <summary>A new account on the current congress's menu.</summary>
        static string OpenMenu()
        {
            var email = Phone.NewEmail();
            Phone.SignUp(email);
            Phone.OpenCongress();
            return email;
        }

        /// <summary>WORKSHOPS, once its last day shows.</summary>
        static string OpenCalendar(int lastDay = 2)
        {
            // Waiting for the last day's name makes sure the whole list has loaded before it is
            // flattened.
            Phone.Do("tap WORKSHOPS");
            return Plain(Phone.Do("wait " + Upper(lastDay, "dddd")));
        }

        static string OpenDay(int offset)
        {
            var email = OpenMenu();
            OpenCalendar();
            Phone.Do("select " + Upper(offset, "dddd"));
            // "Remaining Places" appears once the day's sessions are listed.
            Phone.Do("wait Remaining Places");
            return email;
        }

        /// <summary>The screen once the day's list shows the session joined (or not).</summary>
        static string Settle(int session, bool joined)
        {
            // Polls the day view model for up to thirty seconds until the session's Joined flag
            // equals joined.
            Platform.RunUntil(null, () => ((WorkshopDetailViewModel)Platform.TopPage.BindingContext).DetailsWorkShop.Single(d => d.IDWS == session).Joined == joined, TimeSpan.FromSeconds(30));
            return Phone.Do("show");
        }

        [Fact]
        public void WorkshopsShowsOneRowADayOfTheCurrentCongressOnly()
        {
            Phone.SignUp(Phone.NewEmail());
            // The coming-soon congress has a single workshop day, 45 days ahead.
            Phone.OpenCongress("comingsoon.png", "ROOT CANAL SUMMIT");
            Assert.Contains(DayRow(45, "1 / WORKSHOPS"), OpenCalendar(45));
            // Three back taps leave that congress before the current one is opened.
            for (var i = 0; i < 3; i++) Phone.Do("tap fas-arrow-alt-circle-left");
            Phone.OpenCongress();

            var screen = OpenCalendar();

            // The header shows the name and the dates from yesterday to day 2, followed by one row
            // per day with its count: 3, 2 and 2.
            Assert.Contains("International Endodontic Congress / " + $"{Day(-1):MM/dd/yyyy} to {Day(2):MM/dd/yyyy} / " +
                DayRow(0, "3 / WORKSHOPS") + " / " + DayRow(1, "2 / WORKSHOPS") + " / " + DayRow(2, "2 / WORKSHOPS"), screen);
            // The other congress's day must not appear in this calendar.
            Assert.DoesNotContain(Upper(45, "dddd"), screen);
        }

        [Fact]
        public void ADayShowsItsSessionsInTimeOrder()
        {
            OpenDay(0);
            var screen = Plain(Phone.Do("show"));

            // Sessions appear in start-time order; open ones show the server's live remaining
            // places and JOIN, and the full one shows only SOLD OUT.
            Assert.Contains($"{Upper(0, "dddd")} {Day(0):dd MMM yyyy} / " +
                $"- ROTARY INSTRUMENTATION HANDS-ON / WORKSHOP / Dr. Elena Brandt / fas-clock  09.30 - 11.00 / {Remaining(10, 101)}  Remaining Places / fas-user-plus  JOIN / " +
                $"- IRRIGATION PROTOCOLS / LECTURE SESSION / Dr. Owen Hale  Dr. Victor Marsh / fas-clock  11.30 - 13.00 / {Remaining(10, 102)}  Remaining Places / fas-user-plus  JOIN / " +
                "- RETREATMENT MASTERCLASS / WORKSHOP / Dr. Leo Castro / fas-clock  15.00 - 17.00 / fas-calendar-times  SOLD OUT", screen);
            Phone.Do("tap fas-arrow-alt-circle-left");
            Phone.Do("select " + Upper(1, "dddd"));
            // Day 1 shows its pre-congress session.
            Assert.Contains("- CONE-BEAM CT IN ENDODONTICS / PRE-CONGRESS", Plain(Phone.Do("wait CONE-BEAM")));
        }

        [Fact]
        public void JoinWithAFifteenMinuteReminderTakesAPlaceAndAddsTheCalendarEvent()
        {
            var email = OpenDay(0);
            var before = Calendar();
            // Places are read before joining, so the drop of one can be checked.
            var places = Remaining(10, 102);

            // JOIN@title taps the JOIN on that session's row; the popup's picker starts at 5 and
            // has 13 items.
            var popup = Plain(Phone.Do("tap JOIN@IRRIGATION PROTOCOLS"));
            Assert.Contains($"-- popup -- / fas-times / fas-clock  11.30 - 13.00 / Dr. Owen Hale  Dr. Victor Marsh / {places}  Remaining Places / " +
                "Remind me  {5, 13 items}  minutes / before the workshop / fas-user-plus  JOIN", popup);
            // 15 replaces the default and must reach both the server join and the calendar
            // reminder.
            Phone.Do("pick 15");
            Phone.Do("tap JOIN");
            var screen = Plain(Settle(102, true));

            Assert.Contains($"11.30 - 13.00 / {places - 1}  Remaining Places / fas-user-minus  DISJOIN", screen);
            Assert.Equal(places - 1, Remaining(10, 102));
            Assert.Equal(15, (int)Assert.Single(Joins(email))["reminder"]);
            // Exactly one calendar event is new compared with before.
            var added = Assert.Single(Calendar().Except(before));
            // The event shows times with colons in 24-hour form, while the screen shows them with
            // dots.
            Assert.EndsWith($"{Day(0):yyyy-MM-dd} 11:30 to {Day(0):yyyy-MM-dd} 13:00  IRRIGATION PROTOCOLS  (reminder 15 min before)", added);
        }

        [Fact]
        public void DisjoinGivesThePlaceBackAndRemovesTheCalendarEvent()
        {
            var email = OpenDay(0);
            var before = Calendar();
            var places = Remaining(10, 101);
            Phone.Do("tap JOIN@ROTARY INSTRUMENTATION HANDS-ON");
            Phone.Do("tap JOIN");
            // Waits until the join shows before the leave starts.
            Settle(101, true);

            Assert.Contains("-- popup --", Phone.Do("tap DISJOIN@ROTARY INSTRUMENTATION HANDS-ON"));
            Phone.Do("tap DISJOIN");
            var screen = Plain(Settle(101, false));

            Assert.Contains($"09.30 - 11.00 / {places}  Remaining Places / fas-user-plus  JOIN", screen);
            Assert.Equal(places, Remaining(10, 101));
            Assert.Empty(Joins(email));
            // The calendar is back to its starting set of events.
            Assert.Equal(before, Calendar());
        }

        [Fact]
        public void SoldOutOpensNothingAndJoinNeedsTheInternet()
        {
            OpenDay(0);

            // Tapping SOLD OUT opens no popup.
            Assert.DoesNotContain("-- popup --", Phone.Do("tap SOLD OUT@RETREATMENT MASTERCLASS"));
            try
            {
                Phone.Do("offline");
                // Offline, JOIN shows the alert instead of the popup; finally restores the
                // connection.
                var screen = Phone.Do("tap JOIN@ROTARY INSTRUMENTATION HANDS-ON");
                Assert.Contains("ALERT Information: Internet required to use this feature", screen);
                Assert.DoesNotContain("-- popup --", screen);
            }
            finally
            {
                Phone.Do("online");
            }
        }

        [Fact]
        public void ADayGroupsItsWorkshopsSumsTheirSessionsAndIsSoldOutOnlyWhenAllAre()
        {
            var email = OpenMenu();
            OpenCalendar();
            // The local function reads day 2 again on each call, so after the refresh it sees the
            // reloaded list.
            WorkShop Wednesday() => ((WorkshopCalendarViewModel)Platform.TopPage.BindingContext).WorkShops.Single(w => w.DateWorkshop.Date == Day(2));

            Assert.Equal(3, ((WorkshopCalendarViewModel)Platform.TopPage.BindingContext).WorkShops.Count);
            // Workshop 12 is sold out because its only session, 121, is full, yet day 2 counts 2
            // sessions and is not sold out while 131 still has a place.
            Assert.True(WorkShopsController.Instance.GetWorkShop(12).SouldOut);
            Assert.Equal((2, false, "WORKSHOPS"), (Wednesday().Count, Wednesday().SouldOut, Wednesday().Events));
            try
            {
                Phone.Do("select " + Upper(2, "dddd"));
                Phone.Do("wait GUIDED ACCESS CAVITIES");
                // Taking 131's last place leaves every day-2 session full.
                Phone.Do("tap JOIN@GUIDED ACCESS CAVITIES");
                Phone.Do("tap JOIN");
                Assert.Contains("- GUIDED ACCESS CAVITIES / WORKSHOP / Dr. Sam Ortiz / fas-clock  14.00 - 15.30 / fas-user-minus  DISJOIN", Plain(Settle(131, true)));
                Phone.Do("tap fas-arrow-alt-circle-left");
                // After the refresh, Events reads " SOLD OUT " instead of "WORKSHOPS", and the
                // count stays 2.
                Phone.Do("refresh");
                Phone.Do("wait SOLD OUT");
                Assert.Equal((2, true, " SOLD OUT "), (Wednesday().Count, Wednesday().SouldOut, Wednesday().Events));
            }
            finally
            {
                // Every join of this account is removed, so 131's place is free again for later
                // runs.
                foreach (var join in Joins(email))
                    LeaveOnServer((int)join["Id"]);
            }
        }

        [Fact]
        public void SyncAddsUpdatesAndPrunesTheDaySessionsAndJoins()
        {
            var email = OpenMenu();
            var details = WorkShopsDetailController.Instance;
            // Kept in a variable so its local Id can be compared after the sync.
            WorkShopDetail stale = new WorkShopDetail { IdWorkShop = 10, IDWS = 101, Title = "Old title", Remaining = 99 };
            Platform.Run(() =>
            {
                // The local tables get a stale 101, a 999 that the server lacks under workshop 10,
                // a 998 under workshop 77, and a join to 102 that the server never received.
                details.AddWSDetail(stale);
                details.AddWSDetail(new WorkShopDetail { IdWorkShop = 10, IDWS = 999, Title = "Dropped" });
                details.AddWSDetail(new WorkShopDetail { IdWorkShop = 77, IDWS = 998, Title = "Other day" });
                WorkShopsController.Instance.JoinWorkShop(new UserWorkShop { IdUser = email, IdDetailWorkShop = 102, IDWS = 555 });
            });
            // On the server, this user's only join is to 111.
            var join = JoinOnServer(email, 111);
            try
            {
                // Opening the calendar runs the sync.
                OpenCalendar();

                var rows = details.GetWorkShopDetails();
                // 101 to 103 come from the server and 999 is pruned, while 998 under workshop 77
                // is left alone.
                Assert.Equal(new[] { 101, 102, 103, 998 }, rows.Where(d => d.IdWorkShop == 10 || d.IdWorkShop == 77).Select(d => d.IDWS).OrderBy(i => i));
                var updated = rows.Single(d => d.IDWS == 101);
                // 101 keeps its local Id but takes the server's title and remaining places.
                Assert.Equal((stale.Id, "Rotary instrumentation hands-on", Remaining(10, 101)), (updated.Id, updated.Title, updated.Remaining));
                // Local joins now match the server: the 102 join is gone, and the 111 join carries
                // the server's id.
                var joined = Assert.Single(WorkShopsController.Instance.GetUserWorkShops().Result);
                Assert.Equal((email, 111, join), (joined.IdUser, joined.IdDetailWorkShop, joined.IDWS));
            }
            finally
            {
                // The server join is removed whether or not the assertions passed.
                LeaveOnServer(join);
            }
        }

        [Fact]
        public void JoinAndLeaveKeepTheServerTheJoinsAndTheCalendarInStep()
        {
            var email = OpenDay(0);
            var before = Calendar();
            // The steps join 101, join 102, leave 101, then join and leave 101 again; each step
            // waits for the day list to show its new state.
            foreach (var (button, title, session) in new[] { ("JOIN", "ROTARY", 101), ("JOIN", "IRRIGATION", 102), ("DISJOIN", "ROTARY", 101),
                ("JOIN", "ROTARY", 101), ("DISJOIN", "ROTARY", 101) })
            {
                Phone.Do($"tap {button}@{title}");
                Phone.Do("tap " + button);
                Settle(session, button == "JOIN");
            }

            // Only the join to 102 remains on the server.
            var join = Assert.Single(Joins(email));
            Assert.Equal(102, (int)join["IdDetailWorkShop"]);
            var local = Assert.Single(WorkShopsController.Instance.GetUserWorkShops().Result);
            // The local join's IDWS equals the Id of the server's join.
            Assert.Equal((email, 102, (int)join["Id"]), (local.IdUser, local.IdDetailWorkShop, local.IDWS));
            var added = Assert.Single(Calendar().Except(before));
            Assert.Contains("IRRIGATION PROTOCOLS", added);
            // 101 has no stored calendar event after its last leave, and 102's CalendarId starts
            // the new calendar line.
            Assert.Null(CalendarEventsController.Instance.GetEvent(101));
            Assert.StartsWith(CalendarEventsController.Instance.GetEvent(102).CalendarId + "  ", added);
        }
    }
}
