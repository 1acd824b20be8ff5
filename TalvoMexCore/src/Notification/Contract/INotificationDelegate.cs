using System.Threading.Tasks;
using TalvoMex.Core.Notification.Contract.Dto;

namespace TalvoMex.Core.Notification.Contract
{
    /// <summary>
    /// The remote notification service, implemented by NotificationDelegate.
    /// </summary>
    public interface INotificationDelegate
    {
        Task<NotificationSearchResultDto> GetUserNotifications(NotificationSearchDto notification);
    }
}
