/*
 * Signal-only message: the constructor forwards the sender to BaseMessage.
 */
using Calnetro.Core.Messages;

namespace TalvoMex.Core.Messages
{
	public class NewPostMessage:BaseMessage
	{
		#region constructors
		public NewPostMessage(object sender)
			:base(sender)
		{

		}
		#endregion
	}
}
