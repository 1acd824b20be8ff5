/*
 * Registers the MvvmCross File plugin through its plugin loader at bootstrap.
 */
using MvvmCross.Platform.Plugins;
using MvvmCross.Plugins.File;

namespace TalvoMex.Droid.Bootstrap
{
    public class FilePluginBootstrap
        : MvxPluginBootstrapAction<PluginLoader>
    {
    }
}
