using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Calnetro.Core.Configuration;
using MvvmCross.Platform;

namespace Calnetro.Core.Droid.Configuration.Droid
{
    /// <summary>Names the settings that are read from the app manifest's meta-data.</summary>
    public class BundlePropertyPlaceholder : IPropertyPlaceholder
    {
        readonly HashSet<string> _names = new HashSet<string>();

        public void Register(string name) => _names.Add(name);

        public bool IsRegistered(string name) => _names.Contains(name);
    }

    /// <summary>Reads a registered setting from the app manifest's meta-data; null for any other name.</summary>
    public class BundlePropertyReader : IPropertyReader
    {
        public string GetProperty(string name)
        {
            if (!((BundlePropertyPlaceholder)Mvx.Resolve<IPropertyPlaceholder>()).IsRegistered(name))
                return null;
            var context = Application.Context;
            return context.PackageManager.GetApplicationInfo(context.PackageName, PackageInfoFlags.MetaData).MetaData?.GetString(name);
        }
    }
}

namespace Calnetro.Core.Droid.Network
{
    using System.Net.Http;
    using System.Threading;
    using System.Threading.Tasks;
    using Calnetro.Core.Network;
    using Plugin.Connectivity;

    /// <summary>The network scope of Android's network stack; requests go through the platform's HTTP handler,
    /// which fails while the device has no network.</summary>
    public class DroidNetworkScopeFactory : BaseNetworkScopeFactory
    {
        public override HttpMessageHandler CreateHandler() => new DeviceHandler();

        class DeviceHandler : HttpClientHandler
        {
            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
                => CrossConnectivity.Current.IsConnected ? base.SendAsync(request, cancellationToken)
                    : throw new HttpRequestException("No network connection");
        }
    }
}

namespace Calnetro.Core.Notifications
{
    /// <summary>The push-message client; this host has no push service, so nothing is sent.</summary>
    public class FcmClient
    {
        public FcmClient(string serverKey, string senderId)
        {
        }
    }
}

namespace Calnetro.Core.CommonBusiness
{
    /// <summary>The answer to a text prompt.</summary>
    public class PromptResponse
    {
        public bool Ok { get; set; }
        public string Text { get; set; }
    }
}
