/*
 * Registers the MvvmCross Json plugin, naming its loader fully qualified, at bootstrap.
 */
using MvvmCross.Platform;
using MvvmCross.Platform.Plugins;
using MvvmCross.Plugins.Json;

namespace TalvoMex.Droid.Bootstrap
{
    public class JsonPluginBootstrap : MvxPluginBootstrapAction<MvvmCross.Plugins.Json.PluginLoader>
    {

    }
}
