/*
 * Registers the MvvmCross Network plugin through its plugin loader at bootstrap.
 */
using MvvmCross.Platform.Plugins;
using MvvmCross.Plugins.Network; 

namespace TalvoMex.Droid.Bootstrap
{
    public class NetworkPluginBootstrap : MvxPluginBootstrapAction<PluginLoader>
    {
    }
}
