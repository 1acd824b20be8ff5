/*
 * Pairs a text value with a children list, which starts null.
 */
using System.Collections.Generic;

namespace TalvoMex.Core.Notification.Contract.Dto
{
	public class NotificationObjectDto
	{
		public string text {
			get;
			set;
		}

		public List <NotificationChildrenDto> children {
			get;
			set;
		}
	}

}
