// Stand-in for Plugin.VersionTracking: the running app's version, read from the entry assembly.
using System.Reflection;

namespace Plugin.VersionTracking
{
    public interface IVersionTracking
    {
        string CurrentVersion { get; }
    }

    public static class CrossVersionTracking
    {
        public static IVersionTracking Current { get; } = new VersionTrackingImplementation();
    }

    public class VersionTrackingImplementation : IVersionTracking
    {
        public string CurrentVersion => Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "1.0.0.0";
    }
}
