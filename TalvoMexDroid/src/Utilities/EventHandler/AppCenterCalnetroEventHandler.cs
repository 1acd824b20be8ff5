using Calnetro.Core.Core;

namespace TalvoMex.Droid.Utilities.EventHandler
{
    /// <summary>
    /// Calnetro event handler registered by Setup; crashes and analytics go to AppCenter, which
    /// Setup starts, so this handler has nothing of its own to do.
    /// </summary>
    public class AppCenterCalnetroEventHandler : ICalnetroEventHandler
    {
    }
}
