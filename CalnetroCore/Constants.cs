/*
 * Exposes the app-wide settings through IAppConstants, which MvvmCross resolves again on every
 * access. TextProviderBuilder feeds those settings into the MvvmCross JSON text provider.
 */
using System.Collections.Generic;
using MvvmCross.Platform;
using MvvmCross.Plugins.JsonLocalization;

namespace Calnetro.Core
{
    public interface IAppConstants
    {
        string GeneralNamespace { get; }
        string RootFolderForResources { get; }
        string ResourceFileName { get; }
        string ConfigLocation { get; }
        string ResourcesFolder { get; }
    }

    public static class Constants
    {
        /// <summary>
        /// Not cached, so an IAppConstants must be registered with Mvx before the first read, and a
        /// re-registration takes effect at once.
        /// </summary>
        public static IAppConstants Instance => Mvx.Resolve<IAppConstants>();
    }

    /// <summary>Loads the app's JSON text file ({RootFolderForResources}/[language/]{ResourceFileName}.json).</summary>
    public class TextProviderBuilder : MvxTextProviderBuilder
    {
        public TextProviderBuilder()
            : base(Constants.Instance.GeneralNamespace, Constants.Instance.RootFolderForResources)
        {
        }

        /// <summary>
        /// The resource file name serves as both key and file name, so the app loads exactly one
        /// text file.
        /// </summary>
        protected override IDictionary<string, string> ResourceFiles
            => new Dictionary<string, string> { { Constants.Instance.ResourceFileName, Constants.Instance.ResourceFileName } };
    }
}
