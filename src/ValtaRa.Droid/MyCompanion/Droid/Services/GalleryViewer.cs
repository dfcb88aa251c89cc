/*
 * Opens an image in an external viewer and produces resized JPEG bytes from an image file.
 * CalculateInSampleSize picks the decode downsampling factor, and Downloader uses it as well.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MyCompanion.Droid;
using MyCompanion.Services;
using System;
using Xamarin.Forms;
using Uri = Android.Net.Uri;

[assembly: Dependency(typeof(MyCompanion.Droid.Services.GalleryViewer))]
namespace MyCompanion.Droid.Services
{
    public class GalleryViewer : IGalleryViewer
    {
        public void OpenViewer(string path)
        {
            // The cast throws unless Forms.Context is the MainActivity.
            var activity = (ValtaRa.Droid.MainActivity)Forms.Context;
            var i = new Intent();
            i.SetAction(Intent.ActionView);

            i.SetDataAndType(Uri.Parse("file://" + path), "image/*");
            activity.StartActivity(i);
        }

        /// <summary>
        /// This is a two-pass decode. The first pass reads only the bounds into OutWidth and
        /// OutHeight, and the second decodes pixels at the chosen sample size in 2-byte Rgb565.
        /// </summary>
        private Bitmap DecodeSmallFile(string filename, int width, int height)
        {
            var options = new BitmapFactory.Options
            {
                InJustDecodeBounds = true
            };
            options.InPreferredConfig = Bitmap.Config.Rgb565;
            options.InJustDecodeBounds = true;
            BitmapFactory.DecodeFile(filename, options);
            options.InSampleSize = CalculateInSampleSize(options, width, height);
            options.InJustDecodeBounds = false;
            return BitmapFactory.DecodeFile(filename, options);
        }

        /// <summary>
        /// The smaller of the two rounded ratios is chosen, so neither side drops far below what
        /// was requested. For example, 4000x3000 with a request of 1000x500 gives width ratio 4 and
        /// height ratio 6, so 4 is chosen and the result is about 1000x750.
        /// </summary>
        public static int CalculateInSampleSize(BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            // Raw height and width of image
            int height = options.OutHeight;
            int width = options.OutWidth;
            var inSampleSize = 1;

            if (height > reqHeight || width > reqWidth)
            {
                int heightRatio = (int)Math.Round((double)height / (double)reqHeight);
                int widthRatio = (int)Math.Round((double)width / (double)reqWidth);
                inSampleSize = heightRatio < widthRatio ? heightRatio : widthRatio;
            }
            return inSampleSize;
        }

        public byte[] ResizeImage(byte[] imageData, float width, float height, string filename)
        {
            using (var ms = new System.IO.MemoryStream())
            {
                // The pixels come from the file at filename.
                Bitmap originalImage = DecodeSmallFile(filename, (int)width, (int)height);
                // The bitmap is stretched to exactly width by height without filtering, so the
                // aspect ratio is not kept.
                Bitmap resizedBitmap = Bitmap.CreateScaledBitmap(originalImage, (int)width, (int)height, false);

                // The image is written at JPEG quality 100.
                resizedBitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, ms);
                // Both bitmaps' native pixels are released once the JPEG is written.
                resizedBitmap.Recycle();
                originalImage.Recycle();
                resizedBitmap.Dispose();
                originalImage.Dispose();
                return ms.ToArray();
            }
        }
    }
}
