/*
 * Holds a single string key and a string value, with no logic.
 */
using Calnetro.Core.CommonBusiness.Dto;
namespace TalvoMex.Core.Notification.Contract.Dto
{
	public class NotificationParticipantDto
	{
		#region properties

		public string Key
		{
			get;
			set;
		}

		public string Value
		{
			get;
			set;
		}
		#endregion
	}
}
