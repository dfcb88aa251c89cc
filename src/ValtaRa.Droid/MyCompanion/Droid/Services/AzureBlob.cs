/*
 * Stores image files in an Azure blob container addressed by Url. Init must run after Url is set
 * and before the other methods, because they all use container. An upload re-encodes the image to
 * JPEG, stores it under the source file's name and returns the blob's URI. A download writes the
 * blob to the picture folder and returns the local path.
 */
using Microsoft.WindowsAzure.Storage.Blob;
using MyCompanion.Services;
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;
using Bitmap = Android.Graphics.Bitmap;
using BitmapFactory = Android.Graphics.BitmapFactory;

[assembly: Dependency(typeof(MyCompanion.Droid.Services.AzureBlob))]
namespace MyCompanion.Droid.Services
{
    public class AzureBlob : IAzureBlob
    {
        private CloudBlobContainer container;
        public string Url { get; set; }
        public async Task Delete(string file)
        {
            // Only the file-name part names the blob, so "a/b/photo.jpg" refers to "photo.jpg". A
            // blob that does not exist raises no error.
            var blob = container.GetBlockBlobReference(Path.GetFileName(file));
            await blob.DeleteIfExistsAsync();

        }

        public async Task<string> DownLoadFile(string url)
        {
            if(url == null || url == string.Empty)
            {
                // A null or empty url returns null without touching the container.
                return null;
            }

            // The local copy keeps the blob's name; Create truncates an older, longer copy.
            var blob = container.GetBlockBlobReference(Path.GetFileName(url));

            var path = DependencyService.Get<Common.Interfaces.IDownloader>().PictureFolder;
            path = Path.Combine(path, Path.GetFileName(url));
            using (var fileStream = File.Create(path))
            {
                await blob.DownloadToStreamAsync(fileStream);
            }

            return path;
        }

        public void Init()
        {
            this.container = new CloudBlobContainer(new Uri(Url));
        }

        public async Task<string> UploadFile(string url)
        {
            
            // The blob keeps the source file's name, even though its content is the re-encoded
            // JPEG.
            var blob = container.GetBlockBlobReference(Path.GetFileName(url));

            // Every upload writes to the same compress_image.jpg, replacing the one from the
            // previous upload.
            var compressedPath = ResizeImage(url);
            var bytes = System.IO.File.ReadAllBytes(compressedPath);
            using (var stream = new MemoryStream(bytes))
            {
                stream.Position = 0;               
                await blob.UploadFromStreamAsync(stream);
            }
            // The result is null when the blob has no Uri.
            return blob.Uri?.AbsoluteUri;
        }
        private string ResizeImage(string path)
        {

            Bitmap bitmap = BitmapFactory.DecodeFile(path);
            string fileName = "compress_image.jpg";
            var sdCardPath = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;
            var filePath = System.IO.Path.Combine(sdCardPath, fileName);
            using (var os = new FileStream(filePath, FileMode.Create))
            {

                // The image is written at JPEG quality 50.
                bitmap.Compress(Bitmap.CompressFormat.Jpeg, 50, os);

                // Recycle frees the native pixels, and Dispose then releases the managed wrapper.
                bitmap.Recycle();                
            }
            bitmap.Dispose();
            return filePath;    
        }
    }
}
