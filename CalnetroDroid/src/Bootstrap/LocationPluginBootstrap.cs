/*
 * Hooks the MvvmCross location plugin into app startup; the generic base does all the work.
 */
using MvvmCross.Platform.Plugins;

namespace Calnetro.Droid.Bootstrap
{
    public class LocationPluginBootstrap : MvxPluginBootstrapAction<MvvmCross.Plugins.Location.PluginLoader>
    {
    }
}
