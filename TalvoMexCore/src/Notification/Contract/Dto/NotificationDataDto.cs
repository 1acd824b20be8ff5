/*
 * Holds only an optional RoomId, which stays null until set.
 */
using System;

namespace TalvoMex.Core.Notification.Contract.Dto
{
	public class NotificationDataDto
	{
		public Nullable<int> RoomId {
			get;
			set;
		}
	}
}
