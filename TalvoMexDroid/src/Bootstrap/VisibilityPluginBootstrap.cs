/*
 * Registers the MvvmCross Visibility plugin through its plugin loader at bootstrap startup.
 */
using MvvmCross.Platform;
using MvvmCross.Platform.Plugins;
using MvvmCross.Plugins.Visibility; 

namespace TalvoMex.Droid.Bootstrap
{
    public class VisibilityPluginBootstrap :  MvxPluginBootstrapAction<PluginLoader>
    {
    }
}
