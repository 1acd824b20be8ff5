/*
 * Fetches a user's notifications by posting the search DTO through JsonClient to the
 * Notification.GetUserNotifications call and returning the deserialized result.
 */
using System;
using Calnetro.Core.Core;
using Calnetro.Core.Core.Dto;
using Calnetro.Core.CommonBusiness.Dto;
using Calnetro.Core.Network;
using TalvoMex.Core.Notification.Contract.Dto;
using TalvoMex.Core.Notification.Contract;
using System.Threading.Tasks;

namespace TalvoMex.Core.Notification
{
    public class NotificationDelegate : BaseDelegate, INotificationDelegate
    {
        public async Task<NotificationSearchResultDto> GetUserNotifications(NotificationSearchDto notification)
        {
            var result = await JsonClient.RequestAsync<NotificationSearchResultDto>(notification, "Notification.GetUserNotifications", Method.Post);
            // Only HTTP 200 counts as success; any other status, 204 included, throws a
            // JsonClientException carrying the response text and status code.
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
            {
                return result.Data;
            }
            throw new JsonClientException(result.TextData, result.HttpStatusCode);
        }
    }
}
