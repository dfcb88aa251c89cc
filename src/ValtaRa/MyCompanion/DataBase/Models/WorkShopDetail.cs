/*
 * One session inside a workshop, as shown in a list. The `Joined` state comes from
 * `LoginController` and `WorkShopsController`. It is worked out once and cached in the `joined`
 * and `joinedStarted` fields. `CanJoin`, `IconJoin`, `TextJoin` and `ColorJoin` all read that
 * cached value. Setting `joinedStarted` back to false makes the next read query again.
 */
using System;
using MyCompanion.Models;
using SQLite;
using Xamarin.Forms;
using Common;
using MyCompanion.DataBase.Controllers;

namespace MyCompanion.DataBase.Models
{
    public class WorkShopDetail : BaseModel
    {
        public WorkShopDetail()
        {
            // Starts false so that the first read of `Joined` runs the lookup.
            joinedStarted = false; 
        }
        public string Title { get; set; }

        public int IdWorkShop { get; set; }

        public EventType TypeOfEvent { get; set; }

        /// <summary>
        /// Any `EventType` value not listed here gives an empty string.
        /// </summary>
        public string GetEvent
        {
            get
            {
                switch (TypeOfEvent)
                {
                    case EventType.Workshops: return "WORKSHOP";
                    case EventType.PreCongress: return "PRE-CONGRESS";
                    case EventType.LectureSessions: return "LECTURE SESSION";
                    default: return "";
                }
            }
        }

        public string FirstExponent { get; set; }

        public string FirstExponentPhoto { get; set; }

        public string SecondExponentPhoto { get; set; }

        public string SecondExponent { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        public int Remaining { get; set; }

        public int IDWS { get; set; }

        public bool SouldOut { get; set; }

        public bool TotalPlace { get; set; }

        /// <summary>
        /// A sold-out session spans two grid columns, and others span one.
        /// </summary>
        [Ignore]
        public int ColumnSpan => SouldOut ? 2 : 1;

        public bool joinedStarted;

        public bool joined;

        [Ignore]
        public bool Joined
        {
            get
            {
                // The first read needs a connected login, because `user.UserName` is read
                // directly. Later reads return the cached value, even if the join changes.
                if (!joinedStarted)
                {
                    var user = LoginController.Instance.CurrentLogin;

                    joined = WorkShopsController.Instance.Joined(user.UserName, this.IdWorkShop, this.IDWS);

                    joinedStarted = true;
                }
                return joined;
            }
           
        }

        /// <summary>
        /// Needs both not joined and at least one remaining place. Zero remaining blocks joining
        /// even when `SouldOut` is false.
        /// </summary>
        [Ignore]
        public bool CanJoin => !Joined && Remaining > 0;

        /// <summary>
        /// `Joined` is checked first, so a joined sold-out session shows the leave icon. These
        /// strings match the constants in `NewsHelper`.
        /// </summary>
        [Ignore]
        public string IconJoin => (Joined ? "fas-user-minus" : !SouldOut ? "fas-user-plus" : "fas-calendar-times");

        [Ignore]
        public string TextJoin => Joined ? "DISJOIN" : !SouldOut ? "JOIN" : "SOLD OUT";

        /// <summary>
        /// Grey appears only when the user has not joined and the session is sold out.
        /// </summary>
        [Ignore]
        public Color ColorJoin => Joined || !SouldOut ? Constants.OrangeColor : Constants.GreyColor;

        [Ignore]
        public bool HasSecondExponent => !string.IsNullOrEmpty(SecondExponent);

        [Ignore]
        public bool ShowOnlyFirstExponent => !HasSecondExponent;

        /// <summary>
        /// Uses a 24-hour clock with a dot, for example "09.30 - 11.00".
        /// </summary>
        [Ignore]
        public string Time => $"{StartTime.ToString("HH.mm")} - {EndTime.ToString("HH.mm")}";

        [Ignore]
        public Command JoinCommand { get; set; }

        [Ignore]
        public string GetTitle => string.IsNullOrEmpty(Title) ? "" : Title.ToUpper();

        
    }
}
