// Stands in for src/ValtaRa.Droid/MyCompanion/Droid/Services/AzureBlob.cs: the same blob calls,
// with the upload's JPEG made by SkiaSharp instead of Android's Bitmap.
using System;
using System.IO;
using System.Threading.Tasks;
using Common.Interfaces;
using Microsoft.WindowsAzure.Storage.Blob;
using MyCompanion.Services;
using SkiaSharp;
using Xamarin.Forms;

namespace MyCompanion.Droid.Services
{
    /// <summary>
    /// Init must run after Url (the container address with its access signature) is set.
    /// </summary>
    public class AzureBlob : IAzureBlob
    {
        private CloudBlobContainer container;

        public string Url { get; set; }

        public void Init()
        {
            container = new CloudBlobContainer(new Uri(Url));
        }

        public async Task Delete(string file)
        {
            var blob = container.GetBlockBlobReference(Path.GetFileName(file));
            await blob.DeleteIfExistsAsync();
        }

        public async Task<string> DownLoadFile(string url)
        {
            if (string.IsNullOrEmpty(url))
                return null;
            var blob = container.GetBlockBlobReference(Path.GetFileName(url));
            var path = Path.Combine(DependencyService.Get<IDownloader>().PictureFolder, Path.GetFileName(url));
            using (var fileStream = File.Create(path))
                await blob.DownloadToStreamAsync(fileStream);
            return path;
        }

        public async Task<string> UploadFile(string url)
        {
            var blob = container.GetBlockBlobReference(Path.GetFileName(url));
            // The JPEG re-encoded at quality 50 is uploaded, under the original file's name.
            using (var stream = new MemoryStream(File.ReadAllBytes(ResizeImage(url))))
                await blob.UploadFromStreamAsync(stream);
            return blob.Uri?.AbsoluteUri;
        }

        private string ResizeImage(string path)
        {
            var filePath = Path.Combine(DependencyService.Get<IDownloader>().PersonalFolder, "compress_image.jpg");
            using (var bitmap = SKBitmap.Decode(path))
            using (var os = new FileStream(filePath, FileMode.Create))
                bitmap.Encode(os, SKEncodedImageFormat.Jpeg, 50);
            return filePath;
        }
    }
}
