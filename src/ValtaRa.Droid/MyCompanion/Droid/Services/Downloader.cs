using Android.Graphics;
using Android.OS;
using Android.Widget;
using Common.Interfaces;
using MyCompanion.Services;
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;
[assembly: Dependency(typeof(MyCompanion.Droid.Services.Downloader))]
namespace MyCompanion.Droid.Services
{
    public class Downloader : IDownloader
    {
        /// <summary>
        /// MyDocuments is the app's private files folder on Android.
        /// </summary>
        public string PersonalFolder => System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);

        public string PictureFolder
        {
            get
            {
                Java.IO.File file; 
                var directory = Android.OS.Environment.DirectoryPictures;
                // This is the app's external Pictures folder, which needs no storage permission.
                file = Forms.Context.GetExternalFilesDir(directory);
                
                return file.Path;
            }
        }

        public async Task DownloadImage(string nameForImage, string imageUrl)
        {
            var localPath = System.IO.Path.Combine(this.PersonalFolder, nameForImage);
            // A file with the same name is treated as already downloaded, even if the image at the
            // url has changed.
            if (File.Exists(localPath)) return;

            WebClient client = new WebClient();
            Uri uri = new Uri(imageUrl);
            Byte[] data;
            try
            {
                // Failed downloads are logged and passed on to the caller.
                data = await client.DownloadDataTaskAsync(uri);
            }
            catch (TaskCanceledException e)
            {
                Console.WriteLine("Task Canceled!");
                throw;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                throw;
            }

            try
            {
                
                // OpenOrCreate does not truncate, but this point is reached only when the file did
                // not exist. The file is closed even when the write fails.
                using (FileStream fs = new FileStream(localPath, FileMode.OpenOrCreate))
                    await fs.WriteAsync(data, 0, data.Length);
            }
            catch (Exception e)
            {
                // A partial file would be taken as downloaded next time.
                File.Delete(localPath);
                throw;
            }

            
        }

        public async Task<ImageSource> LoadDownloadedImage(string imageName, int requestedImageHeight, int requestedImageWidth)
        {
            var localPath = System.IO.Path.Combine(this.PersonalFolder, imageName);
            var options = new BitmapFactory.Options { InJustDecodeBounds = true };

            // The first pass only reads the dimensions into options; it returns no pixels.
            await BitmapFactory.DecodeFileAsync(localPath, options);
            // The image is loaded scaled down to about the requested height and width.
            options.InSampleSize = GalleryViewer.CalculateInSampleSize(options, requestedImageWidth, requestedImageHeight);

            // Decode bitmap with inSampleSize set
            options.InJustDecodeBounds = false;
            Bitmap bitmap = await BitmapFactory.DecodeFileAsync(localPath, options);

            Console.WriteLine("Loaded!");


            // The bitmap is re-encoded as PNG each time the stream is requested.
            return ImageSource.FromStream(() =>
            {
                var stream = new MemoryStream();
                bitmap.Compress(Bitmap.CompressFormat.Png, 100, stream);
                stream.Seek(0, SeekOrigin.Begin);
                return stream;
            });
        }
        public async Task<string> DownloadFile(string requestUri, string filename,bool download = false)
        {
            // "%" and "-" are stripped, so "my-file%20.pdf" becomes "myfile20.pdf"; a null name
            // fails in Path.Combine.
            filename =  filename?.Trim()?.Replace("%", "")?.Replace("-","");
            WebClient client = new WebClient();
            var localPath = System.IO.Path.Combine(this.PersonalFolder, filename);
            // The file is downloaded when it is missing or when download forces a refresh.
            if (!File.Exists(localPath) | download)
            {
                await client.DownloadFileTaskAsync(requestUri, localPath);
            }
            return localPath;
        }

        public string GetMapPath()
        {
            return "file:///android_asset/HTML/index.html";
        }
    }
}
