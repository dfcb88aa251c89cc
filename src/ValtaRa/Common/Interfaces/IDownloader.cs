using System.Threading.Tasks;
using Xamarin.Forms;

namespace Common.Interfaces
{
    /// <summary>
    /// Downloads files into the app's personal folder and loads downloaded images.
    /// </summary>
    public interface IDownloader
    {
        string PersonalFolder { get; }
        string PictureFolder { get; }
        Task<string> DownloadFile(string requestUri, string filename, bool download = false);
        Task<ImageSource> LoadDownloadedImage(string imageName, int requestedImageHeight, int requestedImageWidth);
    }
}
