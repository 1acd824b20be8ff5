// Stand-in for FFImageLoading: the image service (no cache to hold here; invalidations are counted) and
// the IMiniLogger interface the app implements; FFImageLoading.Views is imported but unused.
using System;

namespace FFImageLoading
{
    public class ImageService
    {
        public static ImageService Instance { get; } = new ImageService();

        public int MemoryCacheInvalidations { get; private set; }

        public void InvalidateMemoryCache() => MemoryCacheInvalidations++;
    }
}

namespace FFImageLoading.Helpers
{
    public interface IMiniLogger
    {
        void Debug(string message);

        void Error(string errorMessage);

        void Error(string errorMessage, Exception ex);
    }
}

namespace FFImageLoading.Views
{
    /// <summary>Placeholder: the app imports this namespace but uses nothing from it.</summary>
    public static class NamespacePlaceholder
    {
    }
}
