/*
 * Search filter: NotificationId is nullable, while UserId and TenantId are plain ints that default
 * to zero.
 */
using System;

namespace TalvoMex.Core.Notification.Contract.Dto
{
	public class NotificationSearchDto
	{
		#region properties

		public Nullable<Int32> NotificationId {
			get;
			set;
		}

		public Int32 UserId {
			get;
			set;
		}

		public Int32 TenantId {
			get;
			set;
		}
		#endregion
	}
}
