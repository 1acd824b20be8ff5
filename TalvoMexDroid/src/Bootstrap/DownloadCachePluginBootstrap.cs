/*
 * Registers the MvvmCross DownloadCache plugin through its plugin loader at bootstrap.
 */
using MvvmCross.Platform.Plugins;
using MvvmCross.Plugins.DownloadCache; 

namespace TalvoMex.Droid.Bootstrap
{
    public class DownloadCachePluginBootstrap : MvxPluginBootstrapAction<PluginLoader>
    {

    }
}
