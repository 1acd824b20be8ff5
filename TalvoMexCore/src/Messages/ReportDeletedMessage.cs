/*
 * Signal-only message: the constructor forwards the sender to BaseMessage.
 */
using Calnetro.Core.Messages;

namespace TalvoMex.Core.Messages
{
	public class ReportDeletedMessage:BaseMessage
	{
		#region constructors
		public ReportDeletedMessage(object sender)
			:base(sender)
		{

		}
		#endregion
	}
}
