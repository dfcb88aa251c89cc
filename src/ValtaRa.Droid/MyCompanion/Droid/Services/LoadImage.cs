/*
 * Provides file helpers: deleting and checking files, choosing a base folder by TypeFilePath,
 * writing a stream to a file, and giving the asset root URL.
 */
using Android.OS;
using MyCompanion.Services;
using System;
using System.IO;
using Xamarin.Forms;

namespace MyCompanion.Droid.Services
{
    public class LoadImage 
    {
        public void DeleteFile(string path)
        {
            // A null or empty path is ignored, and File.Delete does not throw when the file is
            // missing.
            if (string.IsNullOrEmpty(path)) return;
            File.Delete(path);
        }

        public bool ExistsFile(string path)
        {
            return File.Exists(path);
        }

        public string GetFilePath(TypeFilePath type)
        {
            string path = string.Empty;
            if(type == TypeFilePath.ApplicationData)
            {
                path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            }
            else if(type == TypeFilePath.SdCard)
            {
                path = System.IO.Path.Combine(Android.OS.Environment.ExternalStorageDirectory.Path, Android.OS.Environment.DirectoryPictures);
            }
            else
            {
                // Any type other than ApplicationData and SdCard resolves to the external storage
                // root.
                path = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;
            }

            return path;
        }

        public void SaveImage(Stream memory, string file)
        {
            // Create truncates an existing file, so no tail of an older, longer image is left.
            using (FileStream fs = new FileStream(file, FileMode.Create, FileAccess.ReadWrite))
            {
                byte[] bytes = new byte[memory.Length];
                memory.Read(bytes, 0, (int)memory.Length);
                fs.Write(bytes, 0, bytes.Length);
                memory.Position = 0;
                // The caller's stream is closed here, so it cannot be read again after this call.
                memory.Close();
            }
        }

        public string GetResourcesPath()
        {
            return "file:///android_asset";
        }
    }
}
