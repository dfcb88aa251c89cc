/*
 * Holds the shared interface assets as public static fields: tab icons in normal and selected
 * pairs, bundled brochure and portrait images, remote and local document names, and colours. Every
 * value is set by the static initializers when the class is first touched, so each page that reads
 * a field gets the same ImageSource or Color instance. The remote document addresses are strings
 * built from the private SiteServices base, which is why its position matters, while the colours
 * are parsed from hex const strings whose position does not. The static fields are not readonly,
 * so an assignment anywhere changes the value seen by every reader.
 */
using Xamarin.Forms;

namespace Common
{
    /// <summary>
    /// Shared images, document paths and colours for the interface, created once when the class is
    /// first used.
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// Static initializers run in textual order, so this must stay above PdfDocInfo and the
        /// other addresses built from it.
        /// </summary>
        private static string SiteServices = "https://eventapp-api.example/";

        /// <summary>
        /// Each pair of plain and Red images is the normal and selected icon of one tab.
        /// </summary>
        public static ImageSource InfoImageSource = ImageSource.FromFile("Info.png");
        /// <summary>
        /// The selected variant keeps the plain file name with Red appended; every tab pair below
        /// follows this pattern, including congress, whose two files both start lowercase.
        /// </summary>
        public static ImageSource SelectedInfoImageSource = ImageSource.FromFile("InfoRed.png");

        /// <summary>
        /// Declared apart from SelectedWorkshopsImageSource further down; FromFile takes only a
        /// literal name, so these image fields depend neither on each other nor on SiteServices,
        /// and their order is free.
        /// </summary>
        public static ImageSource WorkshopsImageSource = ImageSource.FromFile("Workshops.png");

        /// <summary>
        /// The file name starts lowercase, unlike the other tab icons, so the packaged resource
        /// must be named the same way for it to load.
        /// </summary>
        public static ImageSource CongressImageSource = ImageSource.FromFile("congress.png");

        public static ImageSource SelectedCongressImageSource = ImageSource.FromFile("congressRed.png");

        public static ImageSource SelectedWorkshopsImageSource = ImageSource.FromFile("WorkshopsRed.png");

        public static ImageSource DocumentsImageSource = ImageSource.FromFile("Documents.png");
        public static ImageSource SelectedDocumentsImageSource = ImageSource.FromFile("DocumentsRed.png");

        public static ImageSource MapImageSource = ImageSource.FromFile("Map.png");
        public static ImageSource SelectedMapImageSource = ImageSource.FromFile("MapRed.png");

        public static ImageSource CityGuideImageSource = ImageSource.FromFile("CityGuide.png");
        public static ImageSource SelectedCityGuideImageSource = ImageSource.FromFile("CityGuideRed.png");

        /// <summary>
        /// The icons from here to UploadImageSource have no Red counterpart declared in this class.
        /// </summary>
        public static ImageSource NewsImageSource = ImageSource.FromFile("News.png");
        public static ImageSource ResearchImageSource = ImageSource.FromFile("Research.png");
        public static ImageSource TalkImageSource = ImageSource.FromFile("Talk.png");
        public static ImageSource DiscoverImageSource = ImageSource.FromFile("Discover.png");
        public static ImageSource RewardsImageSource = ImageSource.FromFile("Rewards.png");
        public static ImageSource InterviewImageSource = ImageSource.FromFile("Interview.png");
        public static ImageSource FavoriteImageSource = ImageSource.FromFile("Favorite.png");
        public static ImageSource UploadImageSource = ImageSource.FromFile("Upload.png");

        /// <summary>
        /// Brochure and step-by-step images are bundled files loaded by name; the names must match
        /// the packaged resources exactly, including case.
        /// </summary>
        public static ImageSource NewsDefaultImageSource = ImageSource.FromFile("NewsTest.jpg");
        /// <summary>
        /// Field suffixes are not uniform here, some ending in ImageSource and some not, so match a
        /// field to its resource by the loaded string rather than by the field name.
        /// </summary>
        public static ImageSource DEndoSoftwareBrochure = ImageSource.FromFile("D_ENDO_SOFTWARE_Brochure.png");
        public static ImageSource CalamusBrochureImageSource = ImageSource.FromFile("CALAMUS_DUAL_Brochure.png");
        /// <summary>
        /// This field's name shares nothing with its file name, a JPEG rather than a PNG like its
        /// neighbours.
        /// </summary>
        public static ImageSource CTICC = ImageSource.FromFile("IFEA_2016_PROGRAMME_AT_A_GLANCE1.jpg");
        public static ImageSource CalamusStepByStepImageSource = ImageSource.FromFile("CALAMUS_DUAL_Step_By_Step.png");
        public static ImageSource CarbideBrochureImageSource = ImageSource.FromFile("CARBIDE_BURS_Brochure.png");
        public static ImageSource CavityBrochureImageSource = ImageSource.FromFile("CAVITY_ACCESS_Brochure.png");
        public static ImageSource DentaLikeBrochure = ImageSource.FromFile("DENTALIKE_Brochure.png");
        public static ImageSource EndoactivatorBrochureImageSource = ImageSource.FromFile("ENDOACTIVATOR_Brochure.png");
        public static ImageSource EndoactivatorStepByStepImageSource = ImageSource.FromFile("ENDOACTIVATOR_Step_By_Step.png");
        public static ImageSource GlydeFilePrepBrochureImageSource = ImageSource.FromFile("GLYDE_FILE_PREP_Brochure.png");
        public static ImageSource GuttacorePinkBrochureImageSource = ImageSource.FromFile("GUTTACORE_PINK_Brochure.png");
        public static ImageSource ProfileBrochureImageSource = ImageSource.FromFile("PROFILE_Brochure.png");
        public static ImageSource ProfileStepByStepImageSource = ImageSource.FromFile("PROFILE_Step_By_Step.png");
        public static ImageSource ProgliderBrochureImageSource = ImageSource.FromFile("PROGLIDER_Brochure.png");
        /// <summary>
        /// The field name says II, but the file has no II part; PropexiiBrochureImageSource two
        /// lines down is the one that loads the II brochure.
        /// </summary>
        public static ImageSource PropexPixiIIBrochure = ImageSource.FromFile("PROPEX_PIXI_Brochure.png");
        public static ImageSource PropexPixiStepByStep = ImageSource.FromFile("PROPEX_PIXI_Step_by_Step.png");
        public static ImageSource PropexiiBrochureImageSource = ImageSource.FromFile("PROPEX_II_Brochure.png");
        public static ImageSource PropexiiStepByStepImageSource = ImageSource.FromFile("PROPEX_II_Step_By_Step.png");
        public static ImageSource ProrootMtaBrochureImageSource = ImageSource.FromFile("PROROOT_MTA_Brochure.png");
        public static ImageSource ProTaperGoldBrochure = ImageSource.FromFile("PROTAPER_GOLD_Brochure.png");
        public static ImageSource ProTaperGoldStepByStep = ImageSource.FromFile("PROTAPER_GOLD_Step_by_Step.png");
        public static ImageSource ProtaperNextBrochureImageSource = ImageSource.FromFile("PROTAPER_NEXT_Brochure.png");
        /// <summary>
        /// Here, in the next clinical case and testimonial fields, and in the two clinical case
        /// fields further down, the person named in the field differs from the one in the file
        /// name; the file name is what loads.
        /// </summary>
        public static ImageSource ProtaperNextClinicalCasebyDrBSuterImageSource = ImageSource.FromFile("PROTAPER_NEXT_Clinical_Case_by_Dr_E_Brandt.png");
        public static ImageSource ProtaperNextClinicalCasebyDrJWestImageSource = ImageSource.FromFile("PROTAPER_NEXT_Clinical_Case_by_Dr_R_Nolan.png");
        public static ImageSource ProtaperNextProgliderStepByStepImageSource = ImageSource.FromFile("PROTAPER_NEXT_PROGLIDER_Step_By_Step.png");
        public static ImageSource ProtaperNextTestimonialbyProfGCantatoreImageSource = ImageSource.FromFile("PROTAPER_NEXT_Testimonial_by_Prof_F_Rossi.png");
        public static ImageSource ProtaperUniversalBrochureImageSource = ImageSource.FromFile("PROTAPER_UNIVERSAL_Brochure.png");
        public static ImageSource ProultraBrochureImageSource = ImageSource.FromFile("PROULTRA_Brochure.png");
        public static ImageSource ProultraEmsStepByStepImageSource = ImageSource.FromFile("PROULTRA_EMS_Step_By_Step.png");
        public static ImageSource ProultraSatelecStepByStepImageSource = ImageSource.FromFile("PROULTRA_SATELEC_Step_By_Step.png");
        public static ImageSource RadixFiberPostEasypostBrochureImageSource = ImageSource.FromFile("RADIX_FIBER_POST_EASYPOST_Brochure.png");
        public static ImageSource ReadysteelBrochureImageSource = ImageSource.FromFile("READYSTEEL_Brochure.png");
        public static ImageSource StartXBrochureImageSource = ImageSource.FromFile("START_X_Brochure.png");
        public static ImageSource ThermafilBrochureImageSource = ImageSource.FromFile("THERMAFIL_Brochure.png");
        public static ImageSource Thermaprep2BrochuretImageSource = ImageSource.FromFile("THERMAPREP_2_Brochure.png");
        public static ImageSource WaveoneBrochureImageSource = ImageSource.FromFile("WAVEONE_Brochure.png");
        public static ImageSource WaveoneGoldBrochureImageSource = ImageSource.FromFile("WAVEONE_GOLD_Brochure.png");
        public static ImageSource WaveoneGoldClinicalCasebyDrJWebberImageSource = ImageSource.FromFile("WAVEONE_GOLD_Clinical_Case_by_Dr_O_Hale.png");
        public static ImageSource WaveoneGoldClinicalCasebyDrWPertotImageSource = ImageSource.FromFile("WAVEONE_GOLD_Clinical_Case_by_Dr_V_Marsh.png");
        public static ImageSource WaveoneGoldProgliderStepbyStepImageSource = ImageSource.FromFile("WAVEONE_GOLD_PROGLIDER_Step_by_Step.png");
        public static ImageSource WaveoneProgliderStepByStepImageSource = ImageSource.FromFile("WAVEONE_PROGLIDER_Step_By_Step.png");
        public static ImageSource XSmartiQBrochureImageSource = ImageSource.FromFile("X_SMART_iQ_Brochure.png");
        public static ImageSource XSmartiQStepbyStepImageSource = ImageSource.FromFile("X_SMART_iQ_Step_by_Step.png");
        public static ImageSource XSmartPlusWaveoneGoldBrochureImageSource = ImageSource.FromFile("X_SMART_PLUS_WAVEONE_GOLD_Brochure.png");

        /// <summary>
        /// The field names and file names differ; the file name is what is loaded.
        /// </summary>
        public static ImageSource DrArangurenPic = ImageSource.FromFile("DrLeoCASTRO.jpeg");
        /// <summary>
        /// Loads a .jpeg file while the next portrait loads .jpg; the extension must match the
        /// bundled file exactly or the image will not be found.
        /// </summary>
        public static ImageSource DrWebberPic = ImageSource.FromFile("DrOwenHALE.jpeg");
        public static ImageSource DrPertotPic = ImageSource.FromFile("DrVictorMARSH.jpg");

        /// <summary>
        /// Built by concatenation at initialization, so it holds the full address of the brochure.
        /// </summary>
        public static string PdfDocInfo = SiteServices + "PDF/DS_Corporate_Brochure.pdf";
        /// <summary>
        /// Built from SiteServices at initialization, like PdfDocInfo.
        /// </summary>
        public static string PdfDocCityGuide = $@"https://docs.google.com/gview?url={SiteServices}PDF/Public%20Transport.pdf&embedded=true";
        /// <summary>
        /// Same document as the city guide.
        /// </summary>
        public static string PdfDocMap = $@"https://docs.google.com/gview?url={SiteServices}PDF/Public%20Transport.pdf&embedded=true";
        /// <summary>
        /// Built like the city guide address but pointing to MAP.pdf; the trailing slash of
        /// SiteServices supplies the separator before PDF, and this name needs no %20 because it
        /// has no space.
        /// </summary>
        public static string PDFMapNew = $@"https://docs.google.com/gview?url={SiteServices}PDF/MAP.pdf&embedded=true";


        /// <summary>
        /// Local file names of the bundled copies; the city guide and the map point to the same
        /// file.
        /// </summary>
        public static string PdfDocInfoLocal = "DS_Corporate_Brochure.pdf";
        /// <summary>
        /// Written without the space that the remote address encodes as %20, so the bundled file
        /// name and the server file name are not the same string.
        /// </summary>
        public static string PdfDocCityGuideLocal = "PublicTransport.pdf";
        public static string PdfDocMapLocal = "PublicTransport.pdf";
        /// <summary>
        /// Unlike the other local names this is a const, so its value is compiled into every place
        /// that reads it and cannot be reassigned at run time.
        /// </summary>
        public const string PdfMap = "MAP.pdf";


        /// <summary>
        /// These Color fields read const strings declared below. Consts are compile-time values, so
        /// their position after these lines does not matter.
        /// </summary>
        public static Color NavigationBarBackgroundColor = Color.FromHex(NavigationBarBackgroundHex);
        /// <summary>
        /// Parsed once at type initialization; Color.FromHex accepts the leading # form that every
        /// hex const below uses.
        /// </summary>
        public static Color BorderColor = Color.FromHex(BorderColorHex);
        public static Color OrangeColor = Color.FromHex(OrangeColorHex);

        /// <summary>
        /// Three-digit hex is the short form of a six-digit colour.
        /// </summary>
        public static Color WhiteColor = Color.FromHex(WhiteColorHex);
        public static Color GreyColor = Color.FromHex(GreyColorHex);

        /// <summary>
        /// Being const, these strings can serve where a compile-time constant is required, such as
        /// attribute arguments or switch cases, while the Color fields above hold the parsed
        /// values.
        /// </summary>
        public const string NavigationBarBackgroundHex = "#F7F5F6";
        public const string BorderColorHex = "#B2B2B2";
        /// <summary>
        /// Lowercase hex digits parse the same as uppercase, so this mixed style has no effect on
        /// the resulting colour.
        /// </summary>
        public const string OrangeColorHex = "#f6a800";

        /// <summary>
        /// Each digit is doubled on expansion, so F becomes FF for red, green and blue alike,
        /// giving full white with no alpha part.
        /// </summary>
        public const string WhiteColorHex = "#FFF";
        /// <summary>
        /// Each channel is 80 hex, that is 128 out of 255, so red, green and blue are equal and the
        /// result is a middle grey.
        /// </summary>
        public const string GreyColorHex = "#808080";

    }
}
