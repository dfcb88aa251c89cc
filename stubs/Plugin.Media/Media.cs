// Stand-in for Plugin.Media (not served here): the device camera. Taking a photo stores a copy
// of the picture in front of the camera (set by the platform) under the personal folder; with
// none, there is no camera.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public class StoreCameraMediaOptions
    {
        public string Directory { get; set; }
        public string Name { get; set; }
    }

    public class MediaFile : IDisposable
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public Stream GetStream() => File.OpenRead(Path);

        public void Dispose()
        {
        }
    }

    public interface IMedia
    {
        Task<bool> Initialize();
        bool IsCameraAvailable { get; }
        bool IsTakePhotoSupported { get; }
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
    }
}

namespace Plugin.Media
{
    public class MediaImplementation : IMedia
    {
        /// <summary>The picture file in front of the camera; null when there is no camera.</summary>
        public string PhotoInFrontOfCamera { get; set; }

        public bool IsCameraAvailable => PhotoInFrontOfCamera != null;

        public bool IsTakePhotoSupported => true;

        public Task<bool> Initialize() => Task.FromResult(true);

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Pictures", options.Directory ?? string.Empty);
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, options.Name ?? $"IMG_{DateTime.Now:yyyyMMdd_HHmmss}.jpg");
            File.Copy(PhotoInFrontOfCamera, path, true);
            return Task.FromResult(new MediaFile(path));
        }
    }

    public static class CrossMedia
    {
        public static IMedia Current { get; } = new MediaImplementation();
    }
}
