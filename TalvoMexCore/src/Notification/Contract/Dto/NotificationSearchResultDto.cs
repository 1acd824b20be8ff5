/*
 * Extends ActionResultDto with NotificationsList; the empty constructor does not create the list,
 * so it is null until assigned.
 */
using System.Collections.Generic;
using Calnetro.Core.Core.Dto;

namespace TalvoMex.Core.Notification.Contract.Dto
{
	public class NotificationSearchResultDto:ActionResultDto
	{
		#region Constructor
		public NotificationSearchResultDto()
		{
		}
		#endregion
		#region properties
		public List<NotificationDto> NotificationsList
		{
			get;
			set;
		}
		#endregion
	}
}
