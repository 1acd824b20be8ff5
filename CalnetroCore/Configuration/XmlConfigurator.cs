using System;
using System.Xml.Linq;
using MvvmCross.Platform;
using MvvmCross.Plugins.ResourceLoader;

namespace Calnetro.Core.Configuration
{
    public interface IConfigurator
    {
        void ConfigureBindings();
    }

    /// <summary>Names the settings a platform makes readable through IPropertyReader.</summary>
    public interface IPropertyPlaceholder
    {
    }

    public interface IPropertyReader
    {
        string GetProperty(string name);
    }

    /// <summary>
    /// Registers the bindings of the app's config file (IAppConstants.ConfigLocation):
    /// &lt;bind interface="Type, Assembly" class="Type, Assembly" /&gt;, each a lazily built singleton.
    /// </summary>
    public class XmlConfigurator : IConfigurator
    {
        public void ConfigureBindings()
        {
            var path = Constants.Instance.ConfigLocation;
            var config = XDocument.Parse(Mvx.Resolve<IMvxResourceLoader>().GetTextResource(path));
            foreach (var bind in config.Descendants("bind"))
            {
                var contract = Type.GetType((string)bind.Attribute("interface"), true);
                var implementation = Type.GetType((string)bind.Attribute("class"), true);
                Mvx.LazyConstructAndRegisterSingleton(contract, () => Mvx.IocConstruct(implementation));
            }
        }
    }
}
