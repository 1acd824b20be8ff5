using MvvmCross.Platform;
using MvvmCross.Platform.Plugins;
using MvvmCross.Plugins.Messenger;

namespace TalvoMex.Droid.Bootstrap
{
    /// <summary>
    /// Loads the Messenger plugin, which CalnetroProgress subscribes through.
    /// </summary>
    public class MessengerPluginBootstrap
        : MvxPluginBootstrapAction<PluginLoader>
    {
    }
}
