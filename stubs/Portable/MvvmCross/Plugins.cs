// Stand-in for the MvvmCross 5 plugins the app loads: Messenger (subscribe/publish, main-thread delivery),
// File (a file store under the app's data folder), ResourceLoader (the app's assets), JsonLocalization and
// Localization (JSON text files per language), and the loaders of the plugins that need no service here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.Plugins;
using Newtonsoft.Json;

namespace MvvmCross.Plugins.Messenger
{
    public abstract class MvxMessage
    {
        /// <summary>
        /// The sender is dropped here, whereas MvvmCross keeps it on the message as its Sender
        /// property.
        /// </summary>
        protected MvxMessage(object sender)
        {
        }
    }

    public enum MvxReference
    {
        Weak,
        Strong
    }

    public sealed class MvxSubscriptionToken : IDisposable
    {
        readonly Action _dispose;
        readonly object _keepAlive;

        public MvxSubscriptionToken(Action dispose, object keepAlive)
        {
            _dispose = dispose;
            _keepAlive = keepAlive;
        }

        public void Dispose() => _dispose();
    }

    public interface IMvxMessenger
    {
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;
        MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;
        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
    }

    /// <summary>A weak subscription lives while its token is referenced; a strong one until disposed.</summary>
    public class MvxMessengerHub : IMvxMessenger
    {
        class Subscription
        {
            public Type MessageType;
            public bool OnMainThread;
            public WeakReference<Delegate> Weak;
            public Delegate Strong;

            public Delegate Action => Strong ?? (Weak.TryGetTarget(out var action) ? action : null);
        }

        readonly List<Subscription> _subscriptions = new List<Subscription>();

        /// <summary>
        /// The tag is ignored here, whereas MvvmCross records it with the subscription.
        /// </summary>
        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage
            => Add(deliveryAction, reference, false);

        public MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage
            => Add(deliveryAction, reference, true);

        MvxSubscriptionToken Add<TMessage>(Action<TMessage> action, MvxReference reference, bool onMainThread)
        {
            var subscription = new Subscription
            {
                MessageType = typeof(TMessage),
                OnMainThread = onMainThread,
                Weak = new WeakReference<Delegate>(action),
                Strong = reference == MvxReference.Strong ? action : null
            };
            lock (_subscriptions) _subscriptions.Add(subscription);
            return new MvxSubscriptionToken(() => { lock (_subscriptions) _subscriptions.Remove(subscription); }, action);
        }

        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            List<Subscription> targets;
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => s.Action == null);
                // A subscriber whose type is the message's own type or any base type matches, so a
                // subscription to a base message class also receives derived messages. MvvmCross's
                // hub delivers only to subscriptions made for the exact type the message is
                // published as.
                targets = _subscriptions.Where(s => s.MessageType.IsAssignableFrom(message.GetType())).ToList();
            }
            foreach (var subscription in targets)
            {
                var action = subscription.Action;
                if (action == null)
                    continue;
                if (subscription.OnMainThread && Mvx.CanResolve<IMvxMainThreadDispatcher>())
                    Mvx.Resolve<IMvxMainThreadDispatcher>().RequestMainThreadAction(() => action.DynamicInvoke(message));
                else
                    action.DynamicInvoke(message);
            }
        }
    }

    public class PluginLoader : IMvxPluginLoader
    {
        public void EnsureLoaded()
        {
            if (!Mvx.CanResolve<IMvxMessenger>())
                Mvx.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
        }
    }
}

namespace MvvmCross.Plugins.File
{
    public interface IMvxFileStore
    {
        string PathCombine(string items0, string items1);
        bool Exists(string path);
        bool FolderExists(string folderPath);
        bool TryReadBinaryFile(string path, out byte[] contents);
        void EnsureFolderExists(string folderPath);
        void WriteFile(string path, IEnumerable<byte> contents);
        void DeleteFile(string path);
        void DeleteFolder(string folderPath, bool recursive);
    }

    /// <summary>Relative paths are kept under the app's data folder.</summary>
    public class MvxFileStore : IMvxFileStore
    {
        static string Full(string path) => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create), path);

        public string PathCombine(string items0, string items1) => Path.Combine(items0, items1);
        public bool Exists(string path) => System.IO.File.Exists(Full(path));
        public bool FolderExists(string folderPath) => Directory.Exists(Full(folderPath));

        public bool TryReadBinaryFile(string path, out byte[] contents)
        {
            contents = Exists(path) ? System.IO.File.ReadAllBytes(Full(path)) : null;
            return contents != null;
        }

        public void EnsureFolderExists(string folderPath) => Directory.CreateDirectory(Full(folderPath));
        public void WriteFile(string path, IEnumerable<byte> contents) => System.IO.File.WriteAllBytes(Full(path), contents.ToArray());
        public void DeleteFile(string path) => System.IO.File.Delete(Full(path));

        public void DeleteFolder(string folderPath, bool recursive)
        {
            if (FolderExists(folderPath))
                Directory.Delete(Full(folderPath), recursive);
        }
    }

    public class PluginLoader : IMvxPluginLoader
    {
        public void EnsureLoaded() => Mvx.LazyConstructAndRegisterSingleton<IMvxFileStore, MvxFileStore>();
    }
}

namespace MvvmCross.Plugins.ResourceLoader
{
    public interface IMvxResourceLoader
    {
        bool ResourceExists(string resourcePath);
        string GetTextResource(string resourcePath);
    }

    /// <summary>Reads the app's assets, shipped beside the program under Assets/.</summary>
    public class MvxResourceLoader : IMvxResourceLoader
    {
        /// <summary>
        /// Assets are read as files under an Assets folder beside the program, where MvvmCross on
        /// Android opens them from the app package's assets.
        /// </summary>
        static string Full(string path) => Path.Combine(AppContext.BaseDirectory, "Assets", path);

        public bool ResourceExists(string resourcePath) => System.IO.File.Exists(Full(resourcePath));
        public string GetTextResource(string resourcePath) => System.IO.File.ReadAllText(Full(resourcePath));
    }

    public class PluginLoader : IMvxPluginLoader
    {
        public void EnsureLoaded() => Mvx.LazyConstructAndRegisterSingleton<IMvxResourceLoader, MvxResourceLoader>();
    }
}

namespace MvvmCross.Plugins.Json
{
    public class PluginLoader : IMvxPluginLoader
    {
        /// <summary>
        /// This loader registers nothing, so no JSON service can be resolved afterwards; the
        /// MvvmCross loader registers the plugin's services in the IoC container.
        /// </summary>
        public void EnsureLoaded()
        {
        }
    }
}

namespace MvvmCross.Plugins.Network
{
    public class PluginLoader : IMvxPluginLoader
    {
        /// <summary>
        /// This loader registers nothing, unlike the MvvmCross loader, which registers the plugin's
        /// services.
        /// </summary>
        public void EnsureLoaded()
        {
        }
    }
}

namespace MvvmCross.Plugins.DownloadCache
{
    public class PluginLoader : IMvxPluginLoader
    {
        /// <summary>
        /// This loader registers nothing, unlike the MvvmCross loader, which sets up the plugin's
        /// services.
        /// </summary>
        public void EnsureLoaded()
        {
        }
    }
}

namespace MvvmCross.Plugins.Visibility
{
    public class PluginLoader : IMvxPluginLoader
    {
        /// <summary>
        /// This loader registers nothing, unlike the MvvmCross loader, which sets up the plugin's
        /// services.
        /// </summary>
        public void EnsureLoaded()
        {
        }
    }
}

namespace MvvmCross.Plugins.Location
{
    public class PluginLoader : IMvxPluginLoader
    {
        /// <summary>
        /// This loader registers nothing, unlike the MvvmCross loader, which sets up the plugin's
        /// services.
        /// </summary>
        public void EnsureLoaded()
        {
        }
    }
}

namespace MvvmCross.Localization
{
    public interface IMvxTextProvider
    {
        string GetText(string namespaceKey, string typeKey, string name);
    }

    public interface IMvxLanguageBinder
    {
        string GetText(string key);
    }

    public class MvxLanguageBinder : IMvxLanguageBinder
    {
        readonly string _namespaceName;
        readonly string _typeName;

        public MvxLanguageBinder(string namespaceName, string typeName)
        {
            _namespaceName = namespaceName;
            _typeName = typeName;
        }

        public string GetText(string key) => Mvx.Resolve<IMvxTextProvider>().GetText(_namespaceName, _typeName, key);
    }
}

namespace MvvmCross.Plugins.JsonLocalization
{
    using MvvmCross.Localization;
    using MvvmCross.Plugins.ResourceLoader;

    public interface IMvxTextProviderBuilder
    {
        IMvxTextProvider TextProvider { get; }
        void LoadResources(string whichLocalization);
    }

    /// <summary>Texts of one language: {root}/{file}.json for the default language, {root}/{language}/{file}.json
    /// otherwise; a key missing from a language falls back to the default language's text, then to the key.</summary>
    public class MvxJsonDictionaryTextProvider : IMvxTextProvider
    {
        readonly Dictionary<string, string> _default = new Dictionary<string, string>();
        readonly Dictionary<string, string> _current = new Dictionary<string, string>();

        internal void Load(string key, string json, bool isDefault)
        {
            var texts = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
            foreach (var pair in texts)
                (isDefault ? _default : _current)[key + "." + pair.Key] = pair.Value;
        }

        internal void ClearCurrent() => _current.Clear();

        public string GetText(string namespaceKey, string typeKey, string name)
        {
            var key = namespaceKey + "." + typeKey + "." + name;
            return _current.TryGetValue(key, out var text) || _default.TryGetValue(key, out text) ? text : name;
        }
    }

    public abstract class MvxTextProviderBuilder : IMvxTextProviderBuilder
    {
        readonly string _generalNamespace;
        readonly string _rootFolder;
        readonly MvxJsonDictionaryTextProvider _provider = new MvxJsonDictionaryTextProvider();

        protected MvxTextProviderBuilder(string generalNamespace, string rootFolder)
        {
            _generalNamespace = generalNamespace;
            _rootFolder = rootFolder;
            Load(null);
        }

        protected abstract IDictionary<string, string> ResourceFiles { get; }

        public IMvxTextProvider TextProvider => _provider;

        public void LoadResources(string whichLocalization)
        {
            _provider.ClearCurrent();
            if (!string.IsNullOrEmpty(whichLocalization))
                Load(whichLocalization);
        }

        void Load(string whichLocalization)
        {
            var loader = Mvx.Resolve<IMvxResourceLoader>();
            foreach (var file in ResourceFiles)
            {
                var path = string.IsNullOrEmpty(whichLocalization)
                    ? _rootFolder + "/" + file.Value + ".json"
                    : _rootFolder + "/" + whichLocalization + "/" + file.Value + ".json";
                if (loader.ResourceExists(path))
                    _provider.Load(_generalNamespace + "." + file.Key, loader.GetTextResource(path), whichLocalization == null);
            }
        }
    }
}
