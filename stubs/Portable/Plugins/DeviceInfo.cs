// Stand-in for Plugin.DeviceInfo (Xam.Plugin.DeviceInfo): fixed answers for an Android phone.
namespace Plugin.DeviceInfo.Abstractions
{
    public enum Platform { Android }

    public enum Idiom { Phone }

    public interface IDeviceInfo
    {
        Platform Platform { get; }
        string Model { get; }
        string Version { get; }
        Idiom Idiom { get; }
    }
}

namespace Plugin.DeviceInfo
{
    using Plugin.DeviceInfo.Abstractions;

    public static class CrossDeviceInfo
    {
        public static IDeviceInfo Current { get; } = new DeviceInfoImplementation();
    }

    public class DeviceInfoImplementation : IDeviceInfo
    {
        public Platform Platform => Platform.Android;
        /// <summary>
        /// Fixed here; the real plugin reports the running device's model and OS version.
        /// </summary>
        public string Model => "Stand-in Android phone";
        public string Version => "8.1.0";
        public Idiom Idiom => Idiom.Phone;
    }
}
