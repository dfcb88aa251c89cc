// Stands in for src/ValtaRa.Droid/MyCompanion/Droid/Services/Downloader.cs: files under the
// personal folder, downloads over HTTP.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Common.Interfaces;
using Xamarin.Forms;

namespace MyCompanion.Droid.Services
{
    public class Downloader : IDownloader
    {
        static readonly HttpClient Client = new HttpClient();

        public string PersonalFolder => Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

        /// <summary>The app's Pictures folder, made when it is missing, as GetExternalFilesDir does.</summary>
        public string PictureFolder => Directory.CreateDirectory(Path.Combine(PersonalFolder, "Pictures")).FullName;

        public Task<ImageSource> LoadDownloadedImage(string imageName, int requestedImageHeight, int requestedImageWidth)
        {
            // The requested size is not used: the screen shows the file by name.
            return Task.FromResult(ImageSource.FromFile(Path.Combine(PersonalFolder, imageName)));
        }

        public async Task<string> DownloadFile(string requestUri, string filename, bool download = false)
        {
            // "%" and "-" are stripped, so "my-file%20.pdf" becomes "myfile20.pdf".
            filename = filename?.Trim()?.Replace("%", "")?.Replace("-", "");
            var localPath = Path.Combine(PersonalFolder, filename);
            // The file is downloaded when it is missing or when download forces a refresh.
            if (!File.Exists(localPath) | download)
                File.WriteAllBytes(localPath, await Client.GetByteArrayAsync(requestUri));
            return localPath;
        }
    }
}
