/*
 * Holds compile-time string constants for labels, headings and messages, grouped by subject.
 * Because they are const, their values are copied into any code that uses them, so after changing
 * a value every project that references them must be rebuilt.
 */
namespace Common.Helpers
{
    public class TextHelper
    {
        public const string LoginInformation = "Please verify your information.";
        public const string Ok = "Ok";

        public const string Infos = "INFOS";
        public const string News = "NEWS";
        public const string ValtaraLorvarex = "VALTARA EVVOVIK";

        public const string WorkshopsTitle = "WORKSHOPS";
        public const string RemainingPlaces = "Remaining Places";
        public const string SoldOut = "SOLD OUT";


        public const string Documents = "DOCUMENTS";
        public const string Information = "Information";
        /// <summary>
        /// The two messages that follow cover the two ways a send-by-email request can be refused:
        /// no document selected, or an email address that does not pass a check.
        /// </summary>
        public const string DocumentsSent = "Documents sent to your mailbox!";
        public const string SelectAtLeastOneDocument = "Please select at least one document to send by email";
        public const string IncorrectMail = "Please check your email.";

        public const string CityViewTitle = "CITY GUIDE";
        public const string CityViewMenu1 = "RESTAURANTS/BARS";
        public const string CityViewMenu2 = "PUBLIC TRANSPORTS";

        public const string MapsString = "MAPS";
        public const string FutureOfEndodontics = "Experience the Future of Endodontics";

        /// <summary>
        /// A single hyphen, to be put between two pieces of text.
        /// </summary>
        public const string Separator = "-";

        /// <summary>
        /// JOIN and DISJOIN are a pair of opposite action labels.
        /// </summary>
        public const string Join = "JOIN";
        public const string Disjoin = "DISJOIN";
        public const string InternetRequired = "Internet required to use this feature";
        public const string InternetConnectionRequired = "An internet connection is required";
        public const string Wait = "Waiting...";

        /// <summary>
        /// IN PROGRESS, COMING SOON and PAST are three distinct status labels.
        /// </summary>
        public const string Congress = "CONGRESS";
        public const string InProgress = "IN PROGRESS";
        public const string ComingSoon = "COMING SOON";
        public const string Past = "PAST";

        public const string TitleNotesPictures = "NOTES/PICTURES";
        public const string Notes = "NOTES";
        public const string Pictures = "PICTURES";
    }
}
