/*
 * Extends ActionResultDto with a list of NotificationObjectDto and a string dictionary; both start
 * null, since no constructor fills them.
 */
using System.Collections.Generic;
using Calnetro.Core.Core.Dto;

namespace TalvoMex.Core.Notification.Contract.Dto
{
	   public class NotificationObjectResultDto:ActionResultDto
    {
		#region properties

		public  List <NotificationObjectDto> GetNotificationObjects 
		{
			get;
			set;
		}
		public Dictionary<string, string> NotificationObjectdictionary
		{
			get;
			set;
		}
		#endregion
    }
}
