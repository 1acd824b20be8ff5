/*
 * Registers the MvvmCross ResourceLoader plugin through its loader at bootstrap.
 */
using MvvmCross.Platform.Plugins;
using MvvmCross.Plugins.ResourceLoader;

namespace TalvoMex.Droid.Bootstrap
{
    public class ResourceLoaderPluginBootstrap : MvxPluginBootstrapAction<PluginLoader>
    {
    }
}
