/*
 * Holds an id, text and data triple under lowercase property names.
 */
namespace TalvoMex.Core.Notification.Contract.Dto
{
	public class NotificationChildrenDto
	{
		public int id {
			get;
			set;
		}

		public string text {
			get;
			set;
		}

		public string data {
			get;
			set;
		}
	}

}
