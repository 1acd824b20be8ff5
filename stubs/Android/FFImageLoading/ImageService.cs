// Stand-in for FFImageLoading: the image service (no image cache is held here) and
// the IMiniLogger interface the app implements; FFImageLoading.Views is imported but unused.
using System;

namespace FFImageLoading
{
    public class ImageService
    {
        public static ImageService Instance { get; } = new ImageService();

        public void InvalidateMemoryCache()
        {
        }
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
