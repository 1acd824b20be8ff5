/*
 * Supplies fixed settings that App registers as IAppConstants: the namespace name, the resource
 * folder, the text resource file name and the configuration file path.
 */
using Calnetro.Core;

namespace TalvoMex.Core
{
    public class TalvoMexConstants : IAppConstants
    {
        public string GeneralNamespace
        {
            get { return "TalvoMex"; }
        }

        public string RootFolderForResources
        {
            get { return "TalvoMexRes/text"; }
        }

        public string ResourceFileName
        {
            get { return "strings"; }
        }

        public string ConfigLocation
        {
            get { return "TalvoMexRes/config.dev.xml"; }
        }

        public string ResourcesFolder
        {
            get { return "TalvoMexRes"; }
        }
    }
}
