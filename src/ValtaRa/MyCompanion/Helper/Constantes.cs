/*
 * Service addresses are built from one base address. It comes from the `VALTARA_SERVICES`
 * environment variable and falls back to a fixed default. Static fields initialize in textual
 * order, so `SiteServices` must stay first. Each derived address is computed once. Changing
 * `SiteServices` later does not update the others.
 */
namespace MyCompanion.Helper
{
    public static class Constantes
    {
        /// <summary>
        /// The base must end with "/". Without it, "api/News" would be joined straight onto the
        /// last path segment.
        /// </summary>
        public static string SiteServices = System.Environment.GetEnvironmentVariable("VALTARA_SERVICES") ?? "https://services.example/";

        public static string ServiceNews = $"{SiteServices}api/News";

        public static string ServiceWorkShop = $"{SiteServices}api/WorkShop";       

        public static string ServiceWorkShopDetail = $"{SiteServices}api/WorkShopDetail";

        public static string ServiceSendEmail = $"{SiteServices}api/Documents?email=";

        public static string ServiceGetToken = $"{SiteServices}token";

        public static string GetAccountInfo = $"{SiteServices}api/Account/UserInfo";

        public static string UpdateUserInfo = $"{SiteServices}api/Account/UpdateUserInfo";

        public static string DeleteAccount = $"{SiteServices}api/Account/DeleteAccount";

        public static string ServiceUserWorkShop = $"{SiteServices}api/UserWorkShop";

        public static string ServiceRegister = $"{SiteServices}api/Account/Register";

        public static string ServiceCongress = $"{SiteServices}api/Congress";

        /// <summary>
        /// Addresses ending in "=" expect the caller to append the query value.
        /// </summary>
        public static string ServiceCongressTypes = $"{SiteServices}api/Congress/GetCongressByType?congress=";

        public static string GetCongressDocuments = $"{SiteServices}api/Documents/CongressDocuments";

        public static string GetCongressMaps = $"{SiteServices}api/Maps/";

        public static string GetCityGuide = $"{SiteServices}Api/CityGuide/Get?congressId=";

        public static string GetCongressLocation = $"{SiteServices}Api/CityGuide/CongressLocation?idCongress=";

        public static string GetCongressTransport = $"{SiteServices}Api/CityGuide/Transports?_idCongress=";

        public static string PostNote = $"{SiteServices}Api/Notes";

        public static string PostImage = $"{SiteServices}api/ImagesAsset";

        public static string GetPhotos = $"{SiteServices}api/ImagesAsset";

        public static string NoteServer = $"{SiteServices}api/Notes";

        public static string DeleteImage = $"{SiteServices}api/ImagesAsset/EraseImage";

        public static string PostResetPassword = $"{SiteServices}api/Account/ForgotPassword";

        /// <summary>
        /// A display label, not an address. `WorkShop.Events` returns it.
        /// </summary>
        public static string Workshops = "WORKSHOPS";

        public static string BlobAccess = $"{SiteServices}Api/BlobAccess";
    }
}
