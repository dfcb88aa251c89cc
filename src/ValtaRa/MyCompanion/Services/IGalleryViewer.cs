namespace MyCompanion.Services
{
    /// <summary>
    /// Image helper of the platform: resizes an image file (or its bytes) to a JPEG.
    /// </summary>
    public interface IGalleryViewer
    {
        byte[] ResizeImage(byte[] imageData, float width, float height, string filename);
    }
}
