// Stand-in for FFImageLoading.Forms (not served here): CachedImage is an Image that carries the
// loading options and transformations the pages set.
using System.Collections.Generic;
using FFImageLoading.Cache;
using FFImageLoading.Work;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public bool DownsampleToViewSize { get; set; }
        public CacheType? CacheType { get; set; }
        public bool? BitmapOptimizations { get; set; }
        public int? LoadingDelay { get; set; }
        public int RetryCount { get; set; }
        public int RetryDelay { get; set; }
        public ImageSource LoadingPlaceholder { get; set; }
        public List<ITransformation> Transformations { get; set; } = new List<ITransformation>();
    }
}

namespace FFImageLoading.Cache
{
    public enum CacheType
    {
        Memory,
        Disk,
        All,
        None
    }
}

namespace FFImageLoading.Work
{
    public interface ITransformation
    {
        string Key { get; }
    }
}
