/*
 * Extends ActionResultDto with notification lists and a string dictionary. The constructor creates
 * empty Notifications and Participants lists, so callers can add to them at once, but
 * NotificationObjectdictionary starts null.
 */
using System.Collections.Generic;
using Calnetro.Core.Core.Dto;
namespace TalvoMex.Core.Notification.Contract.Dto
{
	public class NotificationActionResultDto:ActionResultDto
	{
		#region constructors
		public NotificationActionResultDto()
		{
			Notifications = new List<NotificationDto>();
			Participants = new List<NotificationParticipantDto>();

		}
		#endregion

		#region properties
		public Dictionary<string, string> NotificationObjectdictionary
		{
			get;
			set;
		}
		public List<NotificationDto> Notifications
		{
			get;
			set;
		}

		public List<NotificationParticipantDto> Participants
		{
			get;
			set;
		}
		#endregion
	}
}
