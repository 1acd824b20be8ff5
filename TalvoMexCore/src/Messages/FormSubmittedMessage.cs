/*
 * Signal-only message: the constructor forwards the sender to BaseMessage.
 */
using Calnetro.Core.Messages;

namespace TalvoMex.Core.Messages
{
	public class FormSubmittedMessage:BaseMessage
	{
		#region constructors
		public FormSubmittedMessage(object sender)
			:base(sender)
		{

		}
		#endregion
	}
}
