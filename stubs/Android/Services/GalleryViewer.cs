// Stands in for src/ValtaRa.Droid/MyCompanion/Droid/Services/GalleryViewer.cs: image resizing
// with SkiaSharp instead of Android's Bitmap.
using MyCompanion.Services;
using SkiaSharp;

namespace MyCompanion.Droid.Services
{
    public class GalleryViewer : IGalleryViewer
    {
        /// <summary>
        /// imageData is ignored, and the image is read from the file instead. The result is exactly
        /// width by height, as a JPEG at quality 100.
        /// </summary>
        public byte[] ResizeImage(byte[] imageData, float width, float height, string filename)
        {
            using (var original = SKBitmap.Decode(filename))
            using (var resized = original.Resize(new SKImageInfo((int)width, (int)height), SKSamplingOptions.Default))
            using (var image = SKImage.FromBitmap(resized))
                return image.Encode(SKEncodedImageFormat.Jpeg, 100).ToArray();
        }
    }
}
