/*
 * Contract for activity logging. It holds the timer and security delegate the service uses,
 * inserts one entry with a bool result, and syncs logs.
 */
using Calnetro.Core.CommonBusiness;
using TalvoMex.Core.Activity.Contract.Dto;
using TalvoMex.Core.Security.Contract;

namespace TalvoMex.Core.Activity.Service
{
    /// <summary>
    /// Activity logging, implemented by ActivityLogService.
    /// </summary>
    public interface IActivityLogService
    {
        AlneliaTimer Timer { get; set; }
        ISecurityDelegate SecurityDelegate { get; set; }

        bool InsertActivityLog(ActivityLogDto activity);

        void SyncActivityLogs();
    }
}
